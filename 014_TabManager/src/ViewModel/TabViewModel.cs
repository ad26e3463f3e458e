/*
 * Backs the editor for TabOpenCommand. Setting Model copies a command into notifying wrappers and
 * flags, builds the passed-value rows, and opens the advanced sections that already hold settings.
 * Reading Model builds a new command from the current state, keeping only the fields of the chosen
 * mode. Passed-value rows are edited through the selection: add inserts after the selected row,
 * delete selects a neighbouring row, and the move methods reinsert a clone one place up or down.
 * Each bindable property raises PropertyChanged only when its value changes.
 */
using CommonUtilities;
using GrapeCity.Forguncy.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TabManager.Model;

namespace TabManager.ViewModel
{
    public class TabViewModel:PropertyChangedObjectBase
    {
        private PassedValueListViewModel _selectedPassValue;
        private bool _isSelectPage=false;
        private bool _isSelectUrl=false;
        private bool _isPageAdvanceSettingVisible=false;
        private bool _isPageAlwaysReload=false;
        private bool _isUrlAdvanceSettingVisible=false;
        private bool _isUrlAlwaysReload=false;

        /// <summary>
        /// PassedValueList is not created here; it stays null until the Model setter assigns it, so
        /// Model must be set before the list methods or HasValidPassValueList are used.
        /// </summary>
        public TabViewModel()
        {
            this.PageName = new FormularPropertyBase();
            this.Url = new FormularPropertyBase();
            this.UrlTitle = new FormularPropertyBase();
            this.PageTitle = new FormularPropertyBase();
        }

        public Command Model
        {
            get
            {
                // A new command is built on each read. In page mode the page title becomes
                // UrlTitle and passed values are unwrapped. In URL mode the page name is "" and
                // the list is empty, which the command's ShouldSerialize methods then leave out.
                // Url is copied in both modes.
                var comm = new TabOpenCommand()
                {
                    IsSelectPage = this.IsSelectPage,
                    UsedMode=GetTabOpenMode(),
                    UrlTitle= IsSelectPage ? PageTitle.Value:UrlTitle.Value,
                    Url=this.Url.Value,
                    PageName = this.IsSelectPage ? this.PageName.Value : "",
                    PassedValueList = this.IsSelectPage ? this.PassedValueList.Select(s => new Model.PassedValue
                    {
                        Source = s.Source.Value,
                        Target = s.Target.Value
                    }).ToList():new List<PassedValue>()
                };

                return comm;
            }
            set
            {
                // Anything other than a TabOpenCommand, including null, leaves the editor
                // unchanged.
                if (!(value is TabOpenCommand model))
                {
                    return;
                }

                // Only the flag for the command's mode is set true; the other is not cleared, so
                // on a fresh view model it stays false.
                if (model.IsSelectPage)
                {
                    this.IsSelectPage = true;
                }
                else
                {
                    this.IsSelectUrl = true;
                }

                // Values of the inactive mode are not loaded, so their wrappers keep whatever they
                // held before.
                if (model.IsSelectPage)
                {
                    this.PageName.Value = model.PageName;
                    this.PageTitle.Value = model.UrlTitle;
                    this.IsPageAlwaysReload = model.UsedMode == TabOpenMode.OpenExistedTabAlwaysReload;
                }
                else
                {
                    this.Url.Value = model.Url;
                    this.UrlTitle.Value = model.UrlTitle;
                    this.IsUrlAlwaysReload = model.UsedMode == TabOpenMode.OpenExistedTabAlwaysReload;
                }

                // An absent or empty list becomes one blank row, so the editor always has a row to
                // type into.
                if (model.PassedValueList == null || model.PassedValueList.Count==0)
                {
                    this.PassedValueList = new ObservableCollection<PassedValueListViewModel>() { new PassedValueListViewModel(null,null) };
                }
                else
                {
                    var list = model.PassedValueList.Select(v => new PassedValueListViewModel(v.Source, v.Target)).ToList();
                    this.PassedValueList = new ObservableCollection<PassedValueListViewModel>(list);
                }

                // This must follow the list assignment above, because HasValidPassValueList reads
                // the new rows.
                if (this.IsPageAlwaysReload || this.HasValidPassValueList )
                {
                    this.IsPageAdvanceSettingVisible = true;
                }

                // UrlTitle is loaded only in URL mode, so in page mode this test sees the earlier
                // value, null on a fresh view model.
                if(string.IsNullOrEmpty(this.UrlTitle.Value as string) == false || this.IsUrlAlwaysReload)
                {
                    this.IsUrlAdvanceSettingVisible = true;
                }
            }
        }

