/*
 * Has cloud storage fetch one file into a folder on the server. The cloud FilePath is checked as a
 * path, the server-side LocalFolderPath only for emptiness, and both are posted to the
 * "DownloadFile" operation. The transfer itself is left to that operation, and this command only
 * returns its Message.
 */
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;

namespace OperateFilesCommand.CloudStorage
{
    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/downloadCloudStorageToServer.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.DownloadCloudFileToServer)]
    public class DownloadCloudFileToServer : CloudStorageCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [OrderWeight(1)]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("Cloud_Storage_File_Path_Desc")]
        public object FilePath { get; set; }

        /// <summary>
        /// Names a folder on the server rather than in cloud storage, which is why the local
        /// description resource is used.
        /// </summary>
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [OrderWeight(2)]
        [ResourcesDisplayName("DownloadFileCommand_TargetFolderPath")]
        [ResourcesDescription("Local_Target_Folder_Path_Desc")]
        public object LocalFolderPath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            string filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            string localFolderPath = (await dataContext.EvaluateFormulaAsync(LocalFolderPath))?.ToString();

            PathChecker(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false);
            // The local folder is checked only for emptiness. PathChecker's rules are applied to
            // FilePath alone, and the form of this folder is not checked here.
            EmptyChecker(localFolderPath, GetPluginResource("DownloadFileCommand_TargetFolderPath"));

            Dictionary<string, object> query = new Dictionary<string, object>
            {
                {"Path", filePath },
                {"LocalFolderPath", localFolderPath },
            };
            // "LocalFolderPath" is passed as the raw evaluated string, so a relative or absolute
            // form reaches the operation exactly as written.
            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "DownloadFile", query);

            return new ExecuteResult{ Message = result.Message };
        }

        public override string ToString()
        {
            return Resources.DownloadCloudStorageFileToServerCommand_DisplayName;
        }
    }
}
