/*
 * Adapts the shared JSON command view model to importing into a list view. It supplies the
 * column-mapping editor's captions and the list of list views, and turns the selected list view
 * and the valid property-to-column rows into an ImportJsonDataToListviewCommand. It also reads
 * those back from an existing command. Changing the selected list view pushes that list view's
 * columns and template cells into the mapping editor.
 */
using System.Collections.Generic;
using System.Linq;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using JsonDataSource.Properties;

namespace JsonDataSource.Control;

public class ImportJsonDataToListviewCommandEditorViewModel : JsonDataSourceCommandViewModel
{
    private string _listview;

    public ImportJsonDataToListviewCommandEditorViewModel(IEnumerable<IListViewInfoDesigner> listviewInfos, IBuilderCommandContext context = null)
    {
        ListviewViewModel.Title = Resources.ImportJsonDataToListviewCommand_Columns;
        ListviewViewModel.NameColumnTitle = Resources.ImportJsonDataToListviewCommand_Columns_Property;
        ListviewViewModel.ValueColumnTitle = Resources.ImportJsonDataToListviewCommand_Columns_Column;
        ListviewViewModel.ShouldCheckRecommendedValues = true;
        ListviewViewModel.Context = context;
        // ListViewNames feeds the target combobox, while ListviewInfos keeps the full objects so
        // the Listview setter can look them up by name.
        ListViewNames = listviewInfos.Select(l => l.ListViewName)?.ToList();
        ListviewInfos = listviewInfos.ToList();
    }

    protected override JsonDataSourceCommandBase CreateCommand()
    {
        return new ImportJsonDataToListviewCommand()
        {
            Listview = Listview,
            ListviewColumnInfos = ListviewViewModel.ValidPairs.Select(i => new ListviewColumnInfo()
            {
                PropertyName = i.Name, ListViewColumnCell = i.Value?.Value
            }).ToList()
        };
    }

    protected override void InitByCommand(JsonDataSourceCommandBase command)
    {
        var importJsonToListviewCommand = command as ImportJsonDataToListviewCommand;
        Listview = importJsonToListviewCommand.Listview;
        // Setting ValidPairs clears the grid first, so a null column list leaves it empty.
        ListviewViewModel.ValidPairs = importJsonToListviewCommand.ListviewColumnInfos?.Select(c => new NameValuePairViewModel(c.PropertyName, c.ListViewColumnCell, ListviewViewModel));
    }

    public string Listview
    {
        get => _listview;
        set
        {
            if (value != _listview)
            {
                _listview = value;
                // Passes null as the property name, which by the INotifyPropertyChanged convention
                // asks bindings to refresh every property of this object.
                OnPropertyChanged(null);
                // An unknown or empty name passes null, which clears the recommended column names
                // and turns the formula side button back on.
                ListviewViewModel.OnListviewChanged(ListviewInfos.FirstOrDefault(l => l.ListViewName == value));
            }
        }
    }

    public List<string> ListViewNames { get; set; }

    public List<IListViewInfoDesigner> ListviewInfos { get; set; }

    public override string Validate()
    {
        // The list view is checked before the base rules, so an empty selection is the only error
        // reported until one is picked.
        if (string.IsNullOrEmpty(Listview))
            return Resources.ImportJsonDataToListviewCommand_Error_Listview_Empty;

        var error = base.Validate();
        if (!string.IsNullOrEmpty(error))
        {
            return error;
        }

        return null;
    }
}
