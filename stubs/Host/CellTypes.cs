// Stand-in for the host's SDK: the cell-type side (cell types, their designers, style templates,
// the designer's drawing helper and the cell-type interfaces), written from what the plug-ins call.
// Plain bodies; the host's renderer and designer are not here.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using GrapeCity.Forguncy.Plugin;

namespace GrapeCity.Forguncy.CellTypes
{
    [Flags]
    public enum SupportFeatures
    {
        None = 0,
        ShouldCheckDirtyWhenLeavePage = 1,
        AllowSetTabOrder = 2,
    }

    [Flags]
    public enum PageScope
    {
        None = 0,
        Normal = 1,
        Table = 2,
        All = Normal | Table,
    }

    [Flags]
    public enum ListViewScope
    {
        None = 0,
        All = 1,
    }

    [Flags]
    public enum LanguageScope
    {
        None = 0,
        All = 1,
    }

    public abstract class CellType
    {
        public virtual SupportFeatures SupportFeatures => SupportFeatures.None;

        public virtual bool GetDesignerPropertyVisible(string propertyName) => true;

        public virtual string GetDisplayString(string str) => str;

        /// <summary>The cell's settings as the document shows them: each named property that has a value.</summary>
        public virtual List<Tuple<string, object>> GetDocProperties(PageScope pageScope, ListViewScope listViewScope, LanguageScope languageScope)
        {
            var result = new List<Tuple<string, object>>();
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                if (!property.IsBrowsable || !GetDesignerPropertyVisible(property.Name)) continue;
                var value = property.GetValue(this);
                if (value != null && value is not System.Collections.ICollection { Count: 0 })
                {
                    result.Add(new Tuple<string, object>(property.DisplayName, value));
                }
            }
            return result;
        }
    }

    public class GetHeadlessBrowserPreviewControlOptions
    {
        public Func<object[]> GenerateCustomArgs { get; set; }
        public Func<Task<object[]>> GenerateCustomArgsAsync { get; set; }
        public bool RegenerateCustomArgsOnEachDrawing { get; set; }
        public string[] EffectPreviewPropertyNames { get; set; }
    }

    /// <summary>The style of a template part in one state; unset members are left to the normal style.</summary>
    public class PartStyleUnit
    {
        public string Background { get; set; }
        public string Foreground { get; set; }

        /// <summary>This style with the other's set members laid over it.</summary>
        public PartStyleUnit CombineStyle(PartStyleUnit other) => new PartStyleUnit
        {
            Background = other?.Background ?? Background,
            Foreground = other?.Foreground ?? Foreground,
        };
    }

    /// <summary>A template part's style in each state.</summary>
    public class TemplatePartStyle
    {
        public PartStyleUnit NormalStyle { get; set; }
        public PartStyleUnit HoverStyle { get; set; }
        public PartStyleUnit SelectedStyle { get; set; }
    }

    public interface ICellInfo : ICellInfoBase
    {
        object CellType { get; }
        /// <summary>The cell's style template: each part's style by part name.</summary>
        Dictionary<string, TemplatePartStyle> StyleTemplateInfo { get; }
    }

    public interface IDrawingHelper
    {
        FrameworkElement GetHeadlessBrowserPreviewControl(GetHeadlessBrowserPreviewControlOptions options);
        string GetHelpTextForPage();
        Task<List<Dictionary<object, object>>> GetDataByBindingDataSourceAsync(IBindingDataSource bindingDataSource);
        System.Windows.Controls.Border CreateStylePreviewControl(PartStyleUnit style);
        Brush GetBrush(string color);
    }

    /// <summary>
    /// Plain stand-in for the designer's drawing helper: it keeps the preview options it is handed
    /// (nothing is rendered here) and serves rows by binding source.
    /// </summary>
    public class DrawingHelper : IDrawingHelper
    {
        public GetHeadlessBrowserPreviewControlOptions PreviewOptions { get; private set; }
        public Dictionary<IBindingDataSource, List<Dictionary<object, object>>> Data { get; } = new Dictionary<IBindingDataSource, List<Dictionary<object, object>>>();
        public string HelpText { get; set; } = "";

        public FrameworkElement GetHeadlessBrowserPreviewControl(GetHeadlessBrowserPreviewControlOptions options)
        {
            PreviewOptions = options;
            return null;
        }

        public string GetHelpTextForPage() => HelpText;

        public Task<List<Dictionary<object, object>>> GetDataByBindingDataSourceAsync(IBindingDataSource bindingDataSource) =>
            Task.FromResult(bindingDataSource != null && Data.TryGetValue(bindingDataSource, out var rows) ? rows : new List<Dictionary<object, object>>());

        public System.Windows.Controls.Border CreateStylePreviewControl(PartStyleUnit style) => new System.Windows.Controls.Border();

        public Brush GetBrush(string color) => null;
    }

    public class CategoryHeaderAttribute : Attribute
    {
        private readonly string _categoryHeader;
        public CategoryHeaderAttribute(string categoryHeader) { _categoryHeader = categoryHeader; }
        public virtual string CategoryHeader => _categoryHeader;
    }

    /// <summary>The page and list-view kinds a cell type or property may be used in.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class SupportUsingScopeAttribute : Attribute
    {
        public SupportUsingScopeAttribute(PageScope pageScope, ListViewScope listViewScope)
        {
            PageScope = pageScope;
            ListViewScope = listViewScope;
        }
        public PageScope PageScope { get; }
        public ListViewScope ListViewScope { get; }
    }

    public enum UIPermissionScope
    {
        Visible,
        Enable,
        Editable,
    }

    public class UIPermission
    {
        public UIPermissionScope Scope { get; set; }
        public List<string> AllowRoles { get; set; } = new List<string>();
    }

    public class DataValidationLink { }

    public interface ISupportDataValidation
    {
        DataValidationLink DataValidationLink { get; set; }
    }

    public interface ISupportUIPermission
    {
        List<UIPermission> UIPermissions { get; set; }
    }

    public interface ISupportReadOnly
    {
        bool ReadOnly { get; set; }
    }

    public interface ISupportDefaultValue
    {
        object DefaultValue { get; set; }
        bool NeedFormatDefaultValue { get; }
    }

    public interface ICellTypeChecker
    {
        IEnumerable<ForguncyErrorInfo> CheckCellTypeErrors(IBuilderContext context);
    }

    public class StartEditingEventArgs : EventArgs
    {
        public bool CancelEdit { get; set; }
        public string DefaultActionPropertyName { get; set; }
    }

    /// <summary>What the designer does when the cell is double-clicked.</summary>
    public interface IDefaultEditAction
    {
        void OnStartEditStarting(IBuilderContext builderContext, StartEditingEventArgs args);
    }

    public abstract class CellTypeDesigner<T> where T : CellType
    {
        public T CellType { get; set; }

        public virtual FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper) => null;

        public virtual Uri GetDrawingControlImageUri(ICellInfo cellInfo, IDrawingHelper drawingHelper) => null;

        public virtual EditorSetting GetEditorSetting(PropertyDescriptor property, IBuilderContext builderContext) => null;
    }

    [Flags]
    public enum SupportStyles
    {
        None = 0,
        BackColor = 1,
        Font = 2,
        HorizontalAlignment = 4,
        VerticalAlignment = 8,
        FrameLine = 16,
    }

    [Flags]
    public enum CellStates
    {
        None = 0,
        HoverEnter = 1,
        HoverLeave = 2,
        Selected = 4,
    }

    public class TemplatePart
    {
        public string Name { get; set; }
        public CellStates SupportStates { get; set; }
        public SupportStyles SupportStyles { get; set; }
    }

    /// <summary>A named style of a cell type: for each template part, its style in each state.</summary>
    public class CellTypeStyleTemplate
    {
        public string Key { get; set; }
        public string Category { get; set; }
        public Dictionary<string, TemplatePartStyle> Styles { get; set; } = new Dictionary<string, TemplatePartStyle>();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public abstract class CellTypeStyleTemplateSupportAttribute : Attribute
    {
        public virtual double PreviewHeight => 0;
        public virtual double PreviewWidth => 0;
        public virtual List<TemplatePart> TemplateParts { get; }
        public virtual List<CellTypeStyleTemplate> PresetTemplates { get; }
        public virtual string DefaultTemplateKey => PresetTemplates?.FirstOrDefault()?.Key;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CellTypeStyleTemplateDisplayNameAttribute : Attribute
    {
        public string Name { get; set; }
        public Type ResourceType { get; set; }
    }

    public interface IStyleTemplateSupport
    {
        string TemplateKey { get; set; }
    }

    public class FileCopyInfo
    {
        public string SourceFileFolder { get; set; }
        public string SourceFileName { get; set; }
        public string TargetFileFolder { get; set; }
        public string TargetFileName { get; set; }
    }

    public class FileUploadInfo { }

    public interface IFileUploadContext
    {
        string SourceDocumentFolder { get; }
        string GetForguncyUploadImagesRelativePath(string documentFolder, string fileName);
        string GetForguncyUploadImagesFolderLocalPath(string fileName);
    }

    /// <summary>A cell type whose files the host copies when a project is imported or saved.</summary>
    public interface INeedUploadFileByUser
    {
        List<FileCopyInfo> GetAllFileSourceAndTargetPathsWhenImportForguncyFile(IFileUploadContext context);
        FileUploadInfo GetUploadFileInfosWhenSaveFile(IFileUploadContext context);
    }

    /// <summary>The designer of an object held in a list property; Validate gives an error text, or empty.</summary>
    public abstract class ObjectDesigner
    {
        public object Obj { get; set; }

        public virtual string Validate() => "";
    }
}
