/*
 * Defines the rich text editor cell type and the properties shown for it in the designer. The
 * Resources* attributes receive resource keys via nameof, so every label, description and category
 * resolves through the Resource class. The Designer attribute binds the type, by name string, to
 * TinyRichEditorCellTypeDesigner. The implemented interfaces enable validation, UI permissions,
 * read-only and default value support.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Newtonsoft.Json;


namespace TinyRichEditor
{
    [SupportUsingScope(PageScope.All, ListViewScope.None)]
    [Icon("pack://application:,,,/TinyRichEditor;component/Resources/Icon.png")]
    [System.ComponentModel.Designer("TinyRichEditor.Designer.TinyRichEditorCellTypeDesigner,TinyRichEditor")]
    [ResourcesCategory(nameof(Resource.CellType_Category_Form))]
    [SupportRefreshPreview]
    public class TinyRichEditorCellType : CellType, ISupportDataValidation, ISupportUIPermission, ISupportReadOnly, ISupportDefaultValue
    {
        [SupportUsingScope(PageScope.All, ListViewScope.None)]
        [DefaultValue(null)] // 默认值为 FGC_Anonymous，但是序列化时排除默认值。
        [PageMetadataJsonIgnore]
        [Newtonsoft.Json.JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)] // 强制覆盖默认值，而不是合并。
        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_CellTypeUIPermission))]
        public List<UIPermission> UIPermissions { get; set; } = GetDefaultPermission();

        public TinyRichEditorCellType()
        {
            // Setting these here makes the real initial values agree with the [DefaultValue(true)]
            // declared on both properties.
            ShowMenuBars = true;
            ShowToolBars = true;
        }

        public override string ToString()
        {
            return Resource.TinyRichEditor_DisplayName;
        }

        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_CellTypeDataValidation))]
        [ResourcesDescription(nameof(Resource.TinyRichEditor_CellTypeDataValidationDescription))]
        public DataValidationLink DataValidationLink { get; set; }
        
        /// <summary>
        ///  设置值变化后触发的命令
        /// </summary>
        [OrderWeight(-1)]
        [DefaultValue(null)]
        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_EditCommand))]
        [ResourcesDescription(nameof(Resource.CellTypeCommandListDescription_OnValueChanged))]
        [CustomCommandObject]
        public object EditCommand { get;  set; }

        
        /// <summary>
        /// Returns a fresh list per call, so instances never share the outer list. Both entries,
        /// Visible and Enable, reference the same defaultRole list, which allows only
        /// FGC_Anonymous.
        /// </summary>
        public static List<UIPermission> GetDefaultPermission()
        {
            List<string> defaultRole = new List<string> { "FGC_Anonymous" };
            return new List<UIPermission>()
            {
                new UIPermission
                {
                    Scope = UIPermissionScope.Visible, AllowRoles = defaultRole
                },
                new UIPermission
                {
                    Scope = UIPermissionScope.Enable, AllowRoles = defaultRole
                }
            };
        }

        [FormulaProperty(AcceptsReturn = true)]
        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_DefaultValue))]
        public object DefaultValue { get; set; }
        /// <summary>
        /// The default value is used as entered, without formatting.
        /// </summary>
        public bool NeedFormatDefaultValue => false;

        /// <summary>
        /// The header attribute here opens the Appearance group; ShowToolBars and WaterMark follow
        /// under it.
        /// </summary>
        [ResourcesCategoryHeader(nameof(Resource.TinyRichEditor_CategoryHeader_Appearance))]
        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_ShowMenuBar))]
        [DefaultValue(true)]
        public bool ShowMenuBars { get; set; }

        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_ShowToolBar))]
        [DefaultValue(true)]
        public bool ShowToolBars { get; set; }

        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_WaterMark))]
        [DefaultValue(null)]
        public string WaterMark { get; set; }


        /// <summary>
        /// Starts the Other group; ReadOnly has no DefaultValue attribute and starts as false.
        /// </summary>
        [ResourcesCategoryHeader(nameof(Resource.TinyRichEditor_CategoryHeader_Other))]
        [ResourcesDisplayName(nameof(Resource.TinyRichEditor_Readonly))]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Marks the cell for a dirty check when leaving the page and lets it take part in tab
        /// order.
        /// </summary>
        public override SupportFeatures SupportFeatures => SupportFeatures.ShouldCheckDirtyWhenLeavePage |
                                                           SupportFeatures.AllowSetTabOrder;
    }
}
