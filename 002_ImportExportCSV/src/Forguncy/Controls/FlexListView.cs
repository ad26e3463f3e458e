/*
 * Makes a ListView whose GridView columns share the usable width by weight. When the template is
 * applied and every column is a FlexGridViewColumn, the column widths are cleared and a
 * LayoutUpdated handler is attached. The handler is removed before it is added, so applying the
 * template again leaves one subscription. On each layout pass, the handler compares the usable
 * width with the last width it recorded. If the width changed, the difference is spread over the
 * columns in proportion to their weights. If it did not change, the weights are recomputed from
 * the current column widths, so a column the user resized keeps its new share.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Forguncy.Controls
{
    public class FlexListView : ListView
    {
        private double _previousGridViewWidth;

        public GridView GridView => View as GridView;

        public override void OnApplyTemplate()
        {
            if (this.GridView.Columns.All(x => x is FlexGridViewColumn))
            {
                foreach (var column in this.GridView.Columns)
                {
                    column.Width = 0;
                }

                this.LayoutUpdated -= ListView_LayoutUpdated;
                this.LayoutUpdated += ListView_LayoutUpdated;
            }

            base.OnApplyTemplate();
        }

        private void ListView_LayoutUpdated(object sender, EventArgs e)
        {
            if (GridView != null)
            {
                // The first pass measures against a recorded width of 0, so the whole usable width
                // counts as the offset and is spread over the columns.
                var offset = this.GridViewWidth - _previousGridViewWidth;
                if (offset != 0)
                {
                    _previousGridViewWidth = this.GridViewWidth;
                    UpdateLisvtewColumnWidth(offset);
                }
                else
                {
                    // When the width is steady, this step turns any manual column resize into new
                    // weights before the next resize happens.
                    UpdateLisvtewColumnWidthWeight();
                }
            }
        }

        /// <summary>
        /// Non-flex columns add nothing to the total, so only flex columns share in width changes.
        /// </summary>
        private double GetTotalWeight()
        {
            double totalWeight = 0;

            foreach (var column in this.GridView.Columns)
            {
                if (column is FlexGridViewColumn flexColumn)
                {
                    totalWeight += flexColumn.WidthWeight;
                }
            }

            return totalWeight;
        }

        private void UpdateLisvtewColumnWidth(double offset)
        {
            double totalWeight = this.GetTotalWeight();

            if (totalWeight > 0)
            {
                foreach (var column in this.GridView.Columns)
                {
                    if (column is FlexGridViewColumn flexColumn)
                    {
                        // For example, with weights 1 and 3 and an offset of 40, the columns grow
                        // by 10 and 30. With an offset of -40, they shrink by the same amounts.
                        var weightProportion = flexColumn.WidthWeight / totalWeight;
                        var flexOffset = weightProportion * offset;
                        var newColumnWidth = flexColumn.ActualWidth + flexOffset;

                        // If a shrink would leave a column at zero width or less, that column
                        // keeps its current width. The rest of the offset is then not absorbed.
                        if (newColumnWidth > 0)
                        {
                            flexColumn.Width = newColumnWidth;
                        }
                    }
                }
            }
        }

        private void UpdateLisvtewColumnWidthWeight()
        {
            double totalActualWidth = 0;

            foreach (var column in this.GridView.Columns)
            {
                totalActualWidth += column.ActualWidth;
            }

            // The zero check avoids dividing by zero before the columns have been measured.
            if (totalActualWidth > 0)
            {
                foreach (var column in this.GridView.Columns)
                {
                    if (column is FlexGridViewColumn flexColumn)
                    {
                        // The total includes non-flex columns. As a result, the flex weights add
                        // up to 1 only when every column is flex.
                        flexColumn.WidthWeight = flexColumn.ActualWidth / totalActualWidth;
                    }
                }
            }
        }

        /// <summary>
        /// The usable width is the control width minus the system vertical scrollbar width, minus a
        /// further 10.
        /// </summary>
        public double GridViewWidth => ActualWidth - SystemParameters.VerticalScrollBarWidth - 10;
    }

    public class FlexGridViewColumn : GridViewColumn
    {
        /// <summary>
        /// All columns start at weight 1, so they share the width equally until the weights are
        /// recomputed from actual widths.
        /// </summary>
        public double WidthWeight { get; set; } = 1;
    }
}
