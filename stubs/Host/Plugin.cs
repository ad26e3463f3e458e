// Stand-in for the host's SDK: plug-in attributes, formula references, designer contexts and
// editor settings, written from what the plug-ins call. Plain bodies.
using System;
using System.Collections.Generic;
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
    public class ListPropertyAttribute : Attribute { }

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
    }

    public class ForguncyErrorInfo
    {
        public ForguncyErrorType ErrorType { get; set; }
        public string Message { get; set; }
    }

    public class GenerateCellInfo
    {
        public string PageName { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
    }

    public interface IFormulaReferObject
    {
        bool IsNormalFormula();
        GenerateCellInfo GetGenerateCellInfo();
    }

    public interface IListViewInfo
    {
        string Name { get; }
    }

    public interface ICellInfoBase
    {
        IListViewInfo ListViewInfo { get; }
    }

    public interface IBuilderContext
    {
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

        public virtual ICellInfoBase GetCell(IFormulaReferObject formula) =>
            formula != null && Cells.TryGetValue(formula.ToString(), out var cell) ? cell : null;

        public virtual FrameworkElement GetCodeEditorControl(CodeEditorLanguage language) => null;

        public virtual bool CheckCellLocation(object cellLocation, bool allowRange, bool showError) => cellLocation != null;

        public UserServiceInfo UserServiceInfo { get; } = new UserServiceInfo();
        IUserServiceInfo IBuilderContext.UserServiceInfo => UserServiceInfo;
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
