/*
 * Backs an editor for a CSV import or export command. It holds the operation settings and an
 * ordered, editable list of column mappings, and converts both to and from an ImportExportInfo
 * through the Model property. Setting Context fills the list of selectable names, and CommandScope
 * decides whether those are database tables (server or backup scope) or list views on the current
 * page. Changing ListViewName rebuilds the columns from the designer's cell bindings, its header
 * cells or its recommended column names. Edits to the columns, operation, import mode, header row
 * or target raise ItemsChanged for the host. On client scope, Context must be set before Model is
 * assigned, because loading reads list view info through it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using Forguncy.Commands.Design;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ImportExportCSV.Properties;

namespace ImportExportCSV.Controls
{
    public class ListViewColumnsEditorViewModel : ViewModelBase
    {
        //创建ExportFileName的FormulaProperty,支持写公式.
        private FormulaProperty _exportFileName = new FormulaProperty("ExportFileName", null);
        private List<CsvOperationInfo> _operationsList;
        private CommandScope _commandScope;
        private CSVOperation _csvOperation;
        private ImportMode _importMode;
        private List<ImportModeInfo> _importModesList;
        /// <summary>
        /// Backing field of UseQualifierForCustomFields; writing it directly skips the
        /// ShowTextQualifierDecisionColumn notification that the property setter raises.
        /// </summary>
        public bool _useQualifierForCustomFields;
        private bool _importExportHeaderRow;
        private List<string> _listViewNamesList;
        private string _listViewName;
        private bool _needFormulaValue;
        private ObservableCollection<ColumnCellViewModel> _columnsList;
        private ColumnCellViewModel _selectedColumn;
        private bool _isShowFinishAlert;
        private TextPropertySetting _alertMessage;
        private IBuilderCommandContext _context;

        /// <summary>
        /// The getter builds a new snapshot on every read. The setter loads a saved snapshot into
        /// the editor without letting the designer's default columns replace the saved ones.
        /// </summary>
        public ImportExportInfo Model
        {
            get
            {
                // AlertMessage becomes null when no alert text was set. ExportFileName goes
                // through its getter, so the stored value is already trimmed.
                var model = new ImportExportInfo()
                {
                    CSVOperation = CSVOperation,
                    ListViewName = ListViewName,
                    ImportExportHeaderRow = ImportExportHeaderRow,
                    ImportMode = ImportMode,
                    LineDelimiter = LineDelimiter,
                    ColumnDelimiter = ColumnDelimiter,
                    EncodingType = EncodingType,
                    TextQualifier = TextQualifier,
                    UseQualifierForCustomFields = UseQualifierForCustomFields,
                    IsAlert = IsShowFinishAlert,
                    AlertMessage = AlertMessage?.Value,
                    FilePath = FilePath,
                    FileExtension = FileExtension,
                    ExportFileName = ExportFileName.Value,
                };

                // Columns are copied in their current list order, so reordering in the editor
                // changes the saved order.
                model.Columns = new List<ListViewColumnInfo>();
                foreach (var item in ColumnsList)
                {
                    model.Columns.Add(new ListViewColumnInfo()
                    {
                        ListViewColumnCell = item.Value,
                        CSVColumnName = item.CSVColumnName?.Value,
                        CSVColumnIndex = item.CSVColumnIndex,
                        IsPrimaryKey = item.IsPrimaryKey,
                        IsTextQualifierDecision = item.IsTextQualifierDecision,
                    });
                }
                return model;
            }
            set
            {
                // Runs before the null check, so assigning null empties the column mappings but
                // leaves every other setting as it was.
                ColumnsList.Clear();
                if (value != null)
                {
                    // Writes the field rather than the ListViewName setter, so UpdateColumns does
                    // not run and overwrite the saved columns with designer defaults; the
                    // notification is raised at the end instead.
                    _listViewName = value.ListViewName;
                    // Refreshes NeedFormulaValue and RecommendedValues for the loaded name before
                    // the columns are added.
                    UpdateListviewRelatedPorperties();

                    CSVOperation = value.CSVOperation;
                    ImportExportHeaderRow = value.ImportExportHeaderRow;
                    ImportMode = value.ImportMode;
                    LineDelimiter = value.LineDelimiter;
                    // Missing settings fall back to defaults: comma delimiter, UTF-8, double-quote
                    // qualifier and a sample path. These are the same defaults
                    // AdvanceSettingsFontWeight checks against, apart from the path.
                    ColumnDelimiter = value.ColumnDelimiter ?? ",";
                    EncodingType = value.EncodingType ?? "UTF-8";
                    TextQualifier = value.TextQualifier ?? "\"";
                    UseQualifierForCustomFields = value.UseQualifierForCustomFields;
                    IsShowFinishAlert = value.IsAlert;
                    // A new setting object is always created, so AlertMessage changes reference
                    // and always raises its notification.
                    AlertMessage = new TextPropertySetting(value.AlertMessage ?? Resources.ImportCSVSuccessMessageText, false, VerticalAlignment.Center);
                    FilePath = value.FilePath ?? "Documents\\example.csv";
                    FileExtension = value.FileExtension;
                    foreach (var item in value.Columns)
                    {
                        // Null column entries in saved data are dropped instead of producing empty
                        // rows.
                        if (item == null)
                            continue;
                        // The list was just cleared, so IndexOf(SelectedColumn) is -1 even if an
                        // old selection remains, and each saved column is appended in its saved
                        // order.
                        AddNewColumnInternal(new ColumnCellViewModel(this)
                        {
                            Value = item.ListViewColumnCell,
                            CSVColumnName = new TextPropertySetting(item.CSVColumnName, true, VerticalAlignment.Center),
                            CSVColumnIndex = item.CSVColumnIndex,
                            IsPrimaryKey = item.IsPrimaryKey,
                            IsTextQualifierDecision = item.IsTextQualifierDecision
                        });
                    }
                    // Set after the columns are loaded; the getter trims it on the next read.
                    ExportFileName.Value = value.ExportFileName;
                    // Raised last so bindings on the name refresh once all dependent state is in
                    // place.
                    OnPropertyChanged(nameof(ListViewName));
                }
            }
        }


        /// <summary>
        /// Normal only while every advanced setting still has its default: no line delimiter, "," ,
        /// "UTF-8", a double quote and "csv". For example, ColumnDelimiter ";" or a null
        /// FileExtension gives Bold, because null?.ToString() never equals "csv".
        /// </summary>
        public FontWeight AdvanceSettingsFontWeight
        {
            get
            {
                return LineDelimiter == null
                       && ColumnDelimiter?.ToString() == ","
                       && EncodingType?.ToString() == "UTF-8"
                       && TextQualifier?.ToString() == "\""
                       && FileExtension?.ToString() == "csv"
                    ? FontWeights.Normal
                    : FontWeights.Bold;
            }
        }

        /// <summary>
        /// Lets code outside the class raise a notification for any property name, which the plain
        /// auto-properties such as LineDelimiter and FilePath do not raise themselves.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }

        public List<CsvOperationInfo> OperationsList
        {
            get
            {
                // Built once on first read and then reused.
                if (_operationsList == null)
                {
                    _operationsList = new List<CsvOperationInfo>();
                    // One entry for each CSVOperation enum value. The text comes from the resource
                    // key "CSVOperation_EnumText_" plus the value name, e.g. Import gives
                    // "CSVOperation_EnumText_Import". ResourceManager.GetString returns null when
                    // that key is missing.
                    _operationsList.AddRange(Enum.GetValues(typeof(CSVOperation))
                        .OfType<CSVOperation>()
                        .Select(item => new CsvOperationInfo()
                        {
                            Value = item,
                            Text = Resources.ResourceManager.GetString("CSVOperation_EnumText_" + item)
                        }));
                }
                return _operationsList;
            }
        }

        public CommandScope CommandScope
        {
            get => _commandScope;
            // There is no equality check, so every assignment refreshes the name list and
            // re-raises the scope-dependent labels, even when the scope is unchanged.
            set
            {
                _commandScope = value;
                // Switches the name list between tables and list views, but does not rebuild
                // ColumnsList.
                UpdateListviewItems();
                OnPropertyChanged(nameof(ShowMessageControlVisibility));
                OnPropertyChanged(nameof(SaveToVisibility));
                OnPropertyChanged(nameof(OperationObject));
            }
        }

        public CSVOperation CSVOperation
        {
            get => _csvOperation;
            set
            {
                if (_csvOperation != value)
                {
                    _csvOperation = value;
                    OnPropertyChanged(nameof(CSVOperation));
                    OnPropertyChanged(nameof(IsImportCSVOperation));
                    OnPropertyChanged(nameof(ShowPrimaryKeysColumn));
                    OnPropertyChanged(nameof(ShowTextQualifierDecisionColumn));
                    OnPropertyChanged(nameof(PrimaryKeysColumnWidth));
                    OnPropertyChanged(nameof(ImportExportHeaderRowContent));
                    OnPropertyChanged(nameof(CSVColumnIndexVisibility));
                    OnPropertyChanged(nameof(CSVColumnNameOrIndexHeaderVisibility));
                    OnPropertyChanged(nameof(ShowMessageControlVisibility));
                    OnPropertyChanged(nameof(FilePathLabel));
                    OnPropertyChanged(nameof(IsAllTextQualifierDecisionCheckBoxChecked));
                    OnItemsChanged();
                }
            }
        }

        public Visibility ShowMessageControlVisibility
        {
            get
            {
                // The finish message applies only to imports and is hidden for server and backup
                // scopes as well.
                if (!IsImportCSVOperation) return Visibility.Hidden;
                return IsServerSide ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public Visibility SaveToVisibility
        {
            get => IsServerSide ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Server and backup scopes both count as server side; every other scope uses list views on
        /// the page.
        /// </summary>
        public bool IsServerSide => CommandScope == CommandScope.Server
                               || CommandScope == CommandScope.BackUp;

        public string FilePathLabel
        {
            get => !IsImportCSVOperation ? Resources.ExportToFilePathLabel : Resources.ImportFromFilePathLabel;
        }

        public string FilePath { get; set; }

        public bool IsImportCSVOperation
        {
            get => CSVOperation == CSVOperation.Import;
        }

        public bool ShowPrimaryKeysColumn
        {
            // True only for imports whose mode has a non-zero enum value, matching
            // PrimaryKeysColumnWidth below.
            get => CSVOperation == CSVOperation.Import && ImportMode != 0;
        }

        public bool ShowTextQualifierDecisionColumn
        {
            get => CSVOperation == CSVOperation.Export && UseQualifierForCustomFields;
        }

        public double PrimaryKeysColumnWidth
        {
            // A width of 0 collapses the primary key column whenever ShowPrimaryKeysColumn is
            // false, and 160 shows it.
            get => CSVOperation == CSVOperation.Import && ImportMode != 0 ? 160 : 0;
        }

        public ImportMode ImportMode
        {
            get => _importMode;
            set
            {
                // Equality guard: reassigning the current mode raises nothing, including no
                // ItemsChanged.
                if (_importMode != value)
                {
                    _importMode = value;
                    OnPropertyChanged(nameof(ImportMode));
                    OnPropertyChanged(nameof(ShowPrimaryKeysColumn));
                    OnPropertyChanged(nameof(ShowTextQualifierDecisionColumn));
                    OnPropertyChanged(nameof(PrimaryKeysColumnWidth));
                    OnItemsChanged();
                }
            }
        }

        public List<ImportModeInfo> ImportModesList
        {
            get
            {
                // Built once with exactly three entries in fixed order: Add, Merge, Replace.
                if (_importModesList == null)
                {
                    _importModesList = new List<ImportModeInfo>();
                    _importModesList.Add(new ImportModeInfo()
                    {
                        ImportMode = ImportMode.Add,
                        Text = Resources.ImportMode_Add
                    });
                    _importModesList.Add(new ImportModeInfo()
                    {
                        ImportMode = ImportMode.Merge,
                        Text = Resources.ImportMode_Merge
                    });
                    _importModesList.Add(new ImportModeInfo()
                    {
                        ImportMode = ImportMode.Replace,
                        Text = Resources.ImportMode_Replace
                    });
                }
                return _importModesList;
            }
        }
        /// <summary>
        /// Typed as object, so the defaults check compares ToString() results; these setters raise
        /// no notifications.
        /// </summary>
        public object LineDelimiter { get; set; }
        public object ColumnDelimiter { get; set; }
        public object EncodingType { get; set; }
        public object TextQualifier { get; set; }

        public bool UseQualifierForCustomFields
        {
            get => _useQualifierForCustomFields;
            // No equality check; every assignment raises the notification.
            set
            {
                _useQualifierForCustomFields = value;
                OnPropertyChanged(nameof(ShowTextQualifierDecisionColumn));
            }
        }

        public object FileExtension { get; set; }

        public FormulaProperty ExportFileName
        {
            get
            {
                // Trims a string formula value in place on every read, so " out.csv " is stored as
                // "out.csv". Non-string values are left as they are.
                if (_exportFileName?.Value is string str)
                {
                    _exportFileName.Value = str.Trim();
                }

                return _exportFileName;
            }
            set
            {
                // Replaces the whole formula object without raising a notification.
                if (!ReferenceEquals(_exportFileName, value))
                {
                    _exportFileName = value;
                }
            }
        }

        public string ImportExportHeaderRowContent
        {
            get => CSVOperation == CSVOperation.Import
                ? Resources.ListViewColumnsEditor_ImportHeaderRow
                : Resources.ListViewColumnsEditor_ExportHeaderRow;
        }

        public bool ImportExportHeaderRow
        {
            get => _importExportHeaderRow;
            set
            {
                if (_importExportHeaderRow != value)
                {
                    _importExportHeaderRow = value;
                    OnPropertyChanged(nameof(ImportExportHeaderRow));
                    OnPropertyChanged(nameof(CSVColumnNameOrIndexHeader));
                    OnPropertyChanged(nameof(CSVColumnIndexVisibility));
                    OnPropertyChanged(nameof(CSVColumnNameOrIndexHeaderVisibility));
                    OnItemsChanged();
                }
            }
        }

        public Visibility CSVColumnIndexVisibility
        {
            // Indexes are shown only for imports without a header row, when columns can be matched
            // by position only.
            get => ImportExportHeaderRow == false && CSVOperation == CSVOperation.Import
                ? Visibility.Visible
                : Visibility.Hidden;
        }

        public string CSVColumnNameOrIndexHeader
        {
            // With a header row the column is labelled with CSV names, otherwise with CSV indexes.
            get => ImportExportHeaderRow
                ? Resources.ListViewColumnsEditor_ListViewColumnHeader_CSVColumnName
                : Resources.ListViewColumnsEditor_ListViewColumnHeader_CSVColumnIndex;
        }

        public Visibility CSVColumnNameOrIndexHeaderVisibility
        {
            // Hidden only for exports without a header row, when neither a name nor an index is
            // shown.
            get => ImportExportHeaderRow == false && CSVOperation == CSVOperation.Export ?
                Visibility.Hidden : Visibility.Visible;
        }

        public List<string> ListViewNamesList
        {
            get
            {
                // Never returns null: a null list, for example from a page without list views, is
                // replaced by a new empty list on the next read.
                if (_listViewNamesList == null)
                {
                    _listViewNamesList = new List<string>();
                }
                return _listViewNamesList;
            }
            set
            {
                if (!ReferenceEquals(_listViewNamesList, value))
                {
                    _listViewNamesList = value;
                    OnPropertyChanged(nameof(ListViewNamesList));
                }
            }
        }

        public string OperationObject
        {
            // The label follows the scope: table name on server side, list view name otherwise.
            get => IsServerSide
                ? Resources.ImportExportCSVCommand_TableName
                : Resources.ListViewColumnsEditor_ListViewName;
        }


        public string ListViewName
        {
            get => _listViewName;
            set
            {
                // Order matters: dependants are notified first, then RecommendedValues and
                // NeedFormulaValue are refreshed, because UpdateColumns falls back to
                // RecommendedValues when it rebuilds the columns.
                if (_listViewName != value)
                {
                    _listViewName = value;
                    OnPropertyChanged(nameof(ListViewName));
                    OnPropertyChanged(nameof(AddButtonEnabled));
                    OnItemsChanged();
                    UpdateListviewRelatedPorperties();
                    UpdateColumns();
                }
            }
        }

        public bool NeedFormulaValue
        {
            get => _needFormulaValue;
            set
            {
                if (_needFormulaValue != value)
                {
                    _needFormulaValue = value;
                    OnPropertyChanged(nameof(NeedFormulaValue));
                }
            }
        }

        /// <summary>
        /// Column names the designer offers for the current list view. UpdateColumns uses them when
        /// no header or binding columns can be found; server side they are null.
        /// </summary>
        public List<string> RecommendedValues { get; set; }

        private void UpdateListviewItems()
        {
            // Nothing can be listed until a context is present; Context's setter calls this again
            // once it is set.
            if (Context == null)
                return;

            if (IsServerSide)//UpdateTablesItems
            {
                // Server side offers table names, otherwise the list views of the page being
                // designed.
                ListViewNamesList = Context.EnumAllTableInfos().Select(t => t.TableName).ToList();
            }
            else//UpdateListViewItems
            {
                // _context is the same object as Context; a null result from the designer becomes
                // an empty list through the getter.
                ListViewNamesList = Context.EnumAllListViewInfos(_context.PageName)?.Select(l => l.ListViewName).ToList();
            }
        }

        private void UpdateColumns()
        {
            if (Context == null)
                return;

            // Cleared before the lookup, so a name that matches no table or list view leaves an
            // empty column list.
            ColumnsList.Clear();

            if (IsServerSide)//UpdateTableColumns
            {
                var columns = Context.EnumAllTableInfos()
                    .FirstOrDefault(item => item.TableName == ListViewName)?.Columns;
                if (columns == null)
                    return;
                // CSV indexes are 1-based in the table's column order, e.g. columns Id, Name get 1
                // and 2.
                int importCSVColumnIndex = 1;
                foreach (var column in columns)
                {
                    AddNewColumnInternal(new ColumnCellViewModel(this)
                    {
                        Value = column.ColumnName,
                        CSVColumnName = new TextPropertySetting(column.ColumnName, true, VerticalAlignment.Center),
                        CSVColumnIndex = importCSVColumnIndex++
                    });
                }
            }
            else//UpdateListViewColumns
            {
                var listViewInfo = Context.EnumAllListViewInfos(Context.PageName)
                    .FirstOrDefault(item => item.ListViewName == ListViewName);
                if (listViewInfo == null)
                    return;

                // Source priority: with template cells, an unbound list view takes its columns
                // from header text and a bound one from cell bindings. If that yields nothing, or
                // there are no template cells, the recommended names are used.
                IEnumerable<ColumnCellViewModel> newItems = null;
                if (listViewInfo.EnumAllTemplateCells().Any())
                {
                    if (listViewInfo.BindingTableName.IsEmpty())
                    {
                        newItems = GetNewColumnsByHeader(listViewInfo);
                    }
                    else
                    {
                        newItems = GetNewColumnsByCellBinding(listViewInfo);
                    }
                }

                // The sources are lazy iterators, so Any() runs one up to its first item and the
                // foreach below runs it again from the start; only the second pass's view models
                // are added.
                if (newItems == null || !newItems.Any())
                {
                    newItems = GetNewColumnsByRecommendedValues();
                }

                // Any index the source set is overwritten, so indexes always run 1, 2, 3 in list
                // order.
                var index = 1;
                foreach (var newItem in newItems)
                {
                    newItem.CSVColumnIndex = index++;
                    AddNewColumnInternal(newItem);
                }
            }
        }


        /// <summary>
        /// Finds the header cells in the template cell's column and returns the text of the lowest
        /// one. For headers at rows 0 and 1, row 1 wins. Returns null when that column has no
        /// header.
        /// </summary>
        private string GetHeaderText(IEnumerable<ICellInfoBase> allHeaderCells, ICellInfoBase templateCell)
        {
            var headers = allHeaderCells.Where(c => c.ColumnIndex == templateCell.ColumnIndex).ToList();
            // Sorts by descending RowIndex, putting the highest row number first.
            headers.Sort((a, b) => b.RowIndex - a.RowIndex);
            return ((ICommandCellInfo)headers.FirstOrDefault())?.Text;
        }

        private IEnumerable<ColumnCellViewModel> GetNewColumnsByHeader(IListViewInfoDesigner listViewInfo)
        {
            // Only header cells with non-empty text take part; if none remain, nothing is yielded
            // and the caller falls back to recommended names.
            var headerCells = listViewInfo.EnumAllColumnHeaderCells().Where(cell => !((ICommandCellInfo)cell).Text.IsEmpty());
            if (headerCells.Any())
            {
                foreach (var templateCell in listViewInfo.EnumAllTemplateCells())
                {
                    var headerText = GetHeaderText(headerCells, templateCell);
                    var columnName = listViewInfo.GetColumnName(templateCell);
                    // Template cells with no non-empty header above them are skipped, so the
                    // result can have fewer columns than the template.
                    if (headerText != null)
                    {
                        yield return new ColumnCellViewModel(this)
                        {
                            Value = columnName.IsEmpty() ? templateCell.GetFormulaReferObject(true, true) : columnName,
                            CSVColumnName = new TextPropertySetting(headerText, true, VerticalAlignment.Center)
                        };
                    }
                }
            }
        }

        private IEnumerable<ColumnCellViewModel> GetNewColumnsByCellBinding(IListViewInfoDesigner listViewInfo)
        {
            // Unbound template cells are ignored here, so a partly bound list view yields only its
            // bound cells.
            var templateCells = listViewInfo.EnumAllTemplateCells().Where(item => item.BindingInfo != null);
            if (!templateCells.Any())
                yield break;

            var tables = Context.EnumAllTableInfos();
            foreach (var item in templateCells)
            {
                // The table and column are matched by the last table and column name in the
                // binding; either may be missing, which leaves column null.
                var table = tables.FirstOrDefault(o => o.TableName == item.BindingInfo.GetLastTableName());
                var column = table?.Columns?.FirstOrDefault(o => o.ColumnName == item.BindingInfo.GetLastColumnName());
                var columnName = listViewInfo.GetColumnName(item);
                yield return new ColumnCellViewModel(this)
                {
                    Value = columnName.IsEmpty() ? item.GetFormulaReferObject(true, true) : columnName,
                    CSVColumnName = column?.DisplayName == null
                    ? new TextPropertySetting(item.BindingInfo.GetLastColumnName(), true, VerticalAlignment.Center)
                    : new TextPropertySetting(column.DisplayName, true, VerticalAlignment.Center)
                };
            }
        }

        private IEnumerable<ColumnCellViewModel> GetNewColumnsByRecommendedValues()
        {
            // Yields nothing for a null or empty list, which leaves the column list empty.
            if (RecommendedValues == null || !RecommendedValues.Any())
                yield break;

            foreach (var item in RecommendedValues)
            {
                // Each recommended name serves as both the list view value and the CSV column
                // name.
                yield return new ColumnCellViewModel(this)
                {
                    Value = item,
                    CSVColumnName = new TextPropertySetting(item, true, VerticalAlignment.Center)
                };
            }
        }

        private void UpdateListviewRelatedPorperties()
        {
            // Server side always needs formula values and has no recommendations.
            if (IsServerSide)
            {
                NeedFormulaValue = true;
                RecommendedValues = null;
            }
            else
            {
                var designerInfo = Context.EnumAllListViewInfos(Context.PageName)
                    .FirstOrDefault(item => item.ListViewName == ListViewName);
                // When the named list view is not found, the previous NeedFormulaValue and
                // RecommendedValues are kept.
                if (designerInfo != null)
                {
                    // Formula values are needed only when the list view has template cells.
                    NeedFormulaValue = designerInfo.EnumAllTemplateCells().Any();
                    RecommendedValues = designerInfo.GetAllColumnNames();
                }
            }
        }

        public ObservableCollection<ColumnCellViewModel> ColumnsList
        {
            get
            {
                // Created lazily with the handler attached once, so every add, insert, remove,
                // move or clear raises ItemsChanged.
                if (_columnsList == null)
                {
                    _columnsList = new ObservableCollection<ColumnCellViewModel>();
                    _columnsList.CollectionChanged += ColumnsList_CollectionChanged;
                }
                return _columnsList;
            }
        }

        private void ColumnsList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnItemsChanged();
        }

        public ColumnCellViewModel SelectedColumn
        {
            get => _selectedColumn;
            set
            {
                // Button states depend on the selection, so they are re-raised whenever it changes
                // reference.
                if (!ReferenceEquals(_selectedColumn, value))
                {
                    _selectedColumn = value;
                    OnPropertyChanged(nameof(SelectedColumn));
                    OnPropertyChanged(nameof(DeleteButtonEnabled));
                    OnPropertyChanged(nameof(UpButtonEnabled));
                    OnPropertyChanged(nameof(DownButtonEnabled));
                }
            }
        }

        public bool IsShowFinishAlert
        {
            get => _isShowFinishAlert;
            set
            {
                if (_isShowFinishAlert != value)
                {
                    _isShowFinishAlert = value;
                    OnPropertyChanged(nameof(IsShowFinishAlert));
                }
            }
        }

        public TextPropertySetting AlertMessage
        {
            get => _alertMessage;
            set
            {
                if (!ReferenceEquals(_alertMessage, value))
                {
                    _alertMessage = value;
                    OnPropertyChanged(nameof(AlertMessage));
                }
            }
        }

        public bool AddButtonEnabled
        {
            // Adding requires a chosen list view or table; AddNewColumn checks the same condition.
            get => string.IsNullOrEmpty(ListViewName) ? false : true;
        }

        public bool DeleteButtonEnabled
        {
            get => SelectedColumn == null ? false : true;
        }

        public bool UpButtonEnabled
        {
            // Up is enabled only when a column is selected and it is not the first one.
            get =>
                ColumnsList.Count == 0 ||
                ReferenceEquals(SelectedColumn, ColumnsList[0]) ||
                SelectedColumn == null
                    ? false
                    : true;
        }

        public bool DownButtonEnabled
        {
            // Down is enabled only when a column is selected and it is not the last one.
            get =>
                ColumnsList.Count == 0 ||
                ReferenceEquals(SelectedColumn, ColumnsList[ColumnsList.Count - 1]) ||
                SelectedColumn == null
                    ? false
                    : true;
        }

        public IBuilderCommandContext Context
        {
            get => _context;
            set
            {
                // A new context refreshes the selectable names but does not rebuild the columns.
                if (!ReferenceEquals(_context, value))
                {
                    _context = value;
                    UpdateListviewItems();
                }
            }
        }

        public void AddNewColumn()
        {
            // Silently does nothing until a list view or table is chosen.
            if (string.IsNullOrEmpty(ListViewName))
                return;

            // A blank mapping is inserted and selected, so repeated adds form a chain after the
            // previous selection.
            AddNewColumnInternal(new ColumnCellViewModel(this), true);
        }

        /// <summary>
        /// Subscribes the list to the item's change events, then inserts directly after the
        /// selected column, or appends when nothing in the list is selected. With the selection at
        /// index 2, the new item goes to index 3.
        /// </summary>
        private void AddNewColumnInternal(ColumnCellViewModel newItem, bool selected = false)
        {
            newItem.ValueChanged += Item_ValueChanged;
            newItem.IsTextQualifierDecisionChanged += ColumnCellViewModel_IsTextQualifierDecisionChanged;
            var selectedIndex = ColumnsList.IndexOf(SelectedColumn);
            if (selectedIndex >= 0)
            {
                ColumnsList.Insert(selectedIndex + 1, newItem);
            }
            else
            {
                ColumnsList.Add(newItem);
            }
            if (selected)
            {
                SelectedColumn = newItem;
            }
            // A new column can change whether all columns are marked, so the header check box is
            // re-evaluated.
            OnPropertyChanged(nameof(IsAllTextQualifierDecisionCheckBoxChecked));
        }

        private void Item_ValueChanged(object sender, EventArgs e)
        {
            OnItemsChanged();
        }

        public void DeleteSelectedColumn()
        {
            if (SelectedColumn == null)
                return;

            // Selection then moves to the item now at the same position, or the previous one when
            // the last item was removed. Removing index 4 of 5 leaves count 4, so index becomes 3.
            // Removing the only item selects null.
            var index = ColumnsList.IndexOf(SelectedColumn);
            ColumnsList.RemoveAt(index);
            if (index >= ColumnsList.Count && index > 0)
            {
                index--;
            }
            if (index < ColumnsList.Count)
            {
                SelectedColumn = ColumnsList[index];
            }
            else
            {
                SelectedColumn = null;
            }
            OnPropertyChanged(nameof(IsAllTextQualifierDecisionCheckBoxChecked));
        }

        public void MoveSelectedColumn(int offset)
        {
            if (SelectedColumn == null)
                return;

            var index = ColumnsList.IndexOf(SelectedColumn);
            // The target is clamped to the list bounds, e.g. offset -1 at index 0 stays at 0, and
            // no move happens.
            var newIndex = index + offset;
            if (newIndex < 0)
                newIndex = 0;
            if (newIndex > ColumnsList.Count - 1)
                newIndex = ColumnsList.Count - 1;
            if (index != newIndex)
            {
                ColumnsList.Move(index, newIndex);
            }
            // When the selection stays the same object, SelectedColumn raises nothing, so the
            // button states are re-raised explicitly after the move.
            SelectedColumn = ColumnsList[newIndex];
            OnPropertyChanged(nameof(UpButtonEnabled));
            OnPropertyChanged(nameof(DownButtonEnabled));
        }

        /// <summary>
        /// Raised for column list changes and for changes to any column's value, operation, import
        /// mode, header row or target name.
        /// </summary>
        public event EventHandler ItemsChanged;

        private void OnItemsChanged()
        {
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsAllTextQualifierDecisionCheckBoxChecked
        {
            get
            {
                // False for an empty list even though no column is unmarked.
                return ColumnsList.Count != 0 &&
                       ColumnsList.All(col => col.IsTextQualifierDecision);
            }
            set
            {
                // Pushes the value to every column. Each column's own change event then also
                // re-raises this property through
                // ColumnCellViewModel_IsTextQualifierDecisionChanged.
                foreach (var col in ColumnsList)
                {
                    col.IsTextQualifierDecision = value;
                }
                OnPropertyChanged(nameof(IsAllTextQualifierDecisionCheckBoxChecked));
            }
        }

        /// <summary>
        /// Keeps the select-all check box in step when a single column is toggled.
        /// </summary>
        private void ColumnCellViewModel_IsTextQualifierDecisionChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(IsAllTextQualifierDecisionCheckBoxChecked));
        }
    }
}
