/*
 * Defines a Forguncy command that opens a tab, with IsSelectPage choosing between a designer page
 * and a URL. In page mode it can also pass values into the page's cells. The ShouldSerialize
 * methods persist only the properties of the chosen mode, so a page-mode command stores no URL and
 * a URL-mode command stores no page name or passed values. The interface members let the designer
 * track page references for renaming, formula references in passed values, searchable text, and a
 * diff entry for the reload mode.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.Plugin.Attributes;
using System.Collections.Generic;
using System.ComponentModel;
using TabManager.Attribute;
using TabManager.Model;
using FormulaPropertyAttribute = GrapeCity.Forguncy.Plugin.FormulaPropertyAttribute;

namespace TabManager
{
    [Designer("TabManager.TabOpenCommandDesigner, TabManager")]
    [Icon("pack://application:,,,/TabManager;component/Resources/Icon.png")]
    [ResourcesCategory("Command_Category_Navigate")]
    public class TabOpenCommand : Command, IReferencePage, IReferenceFormula, IPropertySearchable, ISupportDiff
    {
        public TabOpenCommand()
        {
            // Page mode and the reload-only-on-changed-data mode match the DefaultValue attributes
            // of these two properties, so a new command starts in the state those attributes
            // declare.
            IsSelectPage = true;
            UsedMode = TabOpenMode.OpenExistedTabOnlyReloadWhenPassedDataChange;
        }

        [ResourcesDisplayName("TabOpenCommand_SelectPage")]
        [DefaultValue(true)]
        public bool IsSelectPage
        {
            get;
            set;
        }

        [ResourcesDisplayName("TabOpenCommand_Page")]
        [FormulaProperty(CanSelectResource = false)]
        [DefaultValue(null)]
        public object PageName
        {
            get;
            set;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        public bool ShouldSerializePageName()
        {
            // By the ShouldSerialize naming convention, PageName is written only in page mode and
            // only when set; the Equals("") test drops the empty string the view model stores for
            // the page name in URL mode.
            return IsSelectPage && PageName != null && !PageName.Equals("");
        }

        [ResourcesDisplayName("TabOpenCommand_Url")]
        [FormulaProperty(CanSelectResource = false)]
        [DefaultValue(null)]
        public object Url
        {
            get;
            set;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        public bool ShouldSerializeUrl()
        {
            // The mirror of ShouldSerializePageName: the URL is written only in URL mode and only
            // when non-empty.
            return !IsSelectPage && Url != null && !Url.Equals("");
        }

        [ResourcesDisplayName("TabOpenCommand_Title")]
        [FormulaProperty]
        [DefaultValue(null)]
        public object UrlTitle
        {
            get;
            set;
        }

        [DiffJsonIgnore]
        [DefaultValue(TabOpenMode.OpenExistedTabOnlyReloadWhenPassedDataChange)]
        public TabOpenMode UsedMode
        {
            get;
            set;
        }

        [ResourcesDisplayName("TabOpenCommand_PassValueToCell")]
        [DefaultValue(null)]
        public List<PassedValue> PassedValueList
        {
            get;
            set;
        }

        [System.Reflection.Obfuscation(Exclude = true)]
        public bool ShouldSerializePassedValueList()
        {
            // Passed values belong to page mode only, and an empty list is not written.
            return IsSelectPage && PassedValueList != null && PassedValueList.Count > 0;
        }
        public DiffUpdateInfo GetDiffUpdateInfo()
        {
            DiffUpdateInfo info = new DiffUpdateInfo();
            List<DiffPropertyInfoBase> diffPropertyList = new List<DiffPropertyInfoBase>();
            // UsedMode is kept out of diff JSON by DiffJsonIgnore. Instead, the always-reload mode
            // is reported as one named boolean entry, and the default mode yields an empty
            // property list.
            if (UsedMode == TabOpenMode.OpenExistedTabAlwaysReload)
            {
                diffPropertyList.Add(new DiffAddPropertyInfo() { PropertyName = Properties.Resources.TabOpenCommand_AlwaysReloadWhenOpen, PropertyValue = true });
            }
            info.Properties = diffPropertyList;
            return info;
        }

        public override CommandScope GetCommandScope()
        {
            // The flags are combined with bitwise OR, so the command is offered in list views,
            // list items, detail views and plain pages.
            return CommandScope.ListView | CommandScope.ListItem | CommandScope.DetailView | CommandScope.Page;
        }

        public IEnumerable<LocatedObject<string>> GetPageNames(LocationIndicator location)
        {
            // PageName is typed object, and only a plain non-empty string counts as a page
            // reference, so a non-string formula value is not reported here.
            if (!string.IsNullOrEmpty(PageName as string))
                yield return new LocatedObject<string>(PageName as string, location.AppendProperty(Properties.Resources.TabOpenCommand_Page));
        }

        public void RenamePageName(string oldName, string newName)
        {
            // When PageName is a string, object.Equals delegates to the string's own Equals, which
            // gives an exact ordinal match.
            if (object.Equals(PageName, oldName))
            {
                PageName = newName;
            }
        }

        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            // Both PageName and the list must be non-null. Each passed value can contribute its
            // source, its target, both or neither, all at the command's own location.
            if (PageName != null && PassedValueList != null)
            {
                foreach (PassedValue value in PassedValueList)
                {
                    if (value.Source is IFormulaReferObject)
                    {
                        yield return new LocatedObject<object>(value.Source, location);
                    }
                    if (value.Target is IFormulaReferObject)
                    {
                        yield return new LocatedObject<object>(value.Target, location);
                    }
                }
            }
        }

        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            if (PassedValueList != null)
            {
                foreach (var passedValue in PassedValueList)
                {
                    // Each passed value yields two entries, source then target, under the
                    // select-page path; a null side gives a null Value rather than being skipped.
                    yield return new FindResultItem
                    {
                        Location = location.AppendProperty(Properties.Resources.TabOpenCommand_SelectPage).AppendProperty(Properties.Resources.TabOpenCommand_Source),
                        Value = passedValue.Source?.ToString()
                    };
                    yield return new FindResultItem
                    {
                        Location = location.AppendProperty(Properties.Resources.TabOpenCommand_SelectPage).AppendProperty(Properties.Resources.TabOpenCommand_TargetCellName),
                        Value = passedValue.Target?.ToString()
                    };
                }
            }
        }

        public override string ToString()
        {
            return Properties.Resources.TabOpenCommand;
        }
    }
}
