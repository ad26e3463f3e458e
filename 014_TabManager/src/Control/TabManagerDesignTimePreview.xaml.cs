/*
 * Builds the designer preview of the tab cell: one active tab and one normal tab, each wrapped in
 * a style preview control made from the cell's "TabItem" template styles. Visibility flags come
 * from the cell type's settings, and the active background brush comes from the merged selected
 * style. The control is its own DataContext, and every value is set before InitializeComponent.
 */
using GrapeCity.Forguncy.CellTypes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Newtonsoft.Json;
using TabManager.Properties;

namespace TabManager.Control
{
    /// <summary>
    /// TabManagerDesignTimePreview.xaml 的交互逻辑
    /// </summary>
    public partial class TabManagerDesignTimePreview : UserControl
    {
        public TabManagerDesignTimePreview(ICellInfo cellInfo, IDrawingHelper drawingHelper, TabCellType cellType)
        {
            // Without template info for "TabItem", both styles stay null and null is passed to
            // CreateStylePreviewControl and GetBrush.
            PartStyleUnit activeStyle = null;
            PartStyleUnit tabItemStyleUnit = null;
            if (cellInfo.StyleTemplateInfo != null && cellInfo.StyleTemplateInfo.ContainsKey("TabItem"))
            {
                tabItemStyleUnit = cellInfo.StyleTemplateInfo["TabItem"].NormalStyle;
                activeStyle = cellInfo.StyleTemplateInfo["TabItem"].SelectedStyle;
                // The active tab uses the normal style combined with the selected style through
                // CombineStyle, not the selected style alone.
                activeStyle = tabItemStyleUnit.CombineStyle(activeStyle);

            }
            var tabContainer1 = drawingHelper.CreateStylePreviewControl(activeStyle);
            var tabContainer2 = drawingHelper.CreateStylePreviewControl(tabItemStyleUnit);

            // 页签 Preview
            tabContainer1.Child = CreateText($" {TabManager.Properties.Resources.TabPlugin_Tab}1  ");
            tabContainer2.Child = CreateText($" {TabManager.Properties.Resources.TabPlugin_Tab}2  ");

            // ShowTab and ShowEmpty are always opposites: either the tabs or the empty placeholder
            // is visible.
            this.ShowTab = cellType.HideTab ? Visibility.Collapsed : Visibility.Visible;
            this.ShowEmpty = cellType.HideTab ? Visibility.Visible : Visibility.Collapsed;// 隐藏标签时显示
            this.ShowExtensionButton = cellType.IsExtensionButtonAlwaysShow
                ? Visibility.Visible
                : Visibility.Collapsed;
            this.BackgroundColorActive = drawingHelper.GetBrush(activeStyle?.Background);

            // These auto-properties raise no change notification, so they are assigned before the
            // DataContext is set and the XAML is initialized. A later assignment would not reach
            // anything bound to them.
            this.DataContext = this;

            InitializeComponent();
            // "this." refers to the named XAML elements, which exist only after
            // InitializeComponent. The local variables with the same names hold the preview
            // controls created above.
            this.tabContainer1.Child = tabContainer1 as UIElement;
            this.tabContainer2.Child = tabContainer2 as UIElement;
        }

        private TextBlock CreateText(string text)
        {
            return new TextBlock()
            {
                Text = text,
                Margin = new Thickness(20, 0, 20, 0),
                VerticalAlignment = VerticalAlignment.Center,
            };
        }

        public Brush BackgroundColorActive { get; set; }

        public Visibility ShowTab { get; set; }

        public Visibility ShowEmpty { get; set; }

        public Visibility ShowExtensionButton { get; set; }
    }
}