        /// <summary>
        /// Uses the reload flag of the active mode: page mode consults IsPageAlwaysReload and URL
        /// mode consults IsUrlAlwaysReload. A set flag gives OpenExistedTabAlwaysReload, and an
        /// unset flag gives the reload-only-on-changed-data mode.
        /// </summary>
        private TabOpenMode GetTabOpenMode()
        {
            if (IsSelectPage)
            {
                if (IsPageAlwaysReload)
                {
                    return TabOpenMode.OpenExistedTabAlwaysReload;
                }
                return TabOpenMode.OpenExistedTabOnlyReloadWhenPassedDataChange;
            }

            if (IsUrlAlwaysReload)
            {
                return TabOpenMode.OpenExistedTabAlwaysReload;
            }

            return TabOpenMode.OpenExistedTabOnlyReloadWhenPassedDataChange;
        }

        /// <summary>
        /// No rows gives false. A single row counts only if its source or target is non-null, so
        /// the blank row added by the Model setter gives false. Two or more rows give true whatever
        /// they hold.
        /// </summary>
        private bool HasValidPassValueList
        {
            get
            {
                if (this.PassedValueList.Count==0)
                {
                    return false;
                }

                if (this.PassedValueList.Count == 1)
                {
                    if(this.PassedValueList[0].Source?.Value == null)
                    {
                        return this.PassedValueList[0].Target?.Value != null;
                    }

                    return true;
                }
                return true;
            }
        }

        public FormularPropertyBase PageName { get; set; }

        public FormularPropertyBase PageTitle { get; set; }

        public PassedValueListViewModel SelectedPassValue
        {
            get
            {
                return this._selectedPassValue;
            }

            set
            {
                if (value != this._selectedPassValue)
                {
                    this._selectedPassValue = value;
                    this.OnPropertyChanged(nameof(SelectedPassValue));
                }
            }
        }

        public bool IsSelectPage
        {
            get
            {
                return this._isSelectPage;
            }

            set
            {
                if (value != this._isSelectPage)
                {
                    this._isSelectPage = value;
                    this.OnPropertyChanged(nameof(IsSelectPage));
                }
            }
        }

        public bool IsSelectUrl
        {
            get
            {
                return this._isSelectUrl;
            }

            set
            {
                if (value != this._isSelectUrl)
                {
                    this._isSelectUrl = value;
                    this.OnPropertyChanged(nameof(IsSelectUrl));
                }
            }
        }

        public string PageAdvanceSettingMessage
        {
            get
            {
                if (!this.IsPageAdvanceSettingVisible)
                {
                    return Properties.Resources.TabOpenCommand_ShowAdvancedSettings;
                }

                return Properties.Resources.TabOpenCommand_HideAdvancedSettings;
            }
        }

        public bool IsPageAdvanceSettingVisible
        {
            get
            {
                return this._isPageAdvanceSettingVisible;
            }

            set
            {
                if (value != this._isPageAdvanceSettingVisible)
                {
                    this._isPageAdvanceSettingVisible = value;
                    this.OnPropertyChanged(nameof(IsPageAdvanceSettingVisible));
                    // The message text is derived from this flag, so its change is announced too
                    // and the show/hide label follows the section.
                    this.OnPropertyChanged(nameof(PageAdvanceSettingMessage));
                }
            }
        }

        public bool IsPageAlwaysReload
        {
            get
            {
                return this._isPageAlwaysReload;
            }

            set
            {
                if (value != this._isPageAlwaysReload)
                {
                    this._isPageAlwaysReload = value;
                    this.OnPropertyChanged(nameof(IsPageAlwaysReload));
                }
            }
        }

        public ObservableCollection<PassedValueListViewModel> PassedValueList { get; set; }

        /// <summary>
        /// The new blank row goes after the selected row, or at the end with no selection, and
        /// becomes the selection: with row 1 of 3 selected it lands at index 2.
        /// </summary>
        public void AddPassedValue()
        {
            PassedValueListViewModel item = new PassedValueListViewModel(null,null);
            this.AddAfterSelected(item);
            this.SelectedPassValue = item;
        }

