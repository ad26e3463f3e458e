/*
 * Defines the chart cell type's designer-facing model: its properties, the runtime methods it
 * exposes, its documentation entries and the image files it brings along on import. Chart settings
 * live in Config as one JSON string, and a built-in line-chart default is returned until a value
 * is assigned. Data can come from three named lists: table bindings, JSON samples and images.
 * ValidateContextNameDesigner restricts the names in all three lists to identifier form.
 * DataSourceBinding decides which of the table and JSON lists the designer shows, and
 * GetDocProperties replaces the raw entries for the config, the map key and the binding mode with
 * readable summaries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using System.Windows;
using System.Xml.Linq;
using EchartsCustomCellType.Properties;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Plugin.Attributes;

// ReSharper disable InconsistentNaming
namespace EchartsCustomCellType
{
    [GrapeCity.Forguncy.Plugin.Icon("pack://application:,,,/EchartsCustomCellType;component/Resources/Icon.png")]
    [Designer("EchartsCustomCellType.Designer.EchartsCustomCellTypeCellTypeDesigner, EchartsCustomCellType")]
    [GrapeCity.Forguncy.Plugin.DependenceRuntimeModule("chart")]
    [SupportRefreshPreview]
    [DisableDuplicatePropertyValueCopy]
    public class EchartsCustomCellTypeCellType : CellType, INeedUploadFileByUser
    {
        /// <summary>
        /// Stays null until Config is assigned, and the Config getter returns the default chart
        /// while it is null.
        /// </summary>
        [Browsable(false)]
        private string _config;
        /// <summary>
        /// Reads "DataSources" while no value is set. GetDesignerPropertyVisible and
        /// GetDocProperties both compare this value against the literal names "DataSources",
        /// "JSONDataSources" and "Both".
        /// </summary>
        [SRDisplayName("DataSourceBinding")]
        public string DataSourceBinding
        {
            get => _dataSourceBinding ?? "DataSources";
            set => _dataSourceBinding = value;
        }

        [Browsable(false)]
        private string _dataSourceBinding { get; set; }
        /// <summary>
        /// The default JSON has four keys. option holds the chart option's source text, graphTheme
        /// is null, displayMode is "canvas", and jsCode holds an async function that receives the
        /// data contexts and helpers and returns option and datGUI. Assigning null brings this
        /// default back on the next read.
        /// </summary>
        [SRDisplayName("EchartsConfig")]
        [JsonPropertyName("config")]
        public string Config
        {
            get
            {
                if (this._config != null)
                {
                    return this._config;
                }
                return "{\"option\":\"option = {\\n  xAxis: {\\n    type: 'category',\\n    data: ['Mon', 'Tue', 'Wed', 'Thu', 'Fri', 'Sat', 'Sun']\\n  },\\n  yAxis: {\\n    type: 'value'\\n  },\\n  series: [\\n    {\\n      data: [150, 230, 224, 218, 135, 147, 260],\\n      type: 'line'\\n    }\\n  ]\\n};\","
                    + "\"graphTheme\":null,"
                    + "\"displayMode\":\"canvas\","
                    + "\"jsCode\":\"\\n  async ({Context,JSONContext,ImageContext,echarts,myChart,dat,Forguncy,d3,setInterval,setTimeout,ForguncyEchartsHelper})=>{\\n    var datGUI=undefined;\\n    var option={};\\n    option = {\\n    xAxis: {\\n        type: 'category',\\n        data: ['Mon', 'Tue', 'Wed', 'Thu', 'Fri', 'Sat', 'Sun']\\n    },\\n    yAxis: {\\n        type: 'value'\\n    },\\n    series: [\\n        {\\n            data: [150, 230, 224, 218, 135, 147, 260],\\n            type: 'line'\\n        }\\n    ]\\n};\\n\\n    return {\\n      option,\\n      datGUI,\\n    };\\n  }\\n  \"}";
            }
            set => this._config = value;
        }

        [SRDisplayName("ClickCommand")]
        public object ClickCommand { get; set; }
        [SRDisplayName("BaiduMapAK")]
        [SRDescription("BaiduMapAKDescription")]
        public string BaiduMapAK { get; set; }
        public override string ToString()
        {
            return Resources.CellType_Echarts;
        }

        #region JSON data source methods
        [SRDisplayName("SetJSONDataSource")]
        [GrapeCity.Forguncy.Plugin.RunTimeMethod]
        [SRDescription("SetJSONDataSourceDemo")]
        public void SetDataSource([Required] [SRItemDisplayName("DataSourceName")] string dataSourceName,
            [SRItemDisplayName("JSONString")] [Required] string JSONString)
        {

        }
        #endregion

        [SRDisplayName("ReloadGraph")]
        [GrapeCity.Forguncy.Plugin.RunTimeMethod]
        public void ReloadGraph([SRItemDisplayName("keepJSONDataSouce")] bool keepJSONDataSouce = false)
        {

        }

        [SRDisplayName("ShowLoading")]
        [GrapeCity.Forguncy.Plugin.RunTimeMethod]
        public void ShowLoading()
        {

        }

        [SRDisplayName("HideLoading")]
        [GrapeCity.Forguncy.Plugin.RunTimeMethod]
        public void HideLoading()
        {

        }

        /// <summary>
        /// 获取是否在设计器上显示某个属性
        /// </summary>
        /// <param name="propertyName">属性名字</param>
        /// <returns></returns>
        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            // The table and JSON lists hide each other by mode. "JSONDataSources" hides
            // DataSources, "DataSources" hides JSONDataSources, and any other value such as "Both"
            // leaves both lists visible.
            if (propertyName == "DataSources" && DataSourceBinding == "JSONDataSources")
            {
                return false;
            }
            if (propertyName == "JSONDataSources" && DataSourceBinding == "DataSources")
            {
                return false;
            }
            return base.GetDesignerPropertyVisible(propertyName);
        }

        public override List<Tuple<string, object>> GetDocProperties(PageScope pageScope, ListViewScope listViewScope, LanguageScope languageScope) {
            var result = base.GetDocProperties(pageScope, listViewScope, languageScope);
            // Entries are matched by their localized label. When none matches, Find gives null and
            // Remove returns false without changing the list.
            result.Remove(result.Find(v => v.Item1 == Resources.EchartsConfig));
            result.Remove(result.Find(v => v.Item1 == Resources.BaiduMapAK));
            result.Remove(result.Find(v => v.Item1 == Resources.DataSourceBinding));
            // The mode's position in this array picks the matching segment of the "|"-separated
            // display list, so both must list the modes in the same order. For example,
            // "JSONDataSources" gives index 1 and so the second segment. DataSourceBinding must
            // hold one of these three names; otherwise the index is -1 and the lookup throws.
            var names=Array.IndexOf(new string[]{"DataSources","JSONDataSources","Both"},DataSourceBinding);
            result.Add(new(Resources.DataSourceBinding,Resources.DataSourceTypeDisplayList.Split("|")[names]));
            // Each list is summarized as one comma-separated line of names, added only when the
            // list has at least one item; for example, sources a and b give "a, b".
            List<string> valueList = new();
            foreach (DataSourceModel dataSource in DataSources) {
                valueList.Add(dataSource.Name);
            }

            if (valueList.Count > 0) {
                result.Add(new(Resources.TableDataSources,string.Join(", ",valueList)));
            }

            valueList = new();
            foreach (JSONDataSourceModel dataSource in JSONDataSources)
            {
                valueList.Add(dataSource.Name);
            }

            if (valueList.Count > 0)
            {
                result.Add(new(Resources.JSONDataSources, string.Join(", ", valueList)));
            }

            valueList = new();
            foreach (var dataSource in ImageDataSource)
            {
                valueList.Add(dataSource.Name);
            }

            if (valueList.Count > 0)
            {
                result.Add(new(Resources.ImageDataSources, string.Join(", ", valueList)));
            }

            // The map key entry was removed above and is added back only when the key is set, so
            // an empty key leaves no entry.
            if (!string.IsNullOrEmpty(this.BaiduMapAK))
            {
                result.Add(new(Resources.BaiduMapAK, this.BaiduMapAK));
            }
            return result;
        }

        /// <summary>
        /// On import, each image data source yields one copy job from the source document's
        /// upload-image folder to the local upload-image folder, keeping the same file name. Image
        /// is read as an ImageValue to get that name.
        /// </summary>
        public List<FileCopyInfo> GetAllFileSourceAndTargetPathsWhenImportForguncyFile(IFileUploadContext context)
        {
            var projects = new List<FileCopyInfo>();
            foreach (var image in ImageDataSource)
            {
                projects.Add(new FileCopyInfo
                {
                    SourceFileFolder = context.GetForguncyUploadImagesRelativePath(context.SourceDocumentFolder, (image.Image as ImageValue).Name),
                    SourceFileName = (image.Image as ImageValue).Name,
                    TargetFileFolder = context.GetForguncyUploadImagesFolderLocalPath((image.Image as ImageValue).Name),
                    TargetFileName = (image.Image as ImageValue).Name
                });
            }

            return projects;
        }

        public FileUploadInfo GetUploadFileInfosWhenSaveFile(IFileUploadContext context)
        {
            return null;
        }


        /// <summary>
        /// Serialized under the JSON name "Title", while the C# name stays EChartTitle; EChartTitle
        /// is the name listed in the preview's EffectPreviewPropertyNames.
        /// </summary>
        [JsonPropertyName("Title")]
        [SRDisplayName("Title")]
        [GrapeCity.Forguncy.Plugin.TextProperty(CanSelectResource= true)]
        public string EChartTitle { get; set;} = Resources.CellTypeName;

        /// <summary>
        /// These lists start empty instead of null, which the foreach loops in GetDocProperties and
        /// in the import method depend on.
        /// </summary>
        [SRDisplayName("TableDataSources")]
        [GrapeCity.Forguncy.Plugin.ListProperty(IndentLevel = 1)]
        public List<DataSourceModel> DataSources { get; set; } = new List<DataSourceModel>();

        [SRDescription("JSONDataSourcesDesc")]
        [SRDisplayName("JSONDataSources")]
        [GrapeCity.Forguncy.Plugin.ListProperty(IndentLevel = 1)]
        public List<JSONDataSourceModel> JSONDataSources { get; set; } = new List<JSONDataSourceModel>();

        [SRDisplayName("ImageDataSources")]
        [GrapeCity.Forguncy.Plugin.ListProperty]
        public List<ImageDataSourceModel> ImageDataSource { get; set; } = new List<ImageDataSourceModel>();
    }

    /*========插件属性定义在这里 开始========*/

    /// <summary>
    /// 此类是表格数据源属性
    /// </summary>
    [Designer("EchartsCustomCellType.ValidateContextNameDesigner, EchartsCustomCellType")]
    public class DataSourceModel : ObjectPropertyBase, INamedObject
    {
        /// <summary>
        /// The name is required and marked as the key. ValidateContextNameDesigner also limits it
        /// to letters, digits and underscores.
        /// </summary>
        [SRDisplayName("DataSourceName")]
        [Required]
        [Key]
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [Required]
        [SRDisplayName("BindingTableOptions")]
        [GrapeCity.Forguncy.Plugin.BindingDataSourceProperty(AutoGenerateColumnKind = GrapeCity.Forguncy.Plugin.TableColumnKindFlags.Default | GrapeCity.Forguncy.Plugin.TableColumnKindFlags.CalcColumn)]
        [SRListPropertyItemSetting(DefaultWidth = 380)]
        public IBindingDataSource BindingTableOptions { get; set; }
    }

    /// <summary>
    /// 此类是JSON数据源属性
    /// </summary>
    [Designer("EchartsCustomCellType.ValidateContextNameDesigner, EchartsCustomCellType")]
    public class JSONDataSourceModel : ObjectPropertyBase, INamedObject
    {
        [Required]
        [Key]
        [SRDisplayName("DataSourceName")]
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [Required]
        [SRDisplayName("JSONDemo")]
        [SRListPropertyItemSetting(DefaultWidth = 380)]
        [GrapeCity.Forguncy.Plugin.CodeEditorProperty]
        public string JSONDemo { get; set; }
    }

    /// <summary>
    /// 此类是图片数据源属性
    /// </summary>
    [Designer("EchartsCustomCellType.ValidateContextNameDesigner, EchartsCustomCellType")]
    public class ImageDataSourceModel : ObjectPropertyBase, INamedObject
    {
        [Required]
        [Key]
        [SRDisplayName("ImageName")]
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Holds the picked image. GetAllFileSourceAndTargetPathsWhenImportForguncyFile casts it to
        /// ImageValue to read its file name.
        /// </summary>
        [Required]
        [SRDisplayName("SelectImage")]
        [GrapeCity.Forguncy.Plugin.ImageValueProperty]
        [SRListPropertyItemSetting(DefaultWidth = 380)]
        public object Image { get; set; }
    }
    /*========插件属性定义在这里 结束========*/

    public class ValidateContextNameDesigner : ObjectDesigner
    {
        #region Validate
        /// <summary>
        /// Each of the three model types is checked by its Name: an empty string means valid, and
        /// the localized NameNotValid message means invalid. Any other object type falls back to
        /// the base check.
        /// </summary>
        public override string Validate()
        {
            if (Obj is DataSourceModel)
            {
                var t = Obj as DataSourceModel;
                return IsValidVariableName(t.Name);
            }
            if (Obj is ImageDataSourceModel)
            {
                var t = Obj as ImageDataSourceModel;
                return IsValidVariableName(t.Name);
            }
            if (Obj is JSONDataSourceModel)
            {
                var t = Obj as JSONDataSourceModel;
                return IsValidVariableName(t.Name);
            }
            return base.Validate();
        }

        private string IsValidVariableName(string input)
        {
            // A name must start with a Unicode letter or an underscore and continue with letters,
            // digits or underscores. "sales_1" and "_x" pass, while "1sales", "my-data" and "a b"
            // fail. Because \p{L} accepts letters of any script, a name written in Chinese
            // characters passes too.
            string pattern = @"^[\p{L}_][\p{L}\p{N}_]*$";
            if (!System.Text.RegularExpressions.Regex.IsMatch(input, pattern))
            {
                return Resources.NameNotValid;
            }
            return "";
        }
        #endregion
    }
}
