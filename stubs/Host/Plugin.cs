// Stand-in for the host's SDK: plug-in attributes, formula references, designer contexts and
// editor settings, written from what the plug-ins call. Plain bodies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GrapeCity.Forguncy.Commands;

namespace GrapeCity.Forguncy.Plugin
{
    [AttributeUsage(AttributeTargets.Class)]
    public class IconAttribute : Attribute
    {
        public IconAttribute(string iconPath) { IconPath = iconPath; }
        public string IconPath { get; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class FormulaPropertyAttribute : Attribute
    {
        public FormulaPropertyAttribute() { }
        public FormulaPropertyAttribute(bool acceptsRange, bool canSelectResource = true)
        {
            AcceptsRange = acceptsRange;
            CanSelectResource = canSelectResource;
        }
        public bool AcceptsRange { get; set; }
        public bool CanSelectResource { get; set; } = true;
        public bool SupportParameters { get; set; } = true;
        public bool AcceptsReturn { get; set; }
        /// <summary>'|'-separated values the designer offers.</summary>
        public string RecommendedValues { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ComboPropertyAttribute : Attribute
    {
        public virtual string DisplayList { get; set; }
        public virtual string ValueList { get; set; }
        public bool IsEditable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ComboBoxItemAttribute : Attribute
    {
        private readonly string _text;
        public ComboBoxItemAttribute(string text) { _text = text; }
        public virtual string Text => _text;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BoolPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class ListPropertyAttribute : Attribute
    {
        public int IndentLevel { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ListPropertyItemSettingAttribute : Attribute
    {
        public double DefaultWidth { get; set; }
        public virtual string DefaultName { get; set; }
    }

    /// <summary>The caption of a run-time method's parameter.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class ItemDisplayNameAttribute : Attribute
    {
        private readonly string _displayName;
        public ItemDisplayNameAttribute(string displayName) { _displayName = displayName; }
        public virtual string DisplayName => _displayName;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class RadioGroupPropertyAttribute : Attribute
    {
        public virtual string DisplayList { get; set; }
        public virtual string ValueList { get; set; }
    }

    /// <summary>The property holds a command list that the designer edits.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CustomCommandObjectAttribute : Attribute
    {
        public virtual string InitParamValues { get; set; }
    }

    /// <summary>A cell-type method that page scripts may call at run time.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RunTimeMethodAttribute : Attribute { }

    /// <summary>A run-time module of the host that the cell type's script needs.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DependenceRuntimeModuleAttribute : Attribute
    {
        public DependenceRuntimeModuleAttribute(string moduleName) { ModuleName = moduleName; }
        public string ModuleName { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SupportRefreshPreviewAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisableDuplicatePropertyValueCopyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class ImageValuePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class CodeEditorPropertyAttribute : Attribute { }

    [Flags]
    public enum TableColumnKindFlags
    {
        Default = 1,
        CalcColumn = 2,
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class BindingDataSourcePropertyAttribute : Attribute
    {
        public TableColumnKindFlags AutoGenerateColumnKind { get; set; } = TableColumnKindFlags.Default;
        public virtual string Columns { get; set; }
    }

    public interface INamedObject
    {
        string Name { get; set; }
    }

    /// <summary>A table and columns that a cell reads its data from.</summary>
    public interface IBindingDataSource { }

    public class ImageValue
    {
        public string Name { get; set; }
    }

    public class ColumnScheme
    {
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public class GetDataByBindingDataSourceOptions
    {
        public bool IgnoreException { get; set; }
    }

    public class TableCheckInfo
    {
        public TableCheckInfo(string tableName) { TableName = tableName; }
        public string TableName { get; }
        public List<string> Columns { get; } = new List<string>();
        public void AddColumns(IEnumerable<string> columns) => Columns.AddRange(columns);
    }

    public interface IReferenceTable
    {
        IEnumerable<LocatedObject<TableCheckInfo>> GetTableInfo(LocationIndicator location);
        void RenameTableName(string oldName, string newName);
        void RenameTableColumnName(string tableName, string oldName, string newName);
    }

    public interface IReferenceCommand
    {
        IEnumerable<LocatedObject<List<Commands.Command>>> GetCommandList(LocationIndicator location);
    }

    public interface IReferencePage
    {
        IEnumerable<LocatedObject<string>> GetPageNames(LocationIndicator location);
        void RenamePageName(string oldName, string newName);
    }

    /// <summary>An object the designer treats as unset while it is empty.</summary>
    public interface ISupportDeclareObjectEmpty
    {
        bool IsObjectEmpty();
    }

    public class BindingColumnForCreateBindingSource
    {
        public string ColumnName { get; set; }
        public string BindingColumnName { get; set; }
    }

    /// <summary>The property names a variable that the command writes its result to.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ResultToPropertyAttribute : Attribute { }

    /// <summary>The property is not shown under Windows authentication.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WindowsIgnorePropertyAttribute : Attribute { }

    /// <summary>The object's own properties are shown in place of the property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FlatObjectPropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class DiffTypeNameIgnoreAttribute : Attribute { }

    /// <summary>Base of the objects a property holds whose own properties the designer edits.</summary>
    public class ObjectPropertyBase
    {
        public virtual bool GetDesignerPropertyVisible(string propertyName) => true;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class SearchablePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class VariableNamePropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class SearchableAttribute : Attribute { }

    /// <summary>Where a command or property stands in the designer's lists.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class OrderWeightAttribute : Attribute
    {
        public OrderWeightAttribute(int weight) { Weight = weight; }
        public int Weight { get; }
    }

    public class ComboEditorSetting : EditorSetting
    {
        public ComboEditorSetting(System.Collections.IEnumerable items, string displayMemberPath = null, string valueMemberPath = null)
        {
            Items = items;
            DisplayMemberPath = displayMemberPath;
            ValueMemberPath = valueMemberPath;
        }
        public System.Collections.IEnumerable Items { get; }
        public string DisplayMemberPath { get; }
        public string ValueMemberPath { get; }
        public bool IsReadOnly { get; set; }
        public bool Searchable { get; set; }
    }

    public interface IUserServiceInfo
    {
        IEnumerable<string> AllCloudStorageAuthenticationInfos { get; }
    }

    public class UserServiceInfo : IUserServiceInfo
    {
        public List<string> AllCloudStorageAuthenticationInfos { get; } = new List<string>();
        IEnumerable<string> IUserServiceInfo.AllCloudStorageAuthenticationInfos => AllCloudStorageAuthenticationInfos;
    }

    public enum ForguncyErrorType
    {
        Error,
        Warning,
        Grammar,
        Content,
        DataSource,
    }

    public class ForguncyErrorInfo
    {
        public ForguncyErrorType ErrorType { get; set; }
        public string Message { get; set; }
    }

    public class GenerateCellInfo
    {
        public string PageName { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
    }

    public interface IFormulaReferObject
    {
        /// <summary>The page the referenced cell stands on.</summary>
        string PageName { get; }
        /// <summary>The reference as saved, e.g. =A1.</summary>
        string SerializeProperty { get; }
        bool IsNormalFormula();
        GenerateCellInfo GetGenerateCellInfo();
    }

    /// <summary>The formula value the designer hands a command for a cell: its text such as A1, the page
    /// it stands on and the cell's place.</summary>
    public class FormulaReferObject : IFormulaReferObject
    {
        public string Text { get; set; }
        public string PageName { get; set; } = "Page1";
        /// <summary>Whether it is a plain formula (a cell reference) rather than another formula value.</summary>
        public bool Normal { get; set; } = true;
        public int Row { get; set; }
        public int Column { get; set; }
        public string SerializeProperty => "=" + Text;
        public bool IsNormalFormula() => Normal;
        public GenerateCellInfo GetGenerateCellInfo() => new GenerateCellInfo { PageName = PageName, RowIndex = Row, ColumnIndex = Column };
        public override string ToString() => Text;
    }

    public interface IBindingInfo
    {
        string GetLastTableName();
        string GetLastColumnName();
    }

    public interface ICellInfoBase
    {
        IListViewInfoDesigner ListViewInfo { get; }
        int RowIndex { get; }
        int ColumnIndex { get; }
        IBindingInfo BindingInfo { get; }
        string ListViewColumnName { get; }
        IFormulaReferObject GetFormulaReferObject(bool absoluteRow = false, bool absoluteColumn = false);
    }

    public interface IListViewTemplateCellInfo : ICellInfoBase { }

    public interface ICommandCellInfo : ICellInfoBase
    {
        string Text { get; }
    }

    public interface IListViewInfoDesigner
    {
        string ListViewName { get; }
        string BindingTableName { get; }
        IEnumerable<ICellInfoBase> EnumAllTemplateCells();
        IEnumerable<ICellInfoBase> EnumAllColumnHeaderCells();
        List<string> GetAllColumnNames();
        string GetColumnName(ICellInfoBase templateCell);
    }

    public interface ITableColumnInfo
    {
        string ColumnName { get; }
        string DisplayName { get; }
    }

    public interface ITableInfo
    {
        string TableName { get; }
        IEnumerable<ITableColumnInfo> Columns { get; }
    }

    /// <summary>The designer's searchable combo box, bound by the plug-in's editor.</summary>
    public interface ISearchableCombobox
    {
        void SetItemsSourceBinding(System.Windows.Data.BindingBase binding);
        void SetTextBinding(System.Windows.Data.BindingBase binding);
    }

    /// <summary>A searchable combo box whose value can only be picked from its list.</summary>
    public interface IDropDownSearchableCombobox : ISearchableCombobox
    {
        void SetSelectedValueBinding(System.Windows.Data.BindingBase binding);
    }

    public static class PluginUtilities
    {
        /// <summary>Where the host loaded each plug-in assembly from, for assemblies loaded from memory.</summary>
        public static Dictionary<System.Reflection.Assembly, string> AssemblyLocationDictionary { get; } = new Dictionary<System.Reflection.Assembly, string>();

        /// <summary>A deep copy, made by a JSON round trip that keeps the runtime types.</summary>
        public static T CommonClone<T>(T obj)
        {
            var settings = new Newtonsoft.Json.JsonSerializerSettings { TypeNameHandling = Newtonsoft.Json.TypeNameHandling.Auto };
            return (T)Newtonsoft.Json.JsonConvert.DeserializeObject(Newtonsoft.Json.JsonConvert.SerializeObject(obj, typeof(T), settings), obj.GetType(), settings);
        }
    }

    public interface IReferenceListView
    {
        IEnumerable<string> GetListViewNames();
        void RenameListviewName(string oldName, string newName);
    }

    public interface IReferenceListViewColumn
    {
        void RenameListviewColumnName(string listviewName, string oldName, string newName);
    }

    public interface IReferenceResource
    {
        IEnumerable<LocatedObject<string>> GetResources(LocationIndicator location);
        void RenameResourceName(string oldName, string newName);
    }

    public interface ISupportUpgradeContext
    {
        IBindingDataSource CreateBindingSource(string tableName, List<BindingColumnForCreateBindingSource> columns, object queryCondition);
    }

    /// <summary>Plain upgrade context: a binding source is the table, its column mapping and its condition.</summary>
    public class SupportUpgradeContext : ISupportUpgradeContext
    {
        public class BindingSource : IBindingDataSource
        {
            public string TableName { get; set; }
            public List<BindingColumnForCreateBindingSource> Columns { get; set; }
            public object QueryCondition { get; set; }
        }

        public IBindingDataSource CreateBindingSource(string tableName, List<BindingColumnForCreateBindingSource> columns, object queryCondition) =>
            new BindingSource { TableName = tableName, Columns = columns, QueryCondition = queryCondition };
    }

    public interface ISupportUpgrade
    {
        void Upgrade(ISupportUpgradeContext context);
    }

    public abstract class DiffPropertyInfoBase
    {
        public string PropertyName { get; set; }
    }

    /// <summary>A property the diff shows under another caption.</summary>
    public class DiffUpdatePropertyInfo : DiffPropertyInfoBase
    {
        public string NewPropertyName { get; set; }
    }

    /// <summary>A property the diff shows in addition, with its value.</summary>
    public class DiffAddPropertyInfo : DiffPropertyInfoBase
    {
        public object PropertyValue { get; set; }
    }

    public class DiffUpdateInfo
    {
        public IEnumerable<DiffPropertyInfoBase> Properties { get; set; }
    }

    public interface ISupportDiff
    {
        DiffUpdateInfo GetDiffUpdateInfo();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class TextPropertyAttribute : Attribute
    {
        public bool CanSelectResource { get; set; }
        public bool AcceptsReturn { get; set; }
    }

    /// <summary>The property is left out of the page's metadata.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PageMetadataJsonIgnoreAttribute : Attribute { }

    public class TextEditorSetting : EditorSetting
    {
        public bool AcceptsReturn { get; set; }
        public bool CanSelectResource { get; set; }
        public VerticalAlignment TextBoxVerticalContentAlignment { get; set; }
    }
    public interface IBuilderContext
    {
        string PageName { get; }
        IEnumerable<IListViewInfoDesigner> EnumAllListViewInfos(string pageName);
        IEnumerable<ITableInfo> EnumAllTableInfos();
        ISearchableCombobox GetSearchableCombobox();
        IDropDownSearchableCombobox GetDropDownSearchableCombobox();
        bool CheckFormulaName(string name);
        Task<List<Dictionary<object, object>>> GetDataByBindingDataSourceAsync(IBindingDataSource bindingDataSource, GetDataByBindingDataSourceOptions options);
        List<ColumnScheme> GetColumnSchemeByBindingDataSource(IBindingDataSource bindingDataSource);
        ICellInfoBase GetCell(IFormulaReferObject formula);
        FrameworkElement GetCodeEditorControl(CodeEditorLanguage language);
        bool CheckCellLocation(object cellLocation, bool allowRange, bool showError);
        IUserServiceInfo UserServiceInfo { get; }
    }

    public class LocationIndicator
    {
        public List<string> Path { get; } = new List<string>();

        public LocationIndicator AppendProperty(string propertyName)
        {
            var result = new LocationIndicator();
            result.Path.AddRange(Path);
            result.Path.Add(propertyName);
            return result;
        }

        public override string ToString() => string.Join("/", Path);
    }

    public class FindResultItem
    {
        public LocationIndicator Location { get; set; }
        public string Value { get; set; }
    }

    public class LocatedObject<T>
    {
        public LocatedObject(T obj, LocationIndicator location)
        {
            Object = obj;
            Location = location;
        }
        public T Object { get; }
        public LocationIndicator Location { get; }
    }

    public interface IPropertySearchable
    {
        IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location);
    }

    public interface IReferenceFormula
    {
        IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location);
    }

    public interface IForceGenerateCell
    {
        IEnumerable<GenerateCellInfo> GetForceGenerateCells();
    }

    public abstract class EditorSetting { }

    public class HyperlinkEditorSetting : EditorSetting
    {
        public HyperlinkEditorSetting(ICommand command) { Command = command; }
        public ICommand Command { get; }
        public double FontSize { get; set; }
    }

    public interface IEditorSettingsDataContext
    {
        object Value { get; set; }
    }
}

namespace GrapeCity.Forguncy.Plugin
{
    /// <summary>
    /// Plain stand-in for the designer's builder context: cells are looked up by the formula's text.
    /// </summary>
    public class BuilderContext : IBuilderCommandContext
    {
        public Dictionary<string, ICellInfoBase> Cells { get; } = new Dictionary<string, ICellInfoBase>();
        public string PageName { get; set; } = "Page1";
        public List<IListViewInfoDesigner> ListViews { get; } = new List<IListViewInfoDesigner>();
        public List<ITableInfo> Tables { get; } = new List<ITableInfo>();

        public virtual IEnumerable<IListViewInfoDesigner> EnumAllListViewInfos(string pageName) => pageName == PageName ? ListViews : new List<IListViewInfoDesigner>();
        public virtual IEnumerable<ITableInfo> EnumAllTableInfos() => Tables;
        public virtual ISearchableCombobox GetSearchableCombobox() => null;

        /// <summary>The rows of each binding source, as the preview would read them.</summary>
        public Dictionary<IBindingDataSource, List<Dictionary<object, object>>> Data { get; } = new Dictionary<IBindingDataSource, List<Dictionary<object, object>>>();
        public virtual Task<List<Dictionary<object, object>>> GetDataByBindingDataSourceAsync(IBindingDataSource bindingDataSource, GetDataByBindingDataSourceOptions options) =>
            Task.FromResult(bindingDataSource != null && Data.TryGetValue(bindingDataSource, out var rows) ? rows : new List<Dictionary<object, object>>());
        public virtual List<ColumnScheme> GetColumnSchemeByBindingDataSource(IBindingDataSource bindingDataSource) =>
            GetDataByBindingDataSourceAsync(bindingDataSource, null).Result.SelectMany(r => r.Keys).Distinct().Select(k => new ColumnScheme { Name = k?.ToString() }).ToList();
        public virtual IDropDownSearchableCombobox GetDropDownSearchableCombobox() => null;

        /// <summary>A variable name: a letter or '_' first, then letters, digits or '_'.</summary>
        public virtual bool CheckFormulaName(string name) => System.Text.RegularExpressions.Regex.IsMatch(name ?? "", @"^[\p{L}_][\p{L}\d_]*$");

        public virtual ICellInfoBase GetCell(IFormulaReferObject formula) =>
            formula != null && Cells.TryGetValue(formula.ToString(), out var cell) ? cell : null;

        public virtual FrameworkElement GetCodeEditorControl(CodeEditorLanguage language) => null;

        public virtual bool CheckCellLocation(object cellLocation, bool allowRange, bool showError) => cellLocation != null;

        public UserServiceInfo UserServiceInfo { get; } = new UserServiceInfo();
        IUserServiceInfo IBuilderContext.UserServiceInfo => UserServiceInfo;
    }

    /// <summary>Plain stand-in for a designer cell: where it stands and what it holds.</summary>
    public class CellInfo : CellTypes.ICellInfo, IListViewTemplateCellInfo, ICommandCellInfo
    {
        public IListViewInfoDesigner ListViewInfo { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public IBindingInfo BindingInfo { get; set; }
        public string ListViewColumnName { get; set; }
        public object CellType { get; set; }
        public Dictionary<string, CellTypes.TemplatePartStyle> StyleTemplateInfo { get; set; }
        public string Text { get; set; }
        /// <summary>The reference the cell hands out for itself.</summary>
        public IFormulaReferObject FormulaReferObject { get; set; }
        public IFormulaReferObject GetFormulaReferObject(bool absoluteRow = false, bool absoluteColumn = false) => FormulaReferObject;
    }

    /// <summary>Plain stand-in for a list view in the designer: its cells by kind and its columns.</summary>
    public class ListViewInfo : IListViewInfoDesigner
    {
        public string ListViewName { get; set; }
        public string BindingTableName { get; set; }
        public List<ICellInfoBase> TemplateCells { get; } = new List<ICellInfoBase>();
        public List<ICellInfoBase> ColumnHeaderCells { get; } = new List<ICellInfoBase>();

        public IEnumerable<ICellInfoBase> EnumAllTemplateCells() => TemplateCells;
        public IEnumerable<ICellInfoBase> EnumAllColumnHeaderCells() => ColumnHeaderCells;
        public List<string> GetAllColumnNames() => TemplateCells.Select(c => c.ListViewColumnName).Where(n => !string.IsNullOrEmpty(n)).ToList();
        public string GetColumnName(ICellInfoBase templateCell) => templateCell?.ListViewColumnName;
    }
}

namespace GrapeCity.Forguncy.Plugin.Attributes
{
    // The host's attribute namespace, opened by the plug-ins' using lines.
    internal static class NamespaceAnchor { }
}

namespace Forguncy.Commands.Design
{
    // The host's designer namespace, opened by the plug-ins' using lines.
    internal static class NamespaceAnchor { }
}

namespace GrapeCity.Forguncy.Plugin.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DiffJsonIgnoreAttribute : Attribute { }
}

namespace GrapeCity.Forguncy.CellTypes
{
    /// <summary>A cell type that can take its list view as a data source.</summary>
    public interface ISupportDataSourceListview
    {
        bool IsDataSourceEnabled { get; }
        string DataSourceListviewName { get; }
    }
}
