/*
 * Makes grid view columns fill the list view's width in proportion to per-column weights. Each
 * layout pass compares the usable width with the width remembered from the last pass. A change is
 * spread over the columns by weight. An unchanged width instead turns the current column widths
 * into new weights, so widths a user drags by hand carry into the next resize.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Forguncy.Controls
{
    public class FlexListView : ListView
    {
        public GridView GridView => this.View as GridView;

        private double _previousGridViewWidth;

        public override void OnApplyTemplate()
        {
            // Columns are managed only when all of them are flexible; one plain column leaves
            // every width as declared.
            if (GridView.Columns.All(x => x is FlexGridViewColumn))
            {
                foreach (GridViewColumn t in GridView.Columns)
                {
                    // With zero widths and a remembered width of 0, the first layout pass treats
                    // the whole usable width as the offset, so 500 units over weights 1 and 1
                    // gives 250 each.
                    t.Width = 0;
                }

                // Removing the handler before adding it keeps a single subscription when the
                // template is applied more than once.
                LayoutUpdated -= ListView_LayoutUpdated;
                LayoutUpdated += ListView_LayoutUpdated;
            }

            base.OnApplyTemplate();
        }

        private void ListView_LayoutUpdated(object sender, EventArgs e)
        {
            if (GridView != null)
            {
                double offset = GridViewWidth - _previousGridViewWidth;
                if (offset == 0)
                {
                    UpdateLisvtewColumnWidthWeight();
                    return;
                }

                _previousGridViewWidth = GridViewWidth;
                UpdateLisvtewColumnWidth(offset);
            }
        }
        private double GetTotalWeight()
        {
            double total = 0d;

            foreach (var columns in GridView.Columns)
            {
                var column = columns as FlexGridViewColumn;

                if (column != null)
                {
                    total += column.WidthWeight;
                }
            }
            return total;
        }

        private void UpdateLisvtewColumnWidth(double offset)
        {
            double totalWeight = GetTotalWeight();
            if (totalWeight > 0)
            {
                foreach (var columns in GridView.Columns)
                {
                    var column = columns as FlexGridViewColumn;

                    if (column != null)
                    {
                        // Example: weights 1 and 3 with an offset of 100 add 25 and 75 to the
                        // current widths.
                        double currentWeight = column.WidthWeight / totalWeight;
                        double newWidth = column.ActualWidth + currentWeight * offset;
                        // A change that would take a column to zero or below leaves that column's
                        // width as it is.
                        if (newWidth > 0)
                        {
                            column.Width = newWidth;
                        }
                    }
                }
            }
        }

        private void UpdateLisvtewColumnWidthWeight()
        {
            double totalColumnsWidth = 0d;
            foreach (var columns in GridView.Columns)
            {
                totalColumnsWidth += columns.ActualWidth;
            }

            if (totalColumnsWidth > 0)
            {
                foreach (var columns in GridView.Columns)
                {
                    var column = columns as FlexGridViewColumn;
                    if (column != null)
                    {
                        // Weights become fractions of the total actual width, so widths of 150 and
                        // 450 give 0.25 and 0.75.
                        column.WidthWeight = column.ActualWidth / totalColumnsWidth;
                    }
                }
            }
        }

        public double GridViewWidth
        {
            get
            {
                // The usable width leaves out a vertical scroll bar and a further 10 units.
                return this.ActualWidth - SystemParameters.VerticalScrollBarWidth - 10;
            }
        }
    }
}
