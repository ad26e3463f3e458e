/*
 * Editor for the request-header rows held in its own HttpRequestHeaderViewModel. Buttons add a
 * blank row after the selection and remove the selected row while keeping a neighbour selected.
 * They also move the selected row one step, wrapping at the ends. Mouse-wheel scrolling over the
 * list is handed to its parent.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace PostDataToWebApi.Controls
{
    /// <summary>
    /// HttpRequestHeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class HttpRequestHeaderView : UserControl
    {
        public HttpRequestHeaderView()
        {
            this.InitializeComponent();
            // The rows start empty; PostDataEditorViewModel fills them through
            // ViewModel.SaveAndLoad after creating this view.
            this.DataContext = new HttpRequestHeaderViewModel();

            // Registered with handledEventsToo, so it fires even when a child handled the focus
            // event. Text is selected only when Tab is held, so clicking into a box still just
            // places the caret.
            this.AddHandler(Keyboard.GotKeyboardFocusEvent,
                new KeyboardFocusChangedEventHandler((s, ev) =>
                {
                    var textBox = ev.OriginalSource as TextBox;
                    if (textBox != null && ev.KeyboardDevice.IsKeyDown(Key.Tab))
                    {
                        textBox.SelectAll();
                    }
                }), true);
        }

        public HttpRequestHeaderViewModel ViewModel { get { return this.DataContext as HttpRequestHeaderViewModel; } }

        #region 成员列表保存与载入

        private void AddObjectItem_Click(object sender, RoutedEventArgs e)
        {
            RequestHeaderDataItems item = new RequestHeaderDataItems();
            AddAfterSelected(item);

            // Selecting the new row makes the next add go right after it.
            ViewModel.SelectedItem = item;
        }

        private void AddAfterSelected(RequestHeaderDataItems item)
        {
            int selectedIndex = ViewModel.Items.IndexOf(ViewModel.SelectedItem);
            // IndexOf gives -1 when nothing is selected, so the row is appended.
            if (selectedIndex >= 0)
            {
                ViewModel.Items.Insert(selectedIndex + 1, item);
            }
            else
            {
                ViewModel.Items.Add(item);
            }
        }

        private void RemoveObjectItem_Click(object sender, RoutedEventArgs e)
        {
            var index = ViewModel.Items.IndexOf(ViewModel.SelectedItem);
            if (index < 0) return;

            ViewModel.Items.Remove(ViewModel.SelectedItem);
            // Clamp to the new last row: removing index 2 of 3 rows selects index 1, while
            // removing the only row leaves -1 and selects nothing here.
            if (index > ViewModel.Items.Count - 1) index = ViewModel.Items.Count - 1;
            if (index < 0) return;

            ViewModel.SelectedItem = ViewModel.Items[index]; //ietm移除后，listview就自动选中了第一个
        }

        private void UpObjectItem_Click(object sender, RoutedEventArgs e)
        {
            var index = ViewModel.Items.IndexOf(ViewModel.SelectedItem);
            if (index < 0 || index >= ViewModel.Items.Count) return;

            // With 4 rows, moving index 0 up sends it to index 3.
            ViewModel.Items.Move(index, index == 0 ? ViewModel.Items.Count - 1 : index - 1);
        }

        private void DownObjectItem_Click(object sender, RoutedEventArgs e)
        {
            var index = ViewModel.Items.IndexOf(ViewModel.SelectedItem);
            if (index < 0 || index >= ViewModel.Items.Count) return;

            // Moving the last row down sends it to index 0.
            ViewModel.Items.Move(index, index == ViewModel.Items.Count - 1 ? 0 : index + 1);
        }
        
        private void ListView_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!e.Handled)
            {
                // Handling the wheel here and raising a copy on the parent lets an outer scroll
                // area scroll instead of the list.
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                eventArg.RoutedEvent = MouseWheelEvent;
                eventArg.Source = sender;
                var parent = ((Control)sender).Parent as UIElement;
                parent.RaiseEvent(eventArg);
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores SelectionChanged bubbling up from selectors inside the rows.
            if (e.OriginalSource is ListView)
            {
                (sender as ListView).ScrollIntoView((sender as ListView).SelectedItem);
            }
        }

        /// <summary>
        /// Climbs from an element to the nearest enclosing ListViewItem, or returns null if there
        /// is none.
        /// </summary>
        ListViewItem GetListViewItem(DependencyObject control)
        {
            while (control != null)
            {
                if (control is ListViewItem)
                {
                    break;
                }
                else
                {
                    control = GetParent(control);
                }
            }
            return control as ListViewItem;
        }
        DependencyObject GetParent(DependencyObject element)
        {
            DependencyObject obj = null;
            // Uses the visual parent when there is one, otherwise the logical parent.
            if (element is System.Windows.Media.Visual)
            {
                obj = System.Windows.Media.VisualTreeHelper.GetParent(element);
            }
            if (obj == null)
            {
                obj = System.Windows.LogicalTreeHelper.GetParent(element);
            }
            return obj;
        }
        #endregion
    }
}
