/*
 * Grid view column with a relative width share, 1 by default, which FlexListView reads.
 */
using System.Windows.Controls;

namespace Forguncy.Controls
{
    public class FlexGridViewColumn : GridViewColumn
    {
        public double WidthWeight { get; set; } = 1;
    }
}
