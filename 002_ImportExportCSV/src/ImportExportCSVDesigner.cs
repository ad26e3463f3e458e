/*
 * Connects the command to the designer. It supplies the column editor and turns validation results
 * into designer errors.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ImportExportCSV.Controls;
using System.Collections.Generic;

namespace ImportExportCSV
{
    class ImportExportCSVDesigner : CommandDesigner<ImportExportCSV>, ICommandChecker
    {
        public override ICommandEditor GetCommandEditor(IBuilderCommandContext context)
        {
            return new ListViewColumnsEditor(context);
        }

        /// <summary>
        /// Validation of the whole settings object runs first. A failure yields one DataSource
        /// error and skips the column checks. Otherwise, each column message is yielded as a
        /// Content error.
        /// </summary>
        public IEnumerable<ForguncyErrorInfo> CheckCommandErrors(IBuilderCommandContext context)
        {
            string errorMsg;
            bool validateResult = ImportExportInfoValueValidateHelper.Validate(this.Command.ImportExportInfo, out errorMsg);
            if (!validateResult)
            {
                yield return new ForguncyErrorInfo()
                {
                    ErrorType = ForguncyErrorType.DataSource,
                    Message = errorMsg
                };
            }
            else
            {
                foreach (var extraErrorMsg in ImportExportInfoValueValidateHelper.ValidateColumns(context, this.Command.ImportExportInfo))
                { 
                    yield return new ForguncyErrorInfo()
                    {
                        ErrorType = ForguncyErrorType.Content,
                        Message = extraErrorMsg
                    };
                }
            }
        }
    }
}
