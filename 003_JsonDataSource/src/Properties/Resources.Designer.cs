namespace JsonDataSource.Properties;



/// <summary>
///   一个强类型的资源类，用于查找本地化的字符串等。
/// </summary>
// 此类是由 StronglyTypedResourceBuilder
// 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
// 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
// (以 /str 作为命令选项)，或重新生成 VS 项目。
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class Resources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Resources() {
    }
    
    /// <summary>
    ///   返回此类使用的缓存的 ResourceManager 实例。
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JsonDataSource.Properties.Resources", typeof(Resources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    /// <summary>
    ///   使用此强类型资源类，为所有资源查找
    ///   重写当前线程的 CurrentUICulture 属性。
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    /// <summary>
    ///   查找类似 Json数据源 的本地化字符串。
    /// </summary>
    public static string Command_Category_ImportExport {
        get {
            return ResourceManager.GetString("Command_Category_ImportExport", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 请输入正确字段名称 的本地化字符串。
    /// </summary>
    public static string Error_NonexistentPropertyName {
        get {
            return ResourceManager.GetString("Error_NonexistentPropertyName", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 来源单元格 未设置 的本地化字符串。
    /// </summary>
    public static string Error_SourceCell_Empty {
        get {
            return ResourceManager.GetString("Error_SourceCell_Empty", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 列信息 的本地化字符串。
    /// </summary>
    public static string ImportJsonDataToListviewCommand_Columns {
        get {
            return ResourceManager.GetString("ImportJsonDataToListviewCommand_Columns", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 列单元格 的本地化字符串。
    /// </summary>
    public static string ImportJsonDataToListviewCommand_Columns_Column {
        get {
            return ResourceManager.GetString("ImportJsonDataToListviewCommand_Columns_Column", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 属性名称 的本地化字符串。
    /// </summary>
    public static string ImportJsonDataToListviewCommand_Columns_Property {
        get {
            return ResourceManager.GetString("ImportJsonDataToListviewCommand_Columns_Property", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 导入 Json 数据到 Listview 的本地化字符串。
    /// </summary>
    public static string ImportJsonDataToListviewCommand_DisplayName {
        get {
            return ResourceManager.GetString("ImportJsonDataToListviewCommand_DisplayName", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 未设置 Listview 的本地化字符串。
    /// </summary>
    public static string ImportJsonDataToListviewCommand_Error_Listview_Empty {
        get {
            return ResourceManager.GetString("ImportJsonDataToListviewCommand_Error_Listview_Empty", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 单元格 {0} 不在 Listview {1} 中 的本地化字符串。
    /// </summary>
    public static string ImportJsonDataToListviewCommand_Error_WrongColumnCell {
        get {
            return ResourceManager.GetString("ImportJsonDataToListviewCommand_Error_WrongColumnCell", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 列表视图 的本地化字符串。
    /// </summary>
    public static string ImportJsonDataToListviewCommand_Listview {
        get {
            return ResourceManager.GetString("ImportJsonDataToListviewCommand_Listview", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 JSON 路径 的本地化字符串。
    /// </summary>
    public static string JsonPath {
        get {
            return ResourceManager.GetString("JsonPath", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 得到JSON对象、数组的JSONPath表达式。 的本地化字符串。
    /// </summary>
    public static string JsonPath_Description {
        get {
            return ResourceManager.GetString("JsonPath_Description", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 添加 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_Add {
        get {
            return ResourceManager.GetString("ListviewEditor_Add", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 删除 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_Delete {
        get {
            return ResourceManager.GetString("ListviewEditor_Delete", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 请选择值列 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_Error_EmptyValueColumn {
        get {
            return ResourceManager.GetString("ListviewEditor_Error_EmptyValueColumn", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 未设置字段 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_Error_NoValidRow {
        get {
            return ResourceManager.GetString("ListviewEditor_Error_NoValidRow", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 &quot;{0}&quot; 已存在 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_Error_RepeatedItem {
        get {
            return ResourceManager.GetString("ListviewEditor_Error_RepeatedItem", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 列名称 {0} 不在 Listview 中 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_Error_WrongColumnName {
        get {
            return ResourceManager.GetString("ListviewEditor_Error_WrongColumnName", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 下移 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_MoveDown {
        get {
            return ResourceManager.GetString("ListviewEditor_MoveDown", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 上移 的本地化字符串。
    /// </summary>
    public static string ListviewEditor_MoveUp {
        get {
            return ResourceManager.GetString("ListviewEditor_MoveUp", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 示例JSON数据 的本地化字符串。
    /// </summary>
    public static string SampleJson {
        get {
            return ResourceManager.GetString("SampleJson", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 单元格 的本地化字符串。
    /// </summary>
    public static string SetJsonDataToCellCommand_Cell {
        get {
            return ResourceManager.GetString("SetJsonDataToCellCommand_Cell", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 根据 Json 数据设置单元格值 的本地化字符串。
    /// </summary>
    public static string SetJsonDataToCellCommand_DisplayName {
        get {
            return ResourceManager.GetString("SetJsonDataToCellCommand_DisplayName", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 目标单元格 的本地化字符串。
    /// </summary>
    public static string SetJsonDataToCellCommand_InvalidCell {
        get {
            return ResourceManager.GetString("SetJsonDataToCellCommand_InvalidCell", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 子项 的本地化字符串。
    /// </summary>
    public static string SetJsonDataToCellCommand_Property {
        get {
            return ResourceManager.GetString("SetJsonDataToCellCommand_Property", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 目标单元格 的本地化字符串。
    /// </summary>
    public static string SetJsonDataToCellCommand_TargetCells {
        get {
            return ResourceManager.GetString("SetJsonDataToCellCommand_TargetCells", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 设置示例 JSON 数据 的本地化字符串。
    /// </summary>
    public static string SetSampleJson {
        get {
            return ResourceManager.GetString("SetSampleJson", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 取消 的本地化字符串。
    /// </summary>
    public static string SetSampleJson_Cancel {
        get {
            return ResourceManager.GetString("SetSampleJson_Cancel", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 空数据格式有误 的本地化字符串。
    /// </summary>
    public static string SetSampleJson_Error {
        get {
            return ResourceManager.GetString("SetSampleJson_Error", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 确定 的本地化字符串。
    /// </summary>
    public static string SetSampleJson_OK {
        get {
            return ResourceManager.GetString("SetSampleJson_OK", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 设置示例 Json 的本地化字符串。
    /// </summary>
    public static string SetSampleJson_Title {
        get {
            return ResourceManager.GetString("SetSampleJson_Title", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 再次打开时展示 的本地化字符串。
    /// </summary>
    public static string SetSampleJson_Tooltip {
        get {
            return ResourceManager.GetString("SetSampleJson_Tooltip", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 来源单元格 的本地化字符串。
    /// </summary>
    public static string SourceCell {
        get {
            return ResourceManager.GetString("SourceCell", resourceCulture);
        }
    }
    
    /// <summary>
    ///   查找类似 Json数据源的单元格. 的本地化字符串。
    /// </summary>
    public static string SourceCell_Description {
        get {
            return ResourceManager.GetString("SourceCell_Description", resourceCulture);
        }
    }
}