        private void AddAfterSelected(PassedValueListViewModel item)
        {
            // IndexOf returns -1 when nothing is selected, or when the selected row is no longer
            // in the list, which sends the item to the end.
            var index = this.PassedValueList.IndexOf(this.SelectedPassValue);
            if (index >= 0)
            {
                this.PassedValueList.Insert(index + 1, item);
            }
            else
            {
                this.PassedValueList.Add(item);
            }
        }

        public void DeletePassedValue()
        {
            if (this.SelectedPassValue == null)
            {
                return;
            }
            var index = this.PassedValueList.IndexOf(this.SelectedPassValue);
            this.PassedValueList.Remove(this.SelectedPassValue);
            // Deleting the only row adds a fresh blank one, so the list never stays empty; the
            // removed row is no longer found, so the new row is appended.
            if (this.PassedValueList.Count == 0)
            {
                this.AddPassedValue();
            }
            else
            {
                // If the deleted row was last, the row before it is selected: deleting index 2 of
                // 3 leaves 2 rows, so index 1 is selected. Otherwise the row that moved into the
                // freed slot is selected, such as the new index 0 after deleting the first row.
                if (0 < index && this.PassedValueList.Count == index)
                {
                    this.SelectedPassValue = this.PassedValueList[index - 1];
                }
                else
                {
                    this.SelectedPassValue = this.PassedValueList[index];
                }
            }
        }

        public void MoveUpPassedValue()
        {
            if (this.SelectedPassValue == null)
            {
                return;
            }
            var index = this.PassedValueList.IndexOf(this.SelectedPassValue);
            // The first row cannot move up.
            if (index <= 0)
            {
                return;
            }
            // A clone replaces the original, so SelectedPassValue gets a new reference and its
            // notification fires; a row at index 2 is reinserted at 1.
            PassedValueListViewModel model = this.SelectedPassValue.Clone() as PassedValueListViewModel;
            this.PassedValueList.RemoveAt(index);
            this.PassedValueList.Insert(index - 1, model);
            this.SelectedPassValue = model;
        }

        public void MoveDownPassedValue()
        {
            if (this.SelectedPassValue == null)
            {
                return;
            }
            var index = this.PassedValueList.IndexOf(this.SelectedPassValue);
            // Count - 2 < index holds only for the last row: with 3 rows, index 2 returns while
            // index 1 moves to 2.
            if (index < 0 || (this.PassedValueList.Count - 2) < index)
            {
                return;
            }
            // After RemoveAt, the former next row sits at index, so inserting the clone at index +
            // 1 places it after that row.
            PassedValueListViewModel model = this.SelectedPassValue.Clone() as PassedValueListViewModel;
            this.PassedValueList.RemoveAt(index);
            this.PassedValueList.Insert(index + 1, model);
            this.SelectedPassValue = model;
        }

        public FormularPropertyBase Url {get;set;}

        public FormularPropertyBase UrlTitle { get; set; }

        public bool IsUrlAdvanceSettingVisible
        {
            get
            {
                return this._isUrlAdvanceSettingVisible;
            }

            set
            {
                if (value != this._isUrlAdvanceSettingVisible)
                {
                    this._isUrlAdvanceSettingVisible = value;
                    this.OnPropertyChanged(nameof(IsUrlAdvanceSettingVisible));
                    // The show/hide text derives from this flag, so it is announced as well.
                    this.OnPropertyChanged(nameof(UrlAdvanceSettingMessage));
                }
            }
        }

        public string UrlAdvanceSettingMessage
        {
            get
            {
                if (!IsUrlAdvanceSettingVisible)
                {
                    return Properties.Resources.TabOpenCommand_ShowAdvancedSettings;
                }

                return Properties.Resources.TabOpenCommand_HideAdvancedSettings;
            }
        }

        public bool IsUrlAlwaysReload
        {
            get
            {
                return this._isUrlAlwaysReload;
            }

            set
            {
                if (value != this._isUrlAlwaysReload)
                {
                    this._isUrlAlwaysReload = value;
                    this.OnPropertyChanged(nameof(IsUrlAlwaysReload));
                }
            }
        }

    }
}
