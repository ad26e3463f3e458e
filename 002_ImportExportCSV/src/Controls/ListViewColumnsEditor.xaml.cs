/*
 * Provides the WPF command editor for the CSV import/export command. It wraps a
 * ListViewColumnsEditorViewModel that is bound to the grid, and it passes column-button clicks on
 * to that view model. OnApplyTemplate inserts a searchable combobox from the builder context,
 * bound two-way to the list view names and to the selected name. The advanced-settings link hides
 * the editor's window and opens a modal dialog. On OK it copies the dialog's values back, then
 * shows the parent window again. Validate checks the CSV column indexes first, then the command
 * info through the helper checks and the cell-location checks.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ImportExportCSV.Controls
{
    /// <summary>
    /// ListViewColumnsEditor.xaml 的交互逻辑
    /// </summary>
    public partial class ListViewColumnsEditor : UserControl, ICommandEditor, ICommandEditorHasScrollBar, ICommandScopeCommandEditor
    {
        /// <summary>
        /// Created in the constructor with its Context set there; OnApplyTemplate depends on that
        /// Context.
        /// </summary>
        private ListViewColumnsEditorViewModel _viewModel;
        public ListViewColumnsEditor(IBuilderCommandContext context)
        {
            this.InitializeComponent();
            _viewModel = new ListViewColumnsEditorViewModel();
            _viewModel.Context = context;
            this.grid.DataContext = _viewModel;
        }

        public override void OnApplyTemplate()
        {
            // The combobox comes from the builder context rather than from the XAML, so its
            // bindings are attached in code with the view model as an explicit Source.
            var combobox = _viewModel.Context.GetDropDownSearchableCombobox();
            combobox.SetItemsSourceBinding(new System.Windows.Data.Binding(nameof(ListViewColumnsEditorViewModel.ListViewNamesList))
            {
                Source = _viewModel,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });

            combobox.SetSelectedValueBinding(new System.Windows.Data.Binding(nameof(ListViewColumnsEditorViewModel.ListViewName))
            {
                Source = _viewModel,
                Mode = System.Windows.Data.BindingMode.TwoWay
            });

            if (combobox is FrameworkElement combo1)
            {
                combo1.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "TargetListView");
            }

            // Hosting the combobox in targetListView is what makes it visible in the editor.
            this.targetListView.Content = combobox;

            base.OnApplyTemplate();
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that bubbles up from nested selectors. Scrolling
            // only when the ListView itself raised it ignores selection changes coming from
            // controls inside its rows.
            if(e.OriginalSource is ListView)
            {
                (sender as ListView).ScrollIntoView((sender as ListView).SelectedItem);
            }
        }

        public ListViewColumnsEditorViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
        }

        private void AddColumnButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.AddNewColumn();
        }

        private void DeleteColumnButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.DeleteSelectedColumn();
        }

        private void UpButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A step of -1 moves the selected column up one place, and +1 moves it down.
            ViewModel.MoveSelectedColumn(-1);
        }

        private void DownButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModel.MoveSelectedColumn(1);
        }

        /// <summary>
        /// 点击高级设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        public void AdvanceHyperlink_Click(object sender, RoutedEventArgs ev)
        {
            // The order matters. The Closed handler is attached before ShowDialog blocks. Owner
            // must be set for CenterOwner to take effect. The parent is hidden before the dialog
            // opens, and the handler shows the parent again.
            var parentWindow = Window.GetWindow(this);

            Window advanceWindow = new Window()
            {
                Title = _viewModel.IsImportCSVOperation ? Properties.Resources.ImportCSV_MoreOptionsSettingTitle : Properties.Resources.ExportCSV_MoreOptionsSettingTitle,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Name = "AdvancedSettingsDialog"
            };

            AdvancedSettingEditor control = new AdvancedSettingEditor(_viewModel);
            advanceWindow.Content = control;
            advanceWindow.Closed += (s, e) =>
            {
                // Values are only copied back when the dialog closed with DialogResult true;
                // cancelling leaves the editor's view model as it was.
                if (advanceWindow.DialogResult == true)
                {
                    _viewModel.ColumnDelimiter = control.ViewModel.ColumnDelimiter_Formula.Value;
                    _viewModel.LineDelimiter = control.ViewModel.LineDelimiter_Formula.Value;
                    _viewModel.EncodingType = control.ViewModel.EncodingType_Formula.Value;
                    _viewModel.TextQualifier = control.ViewModel.TextQualifier_Formula.Value;
                    _viewModel.UseQualifierForCustomFields = control.ViewModel.UseQualifierForCustomFields;
                    _viewModel.FileExtension = control.ViewModel.FileExtension_Formula.Value;


                    //指定导出文件名
                    if (!control.ViewModel.UseListViewNameAsFileName)
                    {
                        _viewModel.ExportFileName = control.ViewModel.ExportFileName;
                    }
                    //使用数据表名作为导出文件名
                    else
                    {
                        // A null Value in both objects marks that the list view name is used as
                        // the file name.
                        _viewModel.ExportFileName.Value = null;
                        control.ViewModel.ExportFileName.Value = null;
                    }

                    // Refreshes the font weight bound to the advanced-settings link, since the
                    // settings it depends on may have changed.
                    ViewModel.RaisePropertyChanged(nameof(ViewModel.AdvanceSettingsFontWeight));
                }
                // The hidden editor window is reopened modally whether or not OK was chosen.
                parentWindow.ShowDialog();
            };
            advanceWindow.Owner = parentWindow;
            advanceWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            parentWindow.Hide();

            advanceWindow.ShowDialog();
        }

        private ListViewItem GetListViewItem(DependencyObject control)
        {
            // Climbs the tree from the given element until it reaches a ListViewItem. It returns
            // null if the top is reached without finding one.
            while (control != null && !(control is ListViewItem))
            {
                control = GetParent(control);
            }

            return control as ListViewItem;
        }

        private DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = null;
            // The visual parent is tried first. The logical parent is the fallback for non-Visual
            // elements and for elements that have no visual parent.
            if (element is Visual)
            {
                parent = VisualTreeHelper.GetParent(element);
            }

            if (parent == null)
            {
                parent = LogicalTreeHelper.GetParent(element);
            }

            return parent;
        }

        public Command Command
        {
            get
            {
                // Each read builds a new command around the view model's current Model.
                return new ImportExportCSV() { ImportExportInfo = ViewModel.Model };
            }
            set
            {
                // Any value that is not an ImportExportCSV sets Model to null.
                ViewModel.Model = (value as ImportExportCSV)?.ImportExportInfo;
            }
        }

        public CommandScope CommandScope
        {
            get
            {
                return ViewModel.CommandScope;
            }
            set
            {
                ViewModel.CommandScope = value;
            }
        }

        public bool Validate()
        {
            //当用于插头数据表时，必须配置CSV列的Index，且值不能重复
            if (ViewModel.CSVColumnIndexVisibility == Visibility.Visible)
            {
                // An empty index text is reported first. Only after that is each column's text
                // checked as an integer, so "a" fails the second check and its text appears in the
                // message.
                var item = ViewModel.ColumnsList.FirstOrDefault(c => string.IsNullOrEmpty(c.CsvColumnIndexText));
                if (item != null)
                {
                    MessageBox.Show(Properties.Resources.ImportExportCSVCommandChecker_ListViewColumnIndexCantBeEmpty,
                        Properties.Resources.MessageTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return false;
                }

                item = ViewModel.ColumnsList.FirstOrDefault(c => !int.TryParse(c.CsvColumnIndexText, out _));
                if (item != null)
                {
                    MessageBox.Show(string.Format(Properties.Resources.ImportExportCSVCommandChecker_CSVColumnIndexInvalid, item.CsvColumnIndexText),
                        Properties.Resources.MessageTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return false;
                }
            }

            // Going through the Command getter validates the same info object that would be saved.
            // A null Model fails silently here.
            var info = (this.Command as ImportExportCSV)?.ImportExportInfo;
            if (info == null)
            {
                return false;
            }

            if (!ImportExportInfoValueValidateHelper.Validate(info, out string val))
            {
                MessageBox.Show(val, Properties.Resources.MessageTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Only the first column error is shown.
            var errorMsg = ImportExportInfoValueValidateHelper.ValidateColumns(_viewModel.Context, info).FirstOrDefault();
            if (errorMsg != null)
            {
                MessageBox.Show(errorMsg, Properties.Resources.MessageTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            foreach (var listViewColumnInfo in info.Columns)
            {
                // Only columns whose cell is a formula reference object are checked for location.
                // This code shows no message when that check fails.
                if (listViewColumnInfo.ListViewColumnCell is IFormulaReferObject && !_viewModel.Context.CheckCellLocation(listViewColumnInfo.ListViewColumnCell, false, false))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
