/*
 * Edits a SetJsonDataToCellCommand in the builder; the Command property converts between the view
 * model and the command object. The view model holds the source cell, the JSON path, the sample
 * JSON and the property-to-cell list. Validate runs the view model's checks, then checks each
 * target cell's location through the context, then asks the user to confirm any property names
 * missing from the sample JSON. The sample JSON hyperlink opens ParseJsonDataWindow and feeds the
 * parsed paths back into the view model, which fills the path combobox built in OnApplyTemplate.
 */
using GrapeCity.Forguncy.Commands;
using JsonDataSource.Properties;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;

namespace JsonDataSource.Control
{
    /// <summary>
    /// SetJsonDataToCellCommandEditor.xaml 的交互逻辑
    /// </summary>
    public partial class SetJsonDataToCellCommandEditor : UserControl, ICommandEditor, ICommandEditorHasScrollBar
    {
        private readonly SetJsonDataToCellCommandEditorViewModel _viewModel;
        private IBuilderCommandContext _context;

        public SetJsonDataToCellCommandEditor(IBuilderCommandContext context)
        {
            this.InitializeComponent();
            _context = context;
            _viewModel = new SetJsonDataToCellCommandEditorViewModel(context);
            this.grid.DataContext = _viewModel;
        }

        public Command Command
        {
            get => _viewModel.Command;
            // A command of any other type is passed on as null.
            set => _viewModel.Command = value as SetJsonDataToCellCommand;
        }

        public bool Validate()
        {
            var title = Properties.Resources.SetJsonDataToCellCommand_DisplayName;
            // 验证属性输入
            var errorInfo = _viewModel.Validate();
            if (!string.IsNullOrEmpty(errorInfo))
            {
                MessageBox.Show(errorInfo, title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            //检查单元格和页面
            foreach (var item in _viewModel.ListviewViewModel.ValidPairs)
            {
                // Returns false at the first target cell the context rejects.
                if (!_context.CheckCellLocation(item.Value.Value, false, true))
                    return false;
            }

            // Empty when ShouldConfirm is off or when every name is found in the sample JSON.
            var toBeConfirmedMessage = _viewModel.CheckToBeConfirmedMessage();
            if (!string.IsNullOrEmpty(toBeConfirmedMessage))
            {
                if (MessageBox.Show(toBeConfirmedMessage, title,
                        MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.No)
                {
                    // Choosing No fails validation and leaves ShouldConfirm set, so the next
                    // Validate asks again.
                    return false;
                }
                // 用户已确认，此后不再检查，避免用户先确认属性不存在，又改为其他错误名称
                _viewModel.ShouldConfirm = false;
            }
            return true;
        }

        public override void OnApplyTemplate()
        {
            // The searchable combobox comes from the context. Its items bind to the view model's
            // parent paths and its text binds to JsonPath, both two-way, and it is placed inside
            // pathCombobox.
            var viewModel = _context.GetSearchableCombobox();
            viewModel.SetItemsSourceBinding(new Binding(nameof(SetJsonDataToCellCommandEditorViewModel.JsonPathCollection))
            {
                Source = _viewModel,
                Mode = BindingMode.TwoWay
            });
            viewModel.SetTextBinding(new Binding(nameof(SetJsonDataToCellCommandEditorViewModel.JsonPath))
            {
                Source = _viewModel,
                Mode = BindingMode.TwoWay
            });

            if (viewModel is FrameworkElement element)
                element.SetValue(AutomationProperties.AutomationIdProperty, "PathCombobox");

            pathCombobox.Content = viewModel;

            base.OnApplyTemplate();
        }

        private void SampleJsonHyperlink_Click(object sender, RoutedEventArgs e)
        {
            var parseJsonDataWindow = new ParseJsonDataWindow(_context)
            {
                Title = Properties.Resources.SetSampleJson_Title,
                ShowInTaskbar = false
            };
            // Setting JsonString after construction is what puts the stored sample into the
            // dialog's editor.
            parseJsonDataWindow.ViewModel.JsonString = _viewModel.SampleJson;
            parseJsonDataWindow.ViewModel.MessageBoxTitle =
                Properties.Resources.SetJsonDataToCellCommand_DisplayName;
            var result = parseJsonDataWindow.ShowDialog();
            if (result == true)
            {
                _viewModel.SampleJson = parseJsonDataWindow.ViewModel.JsonString;
                // JsonPath is saved before the property list is replaced and written back
                // afterwards. Replacing the list also replaces the combobox's items source, and
                // this keeps the user's path even if the two-way text binding changed it
                // meanwhile.
                var path = _viewModel.JsonPath;
                // Empty sample text gives null here, which clears both the path choices and the
                // property choices.
                _viewModel.JsonFullProperties = parseJsonDataWindow.ViewModel.PropertyNames == null
                    ? null
                    : new ObservableCollection<string>(parseJsonDataWindow.ViewModel.PropertyNames);
                _viewModel.JsonPath = path;
            }
        }
    }
}
