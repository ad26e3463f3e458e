namespace TabManager.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TabManager.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string CellType_Category_Navigation {
            get {
                return ResourceManager.GetString("CellType_Category_Navigation", resourceCulture);
            }
        }
        
        public static string Command_Category_Navigate {
            get {
                return ResourceManager.GetString("Command_Category_Navigate", resourceCulture);
            }
        }
        
        public static string Custom {
            get {
                return ResourceManager.GetString("Custom", resourceCulture);
            }
        }

        public static string Dark {
            get {
                return ResourceManager.GetString("Dark", resourceCulture);
            }
        }
        
        public static string Light {
            get {
                return ResourceManager.GetString("Light", resourceCulture);
            }
        }

        public static string NewFashionStyle {
            get {
                return ResourceManager.GetString("NewFashionStyle", resourceCulture);
            }
        }
        
        public static string RecommendStyle {
            get {
                return ResourceManager.GetString("RecommendStyle", resourceCulture);
            }
        }
        
        public static string TabOpenCommand {
            get {
                return ResourceManager.GetString("TabOpenCommand", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_AlwaysReloadWhenOpen {
            get {
                return ResourceManager.GetString("TabOpenCommand_AlwaysReloadWhenOpen", resourceCulture);
            }
        }

        public static string TabOpenCommand_CheckerMessage_PageNameCannotBeEmpty {
            get {
                return ResourceManager.GetString("TabOpenCommand_CheckerMessage_PageNameCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_CheckerMessage_ShouldNotOpenCurrentPage {
            get {
                return ResourceManager.GetString("TabOpenCommand_CheckerMessage_ShouldNotOpenCurrentPage", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_CheckerMessage_UrlShouldNotBeEmpty {
            get {
                return ResourceManager.GetString("TabOpenCommand_CheckerMessage_UrlShouldNotBeEmpty", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_HideAdvancedSettings {
            get {
                return ResourceManager.GetString("TabOpenCommand_HideAdvancedSettings", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_Page {
            get {
                return ResourceManager.GetString("TabOpenCommand_Page", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_PassValueMenuItem_Add {
            get {
                return ResourceManager.GetString("TabOpenCommand_PassValueMenuItem_Add", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_PassValueMenuItem_Delete {
            get {
                return ResourceManager.GetString("TabOpenCommand_PassValueMenuItem_Delete", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_PassValueMenuItem_MoveDown {
            get {
                return ResourceManager.GetString("TabOpenCommand_PassValueMenuItem_MoveDown", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_PassValueMenuItem_MoveUp {
            get {
                return ResourceManager.GetString("TabOpenCommand_PassValueMenuItem_MoveUp", resourceCulture);
            }
        }

        public static string TabOpenCommand_PassValueToCell {
            get {
                return ResourceManager.GetString("TabOpenCommand_PassValueToCell", resourceCulture);
            }
        }

        public static string TabOpenCommand_SelectPage {
            get {
                return ResourceManager.GetString("TabOpenCommand_SelectPage", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_SelectUrl {
            get {
                return ResourceManager.GetString("TabOpenCommand_SelectUrl", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_SelectUrlDescription {
            get {
                return ResourceManager.GetString("TabOpenCommand_SelectUrlDescription", resourceCulture);
            }
        }
        
        public static string TabOpenCommand_ShowAdvancedSettings {
            get {
                return ResourceManager.GetString("TabOpenCommand_ShowAdvancedSettings", resourceCulture);
            }
        }

        public static string TabOpenCommand_Source {
            get {
                return ResourceManager.GetString("TabOpenCommand_Source", resourceCulture);
            }
        }

        public static string TabOpenCommand_TargetCellName {
            get {
                return ResourceManager.GetString("TabOpenCommand_TargetCellName", resourceCulture);
            }
        }

        public static string TabOpenCommand_Title {
            get {
                return ResourceManager.GetString("TabOpenCommand_Title", resourceCulture);
            }
        }

        public static string TabOpenCommand_Url {
            get {
                return ResourceManager.GetString("TabOpenCommand_Url", resourceCulture);
            }
        }
        
        public static string TabPlugin {
            get {
                return ResourceManager.GetString("TabPlugin", resourceCulture);
            }
        }

        public static string TabPlugin_CheckerMessage_DefaultPageShouldNotBeCurrentPage {
            get {
                return ResourceManager.GetString("TabPlugin_CheckerMessage_DefaultPageShouldNotBeCurrentPage", resourceCulture);
            }
        }
        
        public static string TabPlugin_DefaultOpenTab {
            get {
                return ResourceManager.GetString("TabPlugin_DefaultOpenTab", resourceCulture);
            }
        }
        
        public static string TabPlugin_DefaultPage {
            get {
                return ResourceManager.GetString("TabPlugin_DefaultPage", resourceCulture);
            }
        }
        
        public static string TabPlugin_DefaultPage_Description {
            get {
                return ResourceManager.GetString("TabPlugin_DefaultPage_Description", resourceCulture);
            }
        }
        
        public static string TabPlugin_DefaultPageAlwaysOpen {
            get {
                return ResourceManager.GetString("TabPlugin_DefaultPageAlwaysOpen", resourceCulture);
            }
        }

        public static string TabPlugin_DefaultPageNameOrURL {
            get {
                return ResourceManager.GetString("TabPlugin_DefaultPageNameOrURL", resourceCulture);
            }
        }

        public static string TabPlugin_DefaultTabIcon {
            get {
                return ResourceManager.GetString("TabPlugin_DefaultTabIcon", resourceCulture);
            }
        }
        
        public static string TabPlugin_HideTab {
            get {
                return ResourceManager.GetString("TabPlugin_HideTab", resourceCulture);
            }
        }
        
        public static string TabPlugin_ShowExtensionButton {
            get {
                return ResourceManager.GetString("TabPlugin_ShowExtensionButton", resourceCulture);
            }
        }
        
        public static string TabPlugin_ShowExtensionButton_Description {
            get {
                return ResourceManager.GetString("TabPlugin_ShowExtensionButton_Description", resourceCulture);
            }
        }
        
        public static string TabPlugin_Tab {
            get {
                return ResourceManager.GetString("TabPlugin_Tab", resourceCulture);
            }
        }
    }
}
