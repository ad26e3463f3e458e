/*
 * Moves one cloud storage file into a cloud folder. Both formulas are evaluated, the source is
 * checked with the root refused and the target with the root allowed, and the pair is posted to
 * the "MoveFile" operation, whose Message becomes the result. It matches CopyFileCommand except
 * for the operation name and the target key.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Collections.Generic;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;

namespace OperateFilesCommand.CloudStorage
{

    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_moveFile.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.MoveFileCommand)]
    public class MoveFileCommand : CloudStorageCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("Cloud_Storage_File_Path_Desc")]
        [OrderWeight(1)]
        public object FilePath { get; set; }

        /// <summary>
        /// Names a folder, not a new file path. It is checked with the root allowed, and no file
        /// name is added to it here.
        /// </summary>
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

            // The source is checked first, then the target, and only after both does the request
            // go out.
            PathChecker(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false);
            PathChecker(targetFolderPath, GetPluginResource("DownloadFileCommand_TargetFolderPath"), true);

            // The target goes under "NewPath", while CopyFileCommand uses "TargetPath" for the
            // same kind of value.
            Dictionary<string, object> query = new Dictionary<string, object>
            {
                { "Path", filePath },
                { "NewPath", targetFolderPath }
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "MoveFile", query);

            executeResult.Message = result.Message;
            return executeResult;
        }

        public override string ToString()
        {
            return Resources.CloudStorage_MoveFileCommand_DisplayName;
        }
    }
}
