/*
 * Copies one cloud storage file into a cloud folder. It evaluates two formula settings to strings,
 * checks them, and posts them to the "CopyFile" operation through the inherited SendRequestAsync.
 * The reply's Message becomes the command's result message, and no parameter is written.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Net.Http;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;

namespace OperateFilesCommand.CloudStorage
{

    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_copyFile.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.CopyFileCommand)]
    public class CopyFileCommand : CloudStorageCommandBase
    {
        /// <summary>
        /// Holds a formula that is evaluated at run time. A null result stays null through
        /// ?.ToString() and reaches PathChecker as null.
        /// </summary>
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("Cloud_Storage_File_Path_Desc")]
        [OrderWeight(1)]
        public object FilePath { get; set; }

        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("DownloadFileCommand_TargetFolderPath")]
        [ResourcesDescription("Cloud_Storage_Target_Folder_Path_Desc")]
        [OrderWeight(2)]
        public object TargetFolderPath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();
            
            string filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            string targetFolderPath = (await dataContext.EvaluateFormulaAsync(TargetFolderPath))?.ToString();

            // The source is checked with false and the target with true, the same flag
            // CreateFolderCommand passes to allow the root folder. So a copy may land in the root,
            // but the source path is held to the stricter rule. Both checks run before the request
            // is built.
            PathChecker(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false);
            PathChecker(targetFolderPath, GetPluginResource("DownloadFileCommand_TargetFolderPath"), true);

            // The target travels under "TargetPath". MoveFileCommand sends the same kind of value
            // as "NewPath", so the key names are not shared between the commands.
            Dictionary<string, object> query = new Dictionary<string, object>
            {
                { "Path", filePath },
                { "TargetPath", targetFolderPath }
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "CopyFile", query);

            executeResult.Message = result.Message;
            return executeResult;
        }

        public override string ToString()
        {
            return Resources.CloudStorage_CopyFileCommand_DisplayName;
        }
    }
}
