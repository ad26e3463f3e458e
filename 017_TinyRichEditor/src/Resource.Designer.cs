namespace TinyRichEditor {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TinyRichEditor.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string CellType_Category_Form {
            get {
                return ResourceManager.GetString("CellType_Category_Form", resourceCulture);
            }
        }
        
        public static string CellTypeCommandListDescription_OnValueChanged {
            get {
                return ResourceManager.GetString("CellTypeCommandListDescription_OnValueChanged", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_CategoryHeader_Appearance {
            get {
                return ResourceManager.GetString("TinyRichEditor_CategoryHeader_Appearance", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_CategoryHeader_Other {
            get {
                return ResourceManager.GetString("TinyRichEditor_CategoryHeader_Other", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_CellTypeDataValidation {
            get {
                return ResourceManager.GetString("TinyRichEditor_CellTypeDataValidation", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_CellTypeDataValidationDescription {
            get {
                return ResourceManager.GetString("TinyRichEditor_CellTypeDataValidationDescription", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_CellTypeUIPermission {
            get {
                return ResourceManager.GetString("TinyRichEditor_CellTypeUIPermission", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_DefaultValue {
            get {
                return ResourceManager.GetString("TinyRichEditor_DefaultValue", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_DisplayName {
            get {
                return ResourceManager.GetString("TinyRichEditor_DisplayName", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_EditCommand {
            get {
                return ResourceManager.GetString("TinyRichEditor_EditCommand", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_Readonly {
            get {
                return ResourceManager.GetString("TinyRichEditor_Readonly", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_ShowMenuBar {
            get {
                return ResourceManager.GetString("TinyRichEditor_ShowMenuBar", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_ShowToolBar {
            get {
                return ResourceManager.GetString("TinyRichEditor_ShowToolBar", resourceCulture);
            }
        }
        
        public static string TinyRichEditor_WaterMark {
            get {
                return ResourceManager.GetString("TinyRichEditor_WaterMark", resourceCulture);
            }
        }
    }
}
