/*
 * Builds the designer editor for the command that imports JSON data into a list view. The
 * constructor loads the page's list views into an ImportJsonDataToListviewCommandEditorViewModel,
 * and OnApplyTemplate then fills two content holders with searchable comboboxes bound to that view
 * model. The Command property moves the command in and out through the view model. Validate runs
 * the view model's checks, then checks each formula cell reference, then asks the user to confirm
 * any pending message. The sample-JSON link opens a parse window whose result updates the sample
 * text and the list of known properties.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using JsonDataSource.Properties;
using MessageBox = System.Windows.MessageBox;

namespace JsonDataSource.Control;

public partial class ImportJsonDataToListviewCommandEditor : ICommandEditor, ICommandEditorHasScrollBar
{
    private readonly ImportJsonDataToListviewCommandEditorViewModel _viewModel;
    private readonly IBuilderCommandContext _context;

    /// <summary>
    /// The comboboxes are built here from the context. The JSON path box accepts typed text, while
    /// the list view box only lets the user pick an existing name.
    /// </summary>
    public override void OnApplyTemplate()
    {
        SetSearchableCombobox(pathCombobox, nameof(ImportJsonDataToListviewCommandEditorViewModel.JsonPathCollection), nameof(ImportJsonDataToListviewCommandEditorViewModel.JsonPath), "PathCombobox", false);
        SetSearchableCombobox(targetListView, nameof(ImportJsonDataToListviewCommandEditorViewModel.ListViewNames), nameof(ImportJsonDataToListviewCommandEditorViewModel.Listview), "TargetListView", true);
        base.OnApplyTemplate();
    }

    /// <summary>
    /// Uses the drop-down variant when isReadonly is true and binds its item list and current value
    /// two-way to the view model. The drop-down variant binds its selected value, while the
    /// free-text variant binds its text, so a typed path that is not in the list is kept.
    /// </summary>
    private void SetSearchableCombobox(ContentControl container, string itemsSourceBindingPath, string textBindingPath, string atId, bool isReadonly)
    {
        ISearchableCombobox comboBox;
        if (isReadonly)
            comboBox = _context.GetDropDownSearchableCombobox();
        else
        {
            comboBox = _context.GetSearchableCombobox();
        }
        comboBox.SetItemsSourceBinding(new System.Windows.Data.Binding(itemsSourceBindingPath) { Mode = System.Windows.Data.BindingMode.TwoWay, Source = _viewModel });
        if (comboBox is IDropDownSearchableCombobox dropDownSearchableCombobox)
        {
            dropDownSearchableCombobox.SetSelectedValueBinding(new System.Windows.Data.Binding(textBindingPath) { Mode = System.Windows.Data.BindingMode.TwoWay, Source = _viewModel });
        }
        else
        {
            comboBox.SetTextBinding(new System.Windows.Data.Binding(textBindingPath) { Mode = System.Windows.Data.BindingMode.TwoWay, Source = _viewModel });
        }

        // The automation id is set only when the combobox is a FrameworkElement.
        if (comboBox is FrameworkElement element)
        {
            element.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, atId);
        }
        container.Content = comboBox;
    }

    public ImportJsonDataToListviewCommandEditor(IBuilderCommandContext context)
    {
        InitializeComponent();
        _context = context;

        // Only list views on the page being edited are offered.
        var listViews = context.EnumAllListViewInfos(context.PageName);
        _viewModel = new ImportJsonDataToListviewCommandEditorViewModel(listViews, context);
        grid.DataContext = _viewModel;
    }

    public Command Command
    {
        get => _viewModel.Command;
        // A command of any other type reaches the view model as null.
        set => _viewModel.Command = value as ImportJsonDataToListviewCommand;
    }

    public bool Validate()
    {
        var title = Properties.Resources.ImportJsonDataToListviewCommand_DisplayName;
        var error = _viewModel.Validate();
        if (!string.IsNullOrEmpty(error))
        {
            MessageBox.Show(error, title, MessageBoxButton.OK, MessageBoxImage.Error);
            return false;
        }

        // Only rows whose value is a formula cell reference are checked against the sheet, and the
        // first failing location stops validation.
        foreach (NameValuePairViewModel nameValuePair in _viewModel.ListviewViewModel.ValidPairs)
        {
            if (nameValuePair.Value.Value is IFormulaReferObject formulaReferObj)
            {
                bool flag = _context.CheckCellLocation(nameValuePair.Value.Value, false, false);
                if (!flag)
                    return false;
            }
        }
        // The confirmation prompt runs last, so the user is asked only after every hard error is
        // cleared. Answering Yes clears ShouldConfirm on the view model.
        var confirmMessage = _viewModel.CheckToBeConfirmedMessage();
        if (!string.IsNullOrEmpty(confirmMessage))
        {
            var result = MessageBox.Show(confirmMessage, title, MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (result == MessageBoxResult.No)
                return false;
            _viewModel.ShouldConfirm = false;
        }

        return true;
    }

    private void SampleJsonHyperlink_Click(object sender, RoutedEventArgs e)
    {
        ParseJsonDataWindow window = new ParseJsonDataWindow(_context)
        {
            Title = Properties.Resources.SetSampleJson_Title,
            ShowInTaskbar = false
        };
        window.ViewModel.JsonString = _viewModel.SampleJson;
        window.ViewModel.MessageBoxTitle = Properties.Resources.ImportJsonDataToListviewCommand_DisplayName;
        if (window.ShowDialog() == true)
        {
            _viewModel.SampleJson = window.ViewModel.JsonString;
            // JsonPath is saved before the property list is replaced and written back afterwards,
            // so the chosen path survives even if the new list changes it.
            var path = _viewModel.JsonPath;
            // When the parse window reports no properties, the list becomes null rather than an
            // empty collection.
            _viewModel.JsonFullProperties = window.ViewModel.PropertyNames != null
                ? new ObservableCollection<string>(window.ViewModel.PropertyNames)
                : null;
            _viewModel.JsonPath = path;
        }
    }
}
