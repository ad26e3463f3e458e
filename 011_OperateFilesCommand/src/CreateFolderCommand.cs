/*
 * Evaluates the FolderPath formula to a path string and creates that directory if it is not there.
 * A null, empty or whitespace-only result raises an exception with a localized message. ToString
 * gives the command's display name from the resource class.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;
using Resources = OperateFilesCommand.Properties.Resources;

namespace OperateFilesCommand
{
    [OrderWeight(7)]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/createFolder.png")]
    public class CreateFolderCommand : FileOperateCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty, Required, ResourcesDisplayName("FileCommand_FolderPath"), ResourcesDescription("Folder_Path_Desc")]
        public object FolderPath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {

            var result = await dataContext.EvaluateFormulaAsync(FolderPath);
            string folder = result?.ToString();
            // A whitespace-only value such as "  " is rejected here along with null, so
            // CreateDirectory is never reached with a blank path.
            if (string.IsNullOrWhiteSpace(folder))
            {
                throw new Exception(GetPluginResource("FileOperation_Error_FolderPathIsNull"));
            }

            ExecuteResult executeResult = new ExecuteResult();

            // A folder that already exists is left untouched, so repeated runs succeed and return
            // the same empty result.
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return executeResult;
        }

        public override string ToString()
        {
            return Resources.CreateFolderCommand_DisplayName;
        }
    }
}
