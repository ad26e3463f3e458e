/*
 * Validates a TabOpenCommand at design time and supplies its editor. The checks follow the
 * command's mode. In page mode the page name must be non-blank and must differ from the page
 * hosting the command; in URL mode the URL must be non-blank. Because the modes are exclusive and
 * the page checks form an if/else chain, at most one error is reported.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using TabManager.Control;

namespace TabManager
{
    internal class TabOpenCommandDesigner : CommandDesigner<TabOpenCommand>, ICommandChecker
    {
        public override ICommandEditor GetCommandEditor()
        {
            return new TabOpenCommandEditor(Command);
        }

        /// <summary>
        /// Formula-typed values are reduced to text with ToString, and null stays null so the blank
        /// checks catch it.
        /// </summary>
        private string PageNameStr => Command.PageName?.ToString();
        private string UrlStr => Command.Url?.ToString();

        public IEnumerable<ForguncyErrorInfo> CheckCommandErrors(IBuilderCommandContext context)
        {
            if (Command.IsSelectPage)
            {
                if (string.IsNullOrWhiteSpace(PageNameStr))
                {
                    yield return new ForguncyErrorInfo()
                    {
                        Message = Properties.Resources.TabOpenCommand_CheckerMessage_PageNameCannotBeEmpty,
                        ErrorType = ForguncyErrorType.Error,
                    };
                }
                else if (context.PageName == PageNameStr)
                {
                    yield return new ForguncyErrorInfo()
                    {
                        Message = Properties.Resources.TabOpenCommand_CheckerMessage_ShouldNotOpenCurrentPage,
                        ErrorType = ForguncyErrorType.Error,
                    };
                }
            }

            if (Command.IsSelectPage == false && string.IsNullOrWhiteSpace(UrlStr))
            {
                yield return new ForguncyErrorInfo()
                {
                    Message = Properties.Resources.TabOpenCommand_CheckerMessage_UrlShouldNotBeEmpty,
                    ErrorType = ForguncyErrorType.Error,
                };
            }
        }
    }
}
