/*
 * The designer editor for the tab open command. A TabViewModel serves as the DataContext, and the
 * Command property reads and writes the view model's Model. Buttons and hyperlinks forward their
 * clicks to view model operations on the passed values, or flip its advanced settings flags. The
 * list view's column widths are rescaled after each layout pass. Keyboard focus inside a row
 * selects that row.
 */
using GrapeCity.Forguncy.Commands;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TabManager.ViewModel;

namespace TabManager.Control
{
    /// <summary>
    /// TabOpenCommandEditor.xaml 的交互逻辑
    /// </summary>
    public partial class TabOpenCommandEditor : UserControl, ICommandEditor
    {
        /// <summary>
        /// Forces the editor to stretch horizontally with automatic width before the base template
        /// is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            this.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            this.Width = double.NaN;
            base.OnApplyTemplate();
        }

        public TabOpenCommandEditor(TabOpenCommand command)
        {
            this.InitializeComponent();
            // The DataContext must be set before Command is assigned, because the setter reaches
            // the model through ViewModel.
            this.DataContext = new TabViewModel();
            Command = command;

            //去掉水平滑动
            this.listview.SetValue(ScrollViewer.HorizontalScrollBarVisibilityProperty, ScrollBarVisibility.Disabled);
            // LayoutUpdated fires after every layout pass, so column widths are recomputed
            // whenever the list resizes.
            this.listview.LayoutUpdated += new EventHandler(HandleLayoutUpdated);
        }

        /// <summary>
        /// Scales all columns so their widths keep their ratios and together fill the list width,
        /// minus the width of a vertical scrollbar. For example, two columns of 100 each with
        /// newWidth 300 become 150 and 150. Nothing changes while newWidth is zero or negative.
        /// </summary>
        private void HandleLayoutUpdated(object sender, System.EventArgs e)
        {
            double newWidth = this.listview.ActualWidth - SystemParameters.VerticalScrollBarWidth;
            if (newWidth > 0)
            {
                double sum = 0;
                foreach (GridViewColumn gvc in gridView.Columns)
                {
                    sum += gvc.ActualWidth;
                }
                foreach (GridViewColumn gvc in gridView.Columns)
                {
                    gvc.Width = gvc.ActualWidth / sum * newWidth;
                }
            }
        }

        public TabViewModel ViewModel
        {
            get
            {
                return this.DataContext as TabViewModel;
            }
        }

        /// <summary>
        /// The setter uses an "as" cast, so a command of any other type sets the model to null.
        /// </summary>
        public Command Command
        {
            get
            {
                return this.ViewModel.Model;
            }
            set
            {
                this.ViewModel.Model = value as TabOpenCommand;
            }
        }

        /// <summary>
        /// Always succeeds; the editor has no input checks of its own.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        /// <summary>
        /// The add, delete, up and down buttons only call the matching passed value operations on
        /// the view model.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.AddPassedValue();
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.DeletePassedValue();
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.MoveUpPassedValue();
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.MoveDownPassedValue();
        }

        /// <summary>
        /// Each hyperlink flips its advanced settings flag, so repeated clicks show and hide the
        /// section.
        /// </summary>
        private void Toggle_Page_Advance_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.IsPageAdvanceSettingVisible = !this.ViewModel.IsPageAdvanceSettingVisible;
        }

        private void Toggle_Url_Advance_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModel.IsUrlAdvanceSettingVisible = !this.ViewModel.IsUrlAdvanceSettingVisible;
        }

        /// <summary>
        /// SelectionChanged bubbles up from selectors inside rows. Scrolling happens only when the
        /// ListView itself raised the event.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource is ListView)
            {
                (sender as ListView).ScrollIntoView((sender as ListView).SelectedItem);
            }
        }

        private void OnListviewGotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            // Focusing an input inside a row selects that row.
            var item = GetListViewItem(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                item.IsSelected = true;
            }
        }

        #region Private 方法

        /// <summary>
        /// Walks up from the focused element until it reaches a ListViewItem. Returns null when
        /// none is found.
        /// </summary>
        private ListViewItem GetListViewItem(DependencyObject control)
        {
            while (control != null)
            {
                if (control is ListViewItem)
                {
                    break;
                }
                control = GetParent(control);
            }
            return control as ListViewItem;
        }

        /// <summary>
        /// Tries the visual parent first. The logical parent is used when the element is not a
        /// Visual or has no visual parent.
        /// </summary>
        private DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject parent = null;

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

        #endregion
    }
}
