/*
 * Renames a cloud storage file in place. FilePath is evaluated and checked as a path, NewName is
 * checked as a bare file name, and both go to the "RenameFile" operation, whose Message is
 * returned. The new name is not joined to the folder here, and the operation receives the two
 * values separately.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Forguncy.Commands;
using System.Collections.Generic;
using System.Net.Http;
using OperateFilesCommand.Properties;

namespace OperateFilesCommand.CloudStorage
{

    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_rename.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.RenameFileCommand)]
    public class RenameFileCommand : CloudStorageCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("Cloud_Storage_File_Path_Desc")]
        [OrderWeight(1)]
        public object FilePath { get; set; }

        /// <summary>
        /// Holds a name only, not a path, so it goes through FileNameChecker rather than
        /// PathChecker.
        /// </summary>
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("DownloadFileCommand_NewFileName")]
        [ResourcesDescription("Rename_File_NewName_Desc")]
        [OrderWeight(2)]
        public object NewName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();
            string filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            string newName = (await dataContext.EvaluateFormulaAsync(NewName))?.ToString();

            PathChecker(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false);
            // Path rules are not applied to the new name. This check runs after the source check
            // and before the request is built.
            FileNameChecker(newName, GetPluginResource("DownloadFileCommand_NewFileName"), false);

            // "NewName" carries the name as evaluated: a formula giving "report.txt" sends exactly
            // that string.
            Dictionary<string, object> query = new Dictionary<string, object>()
            {
                {"Path", filePath},
                {"NewName", newName}
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "RenameFile", query);

            executeResult.Message = result.Message;
            return executeResult;
        }

        public override string ToString()
        {
            return Resources.CloudStorage_RenameFileCommand_DisplayName;
        }
    }
}
