using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using GrapeCity.Forguncy.Commands;
using PostDataToWebApi.Properties;

namespace PostDataToWebApi.Controls
{
    /// <summary>
    /// Edits the data the command sends: either the JSON text, or the named items of the root
    /// object, each a formula value.
    /// </summary>
    public class EditDataView : UserControl
    {
        public EditDataView(DataItem dataItem, IBuilderCommandContext context, CommandScope scope)
        {
            ViewModel = new EditDataViewModel(dataItem);
            DataContext = ViewModel;

            var useJson = new CheckBox { Content = Properties.Resources.Radio_JSON };
            useJson.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(EditDataViewModel.UseJsonAsBody)));
            var json = new TextBox { AcceptsReturn = true, MinHeight = 80 };
            json.SetBinding(TextBox.TextProperty, new Binding(nameof(EditDataViewModel.JsonString)) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var items = new DataGrid { AutoGenerateColumns = false, CanUserAddRows = true };
            items.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.LocationIndicator_Name, Binding = new Binding(nameof(DataItem.Name)) });
            items.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.LocationIndicator_Value, Binding = new Binding(nameof(DataItem.Data)) });
            items.ItemsSource = ViewModel.Items;

            var panel = new StackPanel();
            panel.Children.Add(useJson);
            panel.Children.Add(json);
            panel.Children.Add(items);
            Content = panel;
        }

        public EditDataViewModel ViewModel { get; }

        /// <summary>Lets go of what the view holds when the editor closes.</summary>
        public void Destroy()
        {
            DataContext = null;
        }

        /// <summary>The bindings write through as they change, so nothing is left to flush.</summary>
        public Task FlushAsync()
        {
            return Task.CompletedTask;
        }
    }

    public class EditDataViewModel : ViewModelBase
    {
        private bool _useJsonAsBody;
        private string _jsonString;
        private readonly DataItem _dataItem;

        public EditDataViewModel(DataItem dataItem)
        {
            _dataItem = dataItem ?? new DataItem(null, DataItemType.Object);
            Items = new System.Collections.ObjectModel.ObservableCollection<DataItem>((_dataItem.Data as IContainsDataItems)?.Data ?? new System.Collections.Generic.List<DataItem>());
        }

        public System.Collections.ObjectModel.ObservableCollection<DataItem> Items { get; }

        /// <summary>The data as edited; a root object or array holds the items in their order.</summary>
        public DataItem Model
        {
            get
            {
                if (_dataItem.Data is IContainsDataItems container)
                {
                    container.Data.Clear();
                    container.Data.AddRange(Items.Select(i => new DataItem(i.Name, DataItemType.Simple) { Data = i.Data }).Where(i => i.Name != null));
                }
                return _dataItem;
            }
        }

        public bool UseJsonAsBody
        {
            get => _useJsonAsBody;
            set
            {
                if (_useJsonAsBody != value)
                {
                    _useJsonAsBody = value;
                    OnPropertyChanged();
                }
            }
        }

        public string JsonString
        {
            get => _jsonString;
            set
            {
                if (_jsonString != value)
                {
                    _jsonString = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
