/*
 * Supplies design-time checks and a search tag for the image viewer command, and reports an error
 * when the target cell sits inside a list view.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.Plugin;
using ImageViewerCommand.Properties;
using GrapeCity.Forguncy.Commands;

namespace ImageViewerCommand
{
    public class ImageViewerCommandDesigner : CommandDesigner<ImageViewerCommand>, ICommandChecker
    {
        public IEnumerable<ForguncyErrorInfo> CheckCommandErrors(IBuilderCommandContext context)
        {
            List<ForguncyErrorInfo> errorInfos = new List<ForguncyErrorInfo>();
            // The cast uses as, so a value that is not a formula reference becomes null.
            ICellInfoBase targetCell = context.GetCell(this.Command.TargetCell as IFormulaReferObject);
            // A cell that is not found produces no error.
            if (targetCell?.ListViewInfo != null)
            {
                errorInfos.Add(new ForguncyErrorInfo()
                {
                    ErrorType = ForguncyErrorType.Error,
                    Message = Resources.Command_Errors_TargetCellCannotBeInTheListview ?? ""
                });
            }
            return errorInfos;
        }

        public override IEnumerable<string> GetSearchTags()
        {
            yield return "imgviewer";
        }
    }
}
