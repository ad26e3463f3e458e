/*
 * Holds the editable rows of a two-column grid that maps a name, such as a JSON property, to a
 * value, such as a list view column name or cell reference. NameAndValuePairsEditorViewModel owns
 * the row collection and the selection, and raises ItemsChanged when a row is added, removed or
 * moved, or when a row's name or value changes. Each NameValuePairViewModel wraps its value in a
 * CellViewModel, whose EditorSettingMock controls how the value editor looks. OnListviewChanged
 * pushes the selected list view's column names and template-cell presence into every row, and
 * Validate checks the rows against them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using JsonDataSource.Properties;

namespace JsonDataSource.Control;

public class NameAndValuePairsEditorViewModel : ViewModelBase
{
    /// <summary>
    /// Set by OnListviewChanged. Validate uses it to find the template cells and the list view's
    /// name.
    /// </summary>
    private IListViewInfoDesigner _listViewInfoDesigner;
    private string _title;
    private string _nameColumnTitle;
    private string _valueColumnTitle;
    private ObservableCollection<string> _jsonProperties;
    private List<string> _recommendedValues;
    /// <summary>
    /// Starts true, so rows added before any list view is chosen show the formula side button.
    /// </summary>
    private bool _needFormulaValue = true;
    private ObservableCollection<NameValuePairViewModel> _pairs;
    private NameValuePairViewModel _selectedPair;

    public IBuilderCommandContext  Context { get; set; }

    public string Title
    {
        get { return _title; }
        set
        {
            if (value != _title)
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }
    }

    public string NameColumnTitle
    {
        get { return _nameColumnTitle; }
        set
        {
            if (value != _nameColumnTitle)
            {
                _nameColumnTitle = value;
                OnPropertyChanged(nameof(NameColumnTitle));
            }
        }
    }

    public string ValueColumnTitle
    {
        get { return _valueColumnTitle; }
        set
        {
            if (value != _valueColumnTitle)
            {
                _valueColumnTitle = value;
                OnPropertyChanged(nameof(ValueColumnTitle));
            }
        }
    }

    public ObservableCollection<string> JsonProperties
    {
        get { return _jsonProperties; }
        set
        {
            if (value != _jsonProperties)
            {
                _jsonProperties = value;
                OnPropertyChanged(nameof(JsonProperties));
            }
        }
    }

    public void OnListviewChanged(IListViewInfoDesigner listViewInfoDesigner)
    {
        _listViewInfoDesigner = listViewInfoDesigner;
        RecommendedValues = listViewInfoDesigner?.GetAllColumnNames();
        // The side button is shown when the list view has template cells or when no list view is
        // given. A list view without template cells hides it.
        NeedFormulaValue = listViewInfoDesigner?.EnumAllTemplateCells().Any() ?? true;
        // Rows already in the grid are updated here, and rows added later take the same settings
        // through AddNewPair.
        foreach (var pair in Pairs)
        {
            pair.Value.RecommendedValues = RecommendedValues;
            pair.Value.EditorSetting.ShowSideButton = NeedFormulaValue;
            pair.Value.EditorSetting.SupportParameters = false;
        }
    }

    /// <summary>
    /// When true, Validate requires each plain value to match a recommended column name.
    /// </summary>
    public bool ShouldCheckRecommendedValues { get; set; }

    public List<string> RecommendedValues
    {
        get { return _recommendedValues; }
        set
        {
            if (value != _recommendedValues)
            {
                _recommendedValues = value;
                OnPropertyChanged(nameof(RecommendedValues));
            }
        }
    }

    public bool NeedFormulaValue
    {
        get { return _needFormulaValue; }
        set
        {
            if (_needFormulaValue != value)
            {
                _needFormulaValue = value;
                OnPropertyChanged(nameof(NeedFormulaValue));
            }
        }
    }

    public IEnumerable<NameValuePairViewModel> ValidPairs
    {
        // Rows with an empty name and a null value are left out. Rows with only one of the two
        // filled in are kept and reach Validate.
        get => Pairs.Where(p => !p.IsEmpty());
        set
        {
            // Each incoming pair is rebuilt through AddNewPair. The new rows therefore take this
            // editor's current recommended values and side-button setting, and they are subscribed
            // to change notifications.
            Pairs.Clear();
            if (value != null)
            {
                foreach (var pair in value)
                {
                    AddNewPair(pair.Name, pair.Value?.Value);
                }
            }
        }
    }

    public ObservableCollection<NameValuePairViewModel> Pairs
    {
        get
        {
            // Created on first access. The CollectionChanged hook makes every add, remove, move or
            // clear raise ItemsChanged.
            if (_pairs == null)
            {
                _pairs = new ObservableCollection<NameValuePairViewModel>();
                _pairs.CollectionChanged += (sender, e) => OnItemsChanged();
            }

            return _pairs;
        }
    }

    public NameValuePairViewModel SelectedPair
    {
        get { return _selectedPair; }
        set
        {
            if (_selectedPair != value)
            {
                _selectedPair = value;
                OnPropertyChanged(nameof(SelectedPair));
            }
        }
    }

    public void AddNewPair(string name = null, object value = null, bool selectNewItem = false)
    {
        var item = new NameValuePairViewModel(name, value, this, RecommendedValues, NeedFormulaValue);
        item.PropertyChanged += Item_ItemChanged;
        // The item is hooked before it is inserted, so its later edits also raise ItemsChanged.
        AddAfterSelected(item);
        if (selectNewItem)
        {
            SelectedPair = item;
        }
    }

    private void AddAfterSelected(NameValuePairViewModel item)
    {
        // With no selection, or a selection that is no longer in the list, IndexOf gives -1 and
        // the row goes to the end. With the row at index 1 selected, the new row lands at index 2.
        var index = Pairs.IndexOf(SelectedPair);
        if (index >= 0)
            Pairs.Insert(index + 1, item);
        else
            Pairs.Add(item);
    }

    private void Item_ItemChanged(object sender, EventArgs e)
    {
        OnItemsChanged();
    }

    public void DeleteSelectedPair()
    {
        if (SelectedPair == null)
            return;

        // With three rows and the last one (index 2) deleted, two rows remain, and Math.Min(1, 2)
        // gives 1, so the new last row is selected. Deleting index 0 selects the row that moved
        // into index 0.
        var index = Pairs.IndexOf(SelectedPair);
        SelectedPair.PropertyChanged -= Item_ItemChanged;
        Pairs.Remove(SelectedPair);

        // Deleting the only row adds a blank, selected one, so the grid never becomes empty
        // through this method.
        if (Pairs.Count == 0)
        {
            AddNewPair(selectNewItem: true);
            return;
        }

        index = Math.Max(0, index);
        index = Math.Min(Pairs.Count - 1, index);
        SelectedPair = Pairs[index];
    }

    public void MoveUpSelectedPair()
    {
        MoveSelectedPair(true);
    }

    public void MoveDownSelectedPair()
    {
        MoveSelectedPair(false);
    }

    private void MoveSelectedPair(bool moveUp)
    {
        if (SelectedPair == null)
            return;

        var srcIndex = Pairs.IndexOf(SelectedPair);
        if (srcIndex < 0)
            return;

        // Moving the first row up or the last row down does nothing. The selected object is
        // unchanged by Move, so the selection follows the row.
        if (moveUp && srcIndex == 0 || !moveUp && srcIndex == Pairs.Count - 1)
            return;

        int dstIndex = srcIndex + (moveUp ? -1 : 1);
        Pairs.Move(srcIndex, dstIndex);
    }

    public event EventHandler ItemsChanged;

    private void OnItemsChanged()
    {
        ItemsChanged?.Invoke(this, EventArgs.Empty);
    }

    public string Validate()
    {
        // Checks run in order and the first failure is returned as a formatted message. Null means
        // every row passed.
        var pairs = ValidPairs;
        if(!pairs.Any())
            return string.Format(Resources.ListviewEditor_Error_NoValidRow, Title);
        var cells = _listViewInfoDesigner?.EnumAllTemplateCells();
        foreach (var pair in pairs)
        {
            var value = pair.Value?.Value;
            // An empty string and null both count as a missing value.
            if (value == null || Equals(value, ""))
            {
                return string.Format(Resources.ListviewEditor_Error_EmptyValueColumn, ValueColumnTitle);
            }
            // When the list view has template cells, a formula reference must point to one of them
            // by row and column. A matching reference skips the column-name check, and any other
            // reference fails.
            if (cells != null && cells.Any())
            {
                if (value is IFormulaReferObject cp)
                {
                    var current = cp.GetGenerateCellInfo();
                    if (current != null )
                    {
                        if(cells.FirstOrDefault(c => c.RowIndex == current.RowIndex && c.ColumnIndex == current.ColumnIndex) != null)
                            continue;
                    }

                    return string.Format(Resources.ImportJsonDataToListviewCommand_Error_WrongColumnCell, value,
                        _listViewInfoDesigner.ListViewName);
                }
            }
            // Matching ignores case, so with recommended values Name and Age, a value of age
            // passes and Email fails. A null recommended list fails every value that reaches this
            // check.
            if (ShouldCheckRecommendedValues && RecommendedValues?.Contains(value.ToString(),
                    StringComparer.InvariantCultureIgnoreCase) is not true)
            {
                return string.Format(Resources.ListviewEditor_Error_WrongColumnName, value);
            }
        }

        // Duplicates are found by the value's text using the default, case-sensitive comparison,
        // so Age twice is reported but Age and age are not.
        var repeated = pairs.GroupBy(item => item.Value.Value.ToString()).Where(g => g.Count() > 1)
            .Select(g => g.Key);
        if (repeated.Any())
        {
            return string.Format(Resources.ListviewEditor_Error_RepeatedItem, ValueColumnTitle, string.Join(", ", repeated));
        }

        return null;
    }

    public IEnumerable<string> GetNonexistentPropertyNames()
    {
        // Null means no property list is known, so no name can be reported as missing.
        if (JsonProperties == null || JsonProperties.Count == 0)
            return null;

        // Names are matched exactly: with properties id and name, rows named id and title yield
        // title. The query is evaluated again each time it is enumerated.
        return from p in ValidPairs
            select p.Name
            into n
            where !JsonProperties.Contains(n)
            select n;
    }
}

public class NameValuePairViewModel : ViewModelBase
{
    private ISearchableCombobox _searchableCombobox;
    private string _name;
    private CellViewModel _value;

    /// <summary>
    /// Owner must be set before SearchableCombobox is read, because that getter asks the owner's
    /// Context for the combobox.
    /// </summary>
    public NameValuePairViewModel(string name, object value, NameAndValuePairsEditorViewModel owner, List<string> recommendedValues = null, bool showSideButton = true)
    {
        Name = name;
        Value = new CellViewModel(value, recommendedValues, showSideButton);
        Value.PropertyChanged += OnValueChanged;
        Owner = owner;
    }

    private void OnValueChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only the cell's Value changes are re-raised, under the same name. The owner's
        // ItemsChanged therefore follows edits of the value but not changes to its recommended
        // list.
        if (e.PropertyName == nameof(Value))
            OnPropertyChanged(e.PropertyName);
    }

    public NameAndValuePairsEditorViewModel Owner { get; set; }

    public ISearchableCombobox SearchableCombobox
    {
        get
        {
            // Built once per row. Its items come from the owner's JsonProperties, and the typed
            // text is bound two-way to Name.
            if (_searchableCombobox == null)
            {
                _searchableCombobox = Owner.Context.GetSearchableCombobox();
                _searchableCombobox.SetItemsSourceBinding(new System.Windows.Data.Binding(nameof(NameAndValuePairsEditorViewModel.JsonProperties)) { Mode = System.Windows.Data.BindingMode.TwoWay, Source = Owner });
                _searchableCombobox.SetTextBinding(new System.Windows.Data.Binding(nameof(Name)) { Mode = System.Windows.Data.BindingMode.TwoWay, Source = this });
            }

            return _searchableCombobox;
        }
    }

    public string Name
    {
        get { return _name; }
        set
        {
            if (_name != value)
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
    }

    public CellViewModel Value
    {
        get { return _value; }
        set
        {
            if (_value != value)
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }

    public bool IsEmpty()
    {
        // A row counts as empty only when both its name and its value are blank.
        return string.IsNullOrEmpty(Name) && Value?.Value == null;
    }
}

public class CellViewModel : ViewModelBase
{
    private object _value;
    private List<string> _recommendedValues;

    public CellViewModel(object value, List<string> recommendedValues = null, bool showSideButton = true, bool supportParameters = false)
    {
        Value = value;
        RecommendedValues = recommendedValues;
        // The sheet name is never shown. The side button and parameter support follow the
        // arguments and can later be changed by OnListviewChanged.
        EditorSetting = new EditorSettingMock()
        {
            ShowSheetName = false,
            ShowSideButton = showSideButton,
            SupportParameters = supportParameters
        };
    }

    public object Value
    {
        get { return _value; }
        set
        {
            if(_value != value)
            {
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }
    }

    public List<string> RecommendedValues
    {
        get { return _recommendedValues; }
        set
        {
            if (_recommendedValues != value)
            {
                _recommendedValues = value;
                OnPropertyChanged(nameof(RecommendedValues));
            }
        }
    }

    public EditorSettingMock EditorSetting { get; private set; }
}

/// <summary>
/// Settings object with change notification for the value editor of each row.
/// </summary>
public class EditorSettingMock : ViewModelBase
{
    private bool _showSheetName;
    private bool _showSideButton;
    private bool _supportParameters;

    public bool ShowSheetName
    {
        get { return _showSheetName; }
        set
        {
            if (_showSheetName != value)
            {
                _showSheetName = value;
                OnPropertyChanged(nameof(ShowSheetName));
            }
        }
    }

    public bool ShowSideButton
    {
        get { return _showSideButton; }
        set
        {
            if (_showSideButton != value)
            {
                _showSideButton = value;
                OnPropertyChanged(nameof(ShowSideButton));
            }
        }
    }

    public bool SupportParameters
    {
        get { return _supportParameters; }
        set
        {
            if (_supportParameters != value)
            {
                _supportParameters = value;
                OnPropertyChanged(nameof(SupportParameters));
            }
        }
    }
}
