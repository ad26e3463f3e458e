/*
 * Code-behind for the grid of name and value rows. The add, delete and move buttons call the
 * matching methods of the NameAndValuePairsEditorViewModel taken from DataContext, and a selection
 * change scrolls the chosen row into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JsonDataSource.Control;

public partial class NameAndValuePairsEditor
{
    public NameAndValuePairsEditor()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Null when DataContext holds any other type.
    /// </summary>
    public NameAndValuePairsEditorViewModel ViewModel => DataContext as NameAndValuePairsEditorViewModel;

    private void AddButton_Click(object sender, RoutedEventArgs e)
    {
        ViewModel.AddNewPair(selectNewItem:true);
    }

    private void DeleteButton_Click(object sender, RoutedEventArgs e)
    {
        ViewModel.DeleteSelectedPair();
    }

    private void MoveUpButton_Click(object sender, RoutedEventArgs e)
    {
        ViewModel.MoveUpSelectedPair();
    }

    private void MoveDownButton_Click(object sender, RoutedEventArgs e)
    {
        ViewModel.MoveDownSelectedPair();
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged bubbles up from selectors inside rows, such as comboboxes, so only
        // events raised by the list view itself cause a scroll.
        if (e.OriginalSource is ListView)
        {
            // 确保选中的行可见
            (sender as ListView)?.ScrollIntoView((sender as ListView).SelectedItem);
        }
    }

    /// <summary>
    /// Walks up from control until it reaches a ListViewItem, and returns null when the top of the
    /// tree comes first.
    /// </summary>
    private ListViewItem GetListViewItem(DependencyObject control)
    {
        while (control is not null and not ListViewItem)
        {
            control = GetParent(control);
        }
        return control as ListViewItem;
    }

    DependencyObject GetParent(DependencyObject element)
    {
        // Elements that are not Visual, such as text content, have no visual parent, so their
        // logical parent is used. The logical parent is also the fallback when the visual parent
        // is null.
        var ret = (element as Visual) is null ? null : VisualTreeHelper.GetParent(element);
        return ret ?? LogicalTreeHelper.GetParent(element);
    }
}
