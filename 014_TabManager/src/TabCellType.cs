/*
 * Defines a Forguncy cell type whose main setting, DefaultPageOrURL, holds either a page name or
 * an absolute web address, and IsURL decides which by the text's prefix. That decision gates the
 * page-reference members: GetPageNames and RenamePageName act on the value only when it is a page
 * name. So renaming a page in the designer updates this cell, while a URL is left untouched. The
 * other properties are plain switches and a style-template key, and designer visibility ties the
 * extension-button switch to HideTab.
 */
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using System.Collections.Generic;
using System.ComponentModel;
using TabManager.Attribute;

namespace TabManager
{
    [Icon("pack://application:,,,/TabManager;component/Resources/Icon.png")]
    [TabCellTypeStyleTemplateSupportAttribute]
    [SupportUsingScope(PageScope.Table, ListViewScope.None)]
    [Designer("TabManager.TabCellTypeDesigner, TabManager")]
    [ResourcesCategory("CellType_Category_Navigation")]
    public class TabCellType : CellType, IStyleTemplateSupport, IReferencePage
    {
        public TabCellType()
        {
            // Matches the DefaultValue declared on TemplateKey, so a new cell already holds the
            // value that attribute reports as default.
            TemplateKey = "_RS_Dark_ThemeStyle2";
        }

        [ResourcesDisplayName("TabPlugin_DefaultPageNameOrURL")]
        [ResourcesDescription("TabPlugin_DefaultPage_Description")]
        [SearchableProperty]
        public string DefaultPageOrURL
        {
            get;
            set;
        }

        [ResourcesDisplayName("TabPlugin_DefaultPageAlwaysOpen")]
        [DefaultValue(false)]
        public bool IsDefaultPageAlwaysOpen
        {
            get;
            set;
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsURL
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DefaultPageOrURL))
                {
                    return false;
                }

                var test = DefaultPageOrURL.ToLowerInvariant();
                return test.StartsWith("http://") || test.StartsWith("https://");
            }
        }

        [ResourcesDisplayName("TabPlugin_HideTab")]
        [DefaultValue(false)]
        public bool HideTab
        {
            get;set;
        }

        [ResourcesDisplayName("TabPlugin_ShowExtensionButton")]
        [ResourcesDescription("TabPlugin_ShowExtensionButton_Description")]
        [DefaultValue(false)]
        public bool IsExtensionButtonAlwaysShow
        {
            get;
            set;
        }

        [Browsable(false)]
        [DefaultValue("_RS_Dark_ThemeStyle2")]
        public string TemplateKey
        {
            get;
            set;
        }

        public IEnumerable<LocatedObject<string>> GetPageNames(LocationIndicator location)
        {
            // Empty values and URLs yield nothing, so only a real page name is reported as a
            // reference.
            if (IsURL == false && !string.IsNullOrEmpty(DefaultPageOrURL))
                yield return new LocatedObject<string>(DefaultPageOrURL, location.AppendProperty(Properties.Resources.TabPlugin_DefaultPageNameOrURL));
        }

        public void RenamePageName(string oldName, string newName)
        {
            // string.Equals on two strings compares ordinally, so the rename applies only on an
            // exact, case-sensitive match.
            if (IsURL==false && string.Equals(DefaultPageOrURL, oldName))
            {
                DefaultPageOrURL = newName;
            }
        }

        public override string ToString()
        {
            return Properties.Resources.TabPlugin;
        }

        public override string GetDisplayString(string str)
        {
            // ResourceManager.GetString returns null for an unknown key, and in that case the key
            // itself is shown.
            string value = Properties.Resources.ResourceManager.GetString(str);
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            return str;
        }

        public override bool GetDesignerPropertyVisible(string propertyName)
        {
            // The extension-button setting is hidden while HideTab is true; every other property
            // falls through to the base rule.
            if (propertyName == nameof(IsExtensionButtonAlwaysShow))
            {
                return !HideTab;
            }

            return base.GetDesignerPropertyVisible(propertyName);
        }
    }
}
