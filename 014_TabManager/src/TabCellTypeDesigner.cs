/*
 * Supplies the design-time side of TabCellType: a preview control that draws the cell, and a
 * checker that reports an error when the default page is the page the cell sits on.
 */
using System.Collections.Generic;
using System.Windows;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using TabManager.Control;

namespace TabManager
{
    internal class TabCellTypeDesigner : CellTypeDesigner<TabCellType>, ICellTypeChecker
    {
        public override FrameworkElement GetDrawingControl(ICellInfo cellInfo, IDrawingHelper drawingHelper)
        {
            return new TabManagerDesignTimePreview(cellInfo, drawingHelper, CellType);
        }

        public IEnumerable<ForguncyErrorInfo> CheckCellTypeErrors(IBuilderContext context)
        {
            // URLs are exempt, and the name comparison is exact and case-sensitive.
            if (CellType.IsURL==false && context.PageName == CellType.DefaultPageOrURL)
            {
                yield return new ForguncyErrorInfo()
                {
                    ErrorType = ForguncyErrorType.Error,
                    Message = Properties.Resources.TabPlugin_CheckerMessage_DefaultPageShouldNotBeCurrentPage,
                };
            }
        }
    }
}
