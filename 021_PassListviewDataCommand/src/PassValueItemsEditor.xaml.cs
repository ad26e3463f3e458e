/*
 * A WPF editor panel for a Forguncy command that lets the designer build an ordered list of value
 * items. The constructor creates a view model from the builder context and binds the grid to it.
 * Button handlers pass add, delete and reorder requests on to that view model, and the Command
 * property reads and writes the command through it. Validate asks the view model for an error
 * message and shows it in a message box, so the edit is refused until the message is empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using GrapeCity.Forguncy.Commands;
using PassListviewDataCommand.Properties;

namespace PassListviewDataCommand
{
    /// <summary>
    /// PassValueItemsEditor.xaml 的交互逻辑
    /// </summary>
    public partial class PassValueItemsEditor : UserControl, ICommandEditor, ICommandEditorHasScrollBar
    {
        /// <summary>
        /// Created once in the constructor and shared by every handler, so each one works on the
        /// same items and selection.
        /// </summary>
        private PassValueItemsEditorViewModel _viewModel;
        public PassValueItemsEditor(IBuilderCommandContext context)
        {
            InitializeComponent();
            this._viewModel = new PassValueItemsEditorViewModel(context);
            // Set after InitializeComponent so the grid's bindings resolve against the view model.
            this.grid.DataContext = this._viewModel;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.AddNewItem(null, null, false, true);
        }

        private void AddDropdownButton_Click(object sender, RoutedEventArgs e)
        {
            OpenContextMenu(this.AddButtonMenu, this.AddButton);
            // Marking the routed event handled stops it travelling further up the element tree.
            e.Handled = true;
        }

        private void DeleteDropdownButton_Click(object sender, RoutedEventArgs e)
        {
            OpenContextMenu(this.DeleteButtonMenu, this.DeleteButton);
            e.Handled = true;
        }
        
        private void OpenContextMenu(ContextMenu menu, Button target)
        {
            // With StaysOpen true the menu does not close by itself, so the Add All and Delete All
            // handlers set IsOpen to false before acting.
            menu.StaysOpen = true;
            menu.PlacementTarget = target;
            menu.Placement = PlacementMode.Bottom;
            menu.IsOpen = true;
        }

        private void AddAllButton_Click(object sender, RoutedEventArgs e)
        {
            this.AddButtonMenu.IsOpen = false;
            _viewModel.AddAllItems();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            _viewModel.DeleteSelectedItem();
        }

        private void DeleteAllButton_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteButtonMenu.IsOpen = false;
            _viewModel.DeleteAllItems();
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            int index = _viewModel.Items.IndexOf(_viewModel.SelectedItem);
            // IndexOf returns -1 when nothing is selected, so the move is skipped.
            if (index < 0 || index >= _viewModel.Items.Count) { return; }
            // Moving up wraps around: with 4 items, index 2 goes to 1 and index 0 goes to 3.
            int targetIndex = index == 0 ? _viewModel.Items.Count - 1 : index - 1;
            _viewModel.MoveItem(index, targetIndex);
            this.listViewItems.ScrollIntoView(this.listViewItems.SelectedItem);
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            int index = _viewModel.Items.IndexOf(_viewModel.SelectedItem);
            if (index < 0 || index >= _viewModel.Items.Count) { return; }
            // Moving down wraps the same way: with 4 items, index 3 goes to 0.
            int targetIndex = index == _viewModel.Items.Count - 1 ? 0 : index + 1;
            _viewModel.MoveItem(index, targetIndex);
            this.listViewItems.ScrollIntoView(this.listViewItems.SelectedItem);
        }

        public Command Command
        {
            get
            {
                return this._viewModel.Command;
            }
            set
            {
                // A command of any other type becomes null through the as cast.
                this._viewModel.Command = value as PassListviewDataCommand;
            }
        }

        public bool Validate()
        {
            string message = this._viewModel.Validate();
            // A null or empty message means the items are valid.
            if (!String.IsNullOrEmpty(message))
            {
                MessageBox.Show(message, Properties.Resources.PassListView_Command_DisplayName, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes from nested selectors also bubble up here, so only the ListView's
            // own changes scroll it.
            if (e.OriginalSource is ListView)
            {
                (sender as ListView).ScrollIntoView((sender as ListView).SelectedItem);
            }
        }

        private ListViewItem GetListViewItem(DependencyObject control)
        {
            // Walks up from the given element until it reaches a ListViewItem, and returns null if
            // it reaches the root first.
            while (control != null && !(control is ListViewItem))
            {
                control = GetParent(control);
            }

            return control as ListViewItem;
        }

        private DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = null;
            // The visual parent is tried first, and the logical parent is used when the element is
            // not a Visual or has no visual parent.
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
    }
}
