/*
 * Backs the editor for a command that passes list view rows from a source cell to a target cell,
 * turning a PassListviewDataCommand into bindable state and back through the Command property.
 * Setting the Source or Target Value looks up the list view behind that cell, refreshes the column
 * name suggestions on every row, and clears row values the new list view does not know. Items
 * holds the source-to-target mapping rows, and adding, removing or editing a row's values raises
 * ItemsChanged. Context must be set before Source or Target values change, since both lookups
 * query it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace PassListviewDataCommand
{
    public class PassValueItemsEditorViewModel : ViewModelBase
    {
        private IBuilderCommandContext _context;

        /// <summary>
        /// The import mode is stored in two parts: the base choice shown in the combo box and a
        /// separate ignore-edit flag. The ImportMode property combines them into the stored enum
        /// value.
        /// </summary>
        private ImportMode _selectedImportMode;
        private bool _shouldIgnoreEdit;

        public IBuilderCommandContext Context
        {
            get => _context;
            set
            {
                if (_context != value)
                {
                    _context = value;
                }
            }
        }

        /// <summary>
        /// OnSourcePropertyChanged fills this with column names and, for unbound template cells,
        /// cell locations; AddAllItems turns each entry into a row.
        /// </summary>
        public List<object> SourceColumnNamesOrCellLocations { get; set; } = new List<object>();

        public PassValueItemsEditorViewModel(IBuilderCommandContext context)
        {
            Context = context;
        }
        #region 选择 PassRows 方式
        /// <summary>
        /// 列表选择 PassRowMode
        /// </summary>
        public List<ComboItem> PassRowModes => new List<ComboItem>()
            {
                new ComboItem(Properties.Resources.PassRows_AllRows, PassRowMode.AllRows),
                new ComboItem(Properties.Resources.PassRows_SelectedRows, PassRowMode.SelectedRows),
                new ComboItem(Properties.Resources.PassRows_CurrentRow, PassRowMode.CurrentRow)
            };

        /// <summary>
        /// Plain auto-property with no change notification; the Command setter assigns it when
        /// loading.
        /// </summary>
        public PassRowMode SelectedPassRowMode { get; set; }
        #endregion

        #region 导入方式

        /// <summary>
        /// Built fresh on each read. Only the three base modes are offered; the ignore-edit
        /// variants come from ShouldIgnoreEdit.
        /// </summary>
        public List<ComboItem> ImportModes => new List<ComboItem>()
        {
            new ComboItem(Properties.Resources.ImportMode_Add, ImportMode.Add),
            new ComboItem(Properties.Resources.ImportMode_Merge, ImportMode.Merge),
            new ComboItem(Properties.Resources.ImportMode_Replace, ImportMode.Replace)
        };

        public ImportMode SelectedImportMode
        {
            get => _selectedImportMode;
            set
            {
                // Also notifies the properties derived from this one, since each of them flips
                // between Add and the other modes.
                if (value != _selectedImportMode)
                {
                    _selectedImportMode = value;
                    OnPropertyChanged(nameof(SelectedImportMode));
                    OnPropertyChanged(nameof(ShowPrimaryKeysColumn));
                    OnPropertyChanged(nameof(AllowSetShouldIgnoreEdit));
                    OnPropertyChanged(nameof(ReferenceColumnHeaderText));
                }
            }
        }

        /// <summary>
        /// Composes the stored mode from the combo choice and the ignore-edit flag: Merge with the
        /// flag gives MergeIgnoreEdit, Replace with the flag gives ReplaceIgnoreEdit, and Add stays
        /// Add whatever the flag.
        /// </summary>
        public ImportMode ImportMode
        {
            get
            {
                if (ShouldIgnoreEdit)
                {
                    switch (SelectedImportMode)
                    {
                        case ImportMode.Merge:
                            return ImportMode.MergeIgnoreEdit;
                        case ImportMode.Replace:
                            return ImportMode.ReplaceIgnoreEdit;
                    }
                }
                return SelectedImportMode;
            }
            set
            {
                // The setter splits a stored value back apart. Any value other than the two
                // ignore-edit variants clears the flag, so loading Add after MergeIgnoreEdit
                // leaves no stale flag behind.
                if (value != ImportMode)
                {
                    switch (value)
                    {
                        case ImportMode.MergeIgnoreEdit:
                            SelectedImportMode = ImportMode.Merge;
                            ShouldIgnoreEdit = true;
                            break;
                        case ImportMode.ReplaceIgnoreEdit:
                            SelectedImportMode = ImportMode.Replace;
                            ShouldIgnoreEdit = true;
                            break;
                        default:
                            SelectedImportMode = value;
                            ShouldIgnoreEdit = false;
                            break;
                    }
                }
            }
        }


        #endregion

        public PassListviewDataCommand Command
        {
            set
            {
                SelectedPassRowMode = value.PassRowMode;
                ImportMode = value.ImportMode;

                // Source and Target are assigned before rows are rebuilt, so their change handlers
                // have refreshed SourceColumnNames and TargetColumnNames before AddNewItem copies
                // them into each row's suggestions.
                Source.Value = value.Source;
                Target.Value = value.Target;

                // Rows are added without selecting them, and any previous SelectedItem is no
                // longer in Items after Clear, so AddAfterSelected appends each loaded row and the
                // stored order is kept.
                Items.Clear();
                if (value.PassValueItems != null)
                {
                    foreach (var item in value.PassValueItems)
                    {
                        AddNewItem(item.SourceCell, item.TargetCell, item.IsPrimaryKey);
                    }
                }
            }

            get
            {
                // Rows with neither side set are dropped; a row with only one side set is kept
                // with a null on the other side.
                return new PassListviewDataCommand
                {
                    PassRowMode = SelectedPassRowMode,
                    ImportMode = this.ImportMode,
                    Source = Source.Value,
                    Target = Target.Value,
                    PassValueItems = Items.Where(i => !i.IsEmpty()).Select(i =>
                        new PassValueItem
                        {
                            SourceCell = i.SourceColumn?.Value,
                            TargetCell = i.TargetColumn?.Value,
                            IsPrimaryKey = i.IsPrimaryKey
                        }).ToList()
                };
            }
        }
        
        /// <summary>
        /// Reference columns matter only when merging or replacing, so Add hides the column and
        /// blanks its header.
        /// </summary>
        public bool ShowPrimaryKeysColumn => SelectedImportMode != ImportMode.Add;

        public string ReferenceColumnHeaderText =>
            SelectedImportMode == ImportMode.Add ? "" : Properties.Resources.PassColumns_ReferenceColumn;

        public bool ShouldIgnoreEdit
        {
            get => _shouldIgnoreEdit;
            set
            {
                if (value != _shouldIgnoreEdit)
                {
                    _shouldIgnoreEdit = value;
                    OnPropertyChanged(nameof(ShouldIgnoreEdit));
                }
            }
        }

        public bool AllowSetShouldIgnoreEdit => SelectedImportMode != ImportMode.Add;

        public List<string> SourceColumnNames { get; set; }

        public List<string> TargetColumnNames { get; set; }

        private CellViewModel _source;
        /// <summary>
        /// Created on first read with sheet names hidden, and subscribed once so every later Value
        /// change runs OnSourcePropertyChanged.
        /// </summary>
        public CellViewModel Source
        {
            get
            {
                if (_source == null)
                {
                    _source = new CellViewModel(null, false);
                    _source.PropertyChanged += OnSourcePropertyChanged;
                }
                return _source;
            }
        }

        /// <summary>
        /// Visible when the source cell's type points at a list view, and collapsed when the source
        /// cell sits inside a list view template.
        /// </summary>
        private Visibility _sourceFormulaVisibility;
        public Visibility SourceFormulaVisibility
        {
            get => _sourceFormulaVisibility;
            set
            {
                if (_sourceFormulaVisibility != value)
                {
                    _sourceFormulaVisibility = value;
                    OnPropertyChanged(nameof(SourceFormulaVisibility));
                }
            }
        }

        /// <summary>
        /// Reacts only to Value changes. It resolves the picked cell through Context and finds the
        /// matching list view on the same page by one of two routes. It then gathers the names and
        /// locations that rows may use, pushes SourceColumnNames into each row, and clears row
        /// values outside that set.
        /// </summary>
        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CellViewModel.Value))
            {
                string pageName = (Source.Value as IFormulaReferObject)?.PageName;
                var cell = this.Context.GetCell(Source.Value as IFormulaReferObject);

                IListViewInfoDesigner listView = null;
                // Rebuilt from scratch on each change. The local list is a wider set used only to
                // decide which existing row values survive.
                SourceColumnNamesOrCellLocations.Clear();
                var sourceColumnNamesAndCellLocations = new List<object>();

                // First route: the cell's type points at a list view, named by
                // DataSourceListviewName when IsDataSourceEnabled is true and otherwise by the
                // first of GetListViewNames. Its column names fill both lists.
                if (cell is ICellInfo cellInfo && cellInfo.CellType is ISupportDataSourceListview listviewSetter && listviewSetter is IReferenceListView)
                {
                    string listviewName = listviewSetter.IsDataSourceEnabled ? listviewSetter.DataSourceListviewName : (listviewSetter as IReferenceListView)?.GetListViewNames()?.FirstOrDefault();
                    listView = this.Context.EnumAllListViewInfos(pageName)?.FirstOrDefault(l => l.ListViewName == listviewName);
                    listView?.GetAllColumnNames().ForEach(name =>
                    {
                        SourceColumnNamesOrCellLocations.Add(name);
                        sourceColumnNamesAndCellLocations.Add(name);
                    });
                    SourceFormulaVisibility = Visibility.Visible;
                }
                else
                {
                    // Second route: the cell itself sits in a list view template, and only
                    // template cells with a BindingInfo are considered.
                    var sourceListViewInfo = cell is ICellInfoBase info ? info.ListViewInfo : null;
                    listView = this.Context.EnumAllListViewInfos(pageName)
                        ?.FirstOrDefault(l => l.ListViewName == sourceListViewInfo?.ListViewName);

                    listView?.EnumAllTemplateCells().Where(item => item.BindingInfo != null).ToList().ForEach(cellInfo =>
                    {
                        IListViewTemplateCellInfo cell = (cellInfo as IListViewTemplateCellInfo);
                        // Each cell's location is always accepted as an existing row value, while
                        // AddAllItems offers a bound cell by its column name and an unbound cell
                        // by its location.
                        sourceColumnNamesAndCellLocations.Add(cell.GetFormulaReferObject(true, true));
                        //绑定列的单元格使用列名
                        if (!string.IsNullOrEmpty(cell.ListViewColumnName))
                        {
                            SourceColumnNamesOrCellLocations.Add(cell.ListViewColumnName);
                            sourceColumnNamesAndCellLocations.Add(cell.ListViewColumnName);
                        }
                        else //未绑定列的单元格使用位置
                        {
                            SourceColumnNamesOrCellLocations.Add(cell.GetFormulaReferObject(true, true));
                        }

                    });
                    SourceFormulaVisibility = Visibility.Collapsed;
                }

                // Null when no list view was found, which also leaves rows without suggestions.
                SourceColumnNames = listView?.GetAllColumnNames();

                foreach (var item in Items.Select(x => x.SourceColumn))
                {
                    item.RecommendedValues = SourceColumnNames;

                    // When no list view was found, existing values are kept. Otherwise a value is
                    // cleared unless it matches a gathered column name or cell location. For
                    // example, switching to a list view with columns Id and Name clears a row
                    // whose source is Price.
                    if (listView == null || sourceColumnNamesAndCellLocations.Contains(item.Value) == true)
                        continue;
                    item.Value = null;
                }
            }
        }

        private CellViewModel _target;
        /// <summary>
        /// Like Source, but created with sheet names shown and wired to OnTargetPropertyChanged.
        /// </summary>
        public CellViewModel Target
        {
            get
            {
                if (_target == null)
                {
                    _target = new CellViewModel(null, true);
                    _target.PropertyChanged += OnTargetPropertyChanged;
                }
                return _target;
            }
        }

        private Visibility _targetFormulaVisibility;
        public Visibility TargetFormulaVisibility
        {
            get => _targetFormulaVisibility;
            set
            {
                if (_targetFormulaVisibility != value)
                {
                    _targetFormulaVisibility = value;
                    OnPropertyChanged(nameof(TargetFormulaVisibility));
                }
            }
        }

        /// <summary>
        /// Mirrors OnSourcePropertyChanged for the target side, using the same two routes and the
        /// same keep-or-clear check on each row's TargetColumn. It fills no list for AddAllItems,
        /// which uses only TargetColumnNames from here.
        /// </summary>
        private void OnTargetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CellViewModel.Value))
            {
                string pageName = (Target.Value as IFormulaReferObject)?.PageName;
                var cell = this.Context.GetCell(Target.Value as IFormulaReferObject);

                IListViewInfoDesigner listView = null;
                var targetColumnNamesAndCellLocations = new List<object>();
                if (cell is ICellInfo cellInfo && cellInfo.CellType is ISupportDataSourceListview listviewSetter && listviewSetter is IReferenceListView)
                {
                    string listviewName = listviewSetter.IsDataSourceEnabled ? listviewSetter.DataSourceListviewName : (listviewSetter as IReferenceListView)?.GetListViewNames()?.FirstOrDefault();
                    listView = this.Context.EnumAllListViewInfos(pageName)?.FirstOrDefault(l => l.ListViewName == listviewName);
                    listView?.GetAllColumnNames().ForEach(name =>
                    {
                        targetColumnNamesAndCellLocations.Add(name);
                    });

                    TargetFormulaVisibility = Visibility.Visible;
                }
                else
                {
                    var targetListViewInfo = cell is ICellInfoBase info ? info.ListViewInfo : null;
                    listView = this.Context.EnumAllListViewInfos(pageName)
                        ?.FirstOrDefault(l => l.ListViewName == targetListViewInfo?.ListViewName);

                    listView?.EnumAllTemplateCells().Where(item => item.BindingInfo != null).ToList().ForEach(cellInfo =>
                    {
                        var cell = (cellInfo as IListViewTemplateCellInfo);
                        targetColumnNamesAndCellLocations.Add(cell.GetFormulaReferObject(true, true));
                        //绑定列的单元格使用列名
                        if (!string.IsNullOrEmpty(cell.ListViewColumnName))
                        {
                            targetColumnNamesAndCellLocations.Add(cell.ListViewColumnName);
                        }
                    });
                    TargetFormulaVisibility = Visibility.Collapsed;
                }

                // AddAllItems matches source entries against this list by their string form.
                TargetColumnNames = listView?.GetAllColumnNames();

                foreach (var item in Items.Select(x => x.TargetColumn))
                {
                    item.RecommendedValues = TargetColumnNames;

                    if (listView == null || targetColumnNamesAndCellLocations.Contains(item.Value) == true)
                        continue;
                    item.Value = null;
                }
            }
        }

        #region 传值规则列表

        private ObservableCollection<PassValueItemViewModel> _items;
        /// <summary>
        /// Created on first read. Any add, remove, move or clear on the collection raises
        /// ItemsChanged.
        /// </summary>
        public ObservableCollection<PassValueItemViewModel> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new ObservableCollection<PassValueItemViewModel>();
                    _items.CollectionChanged += (sender, e) => OnItemsChanged();
                }
                return _items;
            }
        }

        private PassValueItemViewModel _selectedItem;
        /// <summary>
        /// Changing the selection re-evaluates the delete, up and down button states that depend on
        /// it.
        /// </summary>
        public PassValueItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (_selectedItem != value)
                {
                    _selectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                    OnPropertyChanged(nameof(IsDeleteButtonEnable));
                    OnPropertyChanged(nameof(UpButtonEnabled));
                    OnPropertyChanged(nameof(DownButtonEnabled));
                }
            }
        }

        public bool IsDeleteButtonEnable => SelectedItem != null;

        /// <summary>
        /// False with no rows, with no selection, or with the first row selected.
        /// </summary>
        public bool UpButtonEnabled
        {
            get
            {
                if (Items.Count == 0 || SelectedItem == Items[0] || SelectedItem == null)
                {
                    return false;
                }

                return true;
            }
        }

        public bool DownButtonEnabled
        {
            get
            {
                if (Items.Count == 0 || SelectedItem == Items[Items.Count - 1] || SelectedItem == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Adds a row for every gathered source name or location not already used as a row's
        /// source. Each new row is paired with the target column of the same name when
        /// TargetColumnNames holds its string form. For example, sources A, B and C with target
        /// columns B and D give rows A to nothing, B to B, and C to nothing.
        /// </summary>
        public void AddAllItems()
        {
            SourceColumnNamesOrCellLocations?.ForEach(nameOrLocation =>
            {
                if (Items.FirstOrDefault(item => nameOrLocation.Equals(item.SourceColumn.Value)) == null)
                {
                    object target = TargetColumnNames != null && TargetColumnNames.IndexOf(nameOrLocation.ToString()) != -1 ? nameOrLocation : null;
                    // Selecting each new row makes the next one insert right after it, so added
                    // rows keep the gathered order.
                    AddNewItem(nameOrLocation, target, false, true);
                }
            });
            if (Items.Count > 0)
            {
                SelectedItem = Items[0];
            }
        }

        /// <summary>
        /// Every row gets the current suggestion lists and reports its value changes through
        /// ItemsChanged. It is placed right after the selected row, or at the end when no row in
        /// Items is selected.
        /// </summary>
        public void AddNewItem(object source = null, object target = null, bool isPrimaryKey = false, bool selectNewItem = false)
        {
            var item = new PassValueItemViewModel(source, target, isPrimaryKey);
            item.SourceColumn.RecommendedValues = SourceColumnNames;
            item.TargetColumn.RecommendedValues = TargetColumnNames;
            item.ItemChanged += Item_ItemChanged;

            AddAfterSelected(item);
            if (selectNewItem)
            {
                SelectedItem = item;
            }
        }

        private void AddAfterSelected(PassValueItemViewModel item)
        {
            int selectedIndex = Items.IndexOf(SelectedItem);
            if (selectedIndex >= 0)
            {
                Items.Insert(selectedIndex + 1, item);
            }
            else
            {
                Items.Add(item);
            }
        }

        private void Item_ItemChanged(object sender, System.EventArgs e)
        {
            OnItemsChanged();
        }

        /// <summary>
        /// Unhooks the row before removing it, then selects the row that moved into its place, or
        /// the new last row when the removed one was last. For example, deleting index 2 of three
        /// rows leaves two, and the index clamps to 1.
        /// </summary>
        public void DeleteSelectedItem()
        {
            if (SelectedItem == null)
                return;

            var index = Items.IndexOf(SelectedItem);
            SelectedItem.ItemChanged -= Item_ItemChanged;
            Items.Remove(SelectedItem);
            if (Items.Count > 0)
            {
                index = System.Math.Max(0, index);
                index = System.Math.Min(Items.Count - 1, index);
                SelectedItem = Items[index];
            }
            else
            {
                SelectedItem = null;
            }
        }

        /// <summary>
        /// Clearing raises ItemsChanged through the collection event, and the selection is reset
        /// because no row remains.
        /// </summary>
        public void DeleteAllItems()
        {
            Items.Clear();
            SelectedItem = null;
        }

        /// <summary>
        /// A move can put the selected row at either end, so both arrow states are re-raised; the
        /// collection's own Move event raises ItemsChanged.
        /// </summary>
        public void MoveItem(int oldIndex, int newIndex)
        {
            Items.Move(oldIndex, newIndex);
            OnPropertyChanged(nameof(UpButtonEnabled));
            OnPropertyChanged(nameof(DownButtonEnabled));
        }

        #endregion


        #region ItemsChanged Event 发生改变时触发事件

        public event System.EventHandler ItemsChanged;

        private void OnItemsChanged()
        {
            ItemsChanged?.Invoke(this, System.EventArgs.Empty);
        }
        #endregion

        /// <summary>
        /// Returns an error message, or null when valid. Merge and Replace need at least one
        /// reference row among the non-empty rows. A list with no non-empty rows passes, and Add
        /// never needs a reference row.
        /// </summary>
        public string Validate()
        {
            if (SelectedImportMode != ImportMode.Add)
            {
                var items = Items?.Where(i => !i.IsEmpty());
                if (items?.Count() > 0)
                {
                    bool hasPkColumn = items.Any(i => i.IsPrimaryKey);
                    if (!hasPkColumn)
                        return Properties.Resources.Command_Error_NoReferenceColumn;
                }
            }
            return null;
        }    
    }

    /// <summary>
    /// One mapping row: a source cell with sheet names hidden and a target cell with sheet names
    /// shown. It raises ItemChanged only when either side's Value changes; toggling IsPrimaryKey
    /// raises PropertyChanged but not ItemChanged.
    /// </summary>
    public class PassValueItemViewModel : ViewModelBase
    {
        private CellViewModel _sourceColumn;
        private CellViewModel _targetColumn;
        private bool _isPrimaryKey;

        public PassValueItemViewModel(object source, object target, bool isPrimaryKey)
        {
            SourceColumn = new CellViewModel(source, false);
            TargetColumn = new CellViewModel(target, true);
            IsPrimaryKey = isPrimaryKey;

            SourceColumn.PropertyChanged += OnValueChanged;
            TargetColumn.PropertyChanged += OnValueChanged;
        }

        public event System.EventHandler ItemChanged;
        private void OnValueChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CellViewModel.Value))
            {
                ItemChanged?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public CellViewModel SourceColumn
        {
            get => _sourceColumn;
            set
            {
                if (_sourceColumn != value)
                {
                    _sourceColumn = value;
                    OnPropertyChanged(nameof(SourceColumn));
                }
            }
        }

        public CellViewModel TargetColumn
        {
            get => _targetColumn;
            set
            {
                if (_targetColumn != value)
                {
                    _targetColumn = value;
                    OnPropertyChanged(nameof(TargetColumn));
                }
            }
        }

        public bool IsPrimaryKey
        {
            get => _isPrimaryKey;
            set
            {
                if (_isPrimaryKey != value)
                {
                    _isPrimaryKey = value;
                    OnPropertyChanged(nameof(IsPrimaryKey));
                }
            }
        }

        /// <summary>
        /// A row counts as empty only when both sides are null, whatever IsPrimaryKey holds.
        /// </summary>
        public bool IsEmpty()
        {
            return SourceColumn?.Value == null && TargetColumn?.Value == null;
        }
    }
}
