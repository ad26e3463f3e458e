/*
 * Evaluates the FolderPath formula and deletes that directory together with everything inside it,
 * then returns an empty result.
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
    [OrderWeight(8)]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/deleteFolder.png")]
    public class DeleteFolderCommand : FileOperateCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty, Required, ResourcesDisplayName("FileCommand_FolderPath"), ResourcesDescription("Folder_Path_Desc")]
        public object FolderPath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            string folder = (await dataContext.EvaluateFormulaAsync(FolderPath))?.ToString();
            // CheckFolderExist runs before the delete and receives the evaluated value as is,
            // because no null or blank test comes before this call.
            CheckFolderExist(folder, null);

            // Passing true makes the delete recursive, so files and subfolders go with the folder;
            // without it Directory.Delete throws on a folder that is not empty.
            Directory.Delete(folder, true);
            return new ExecuteResult();
        }

        public override string ToString()
        {
            return Resources.DeleteFolderCommand_DisplayName;
        }
    }
}
