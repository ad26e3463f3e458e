/*
 * Uploads a file from the server into a cloud storage folder. The local FilePath is checked for
 * emptiness and existence, and the cloud TargetFolderPath is checked as a path with the root
 * allowed. Both are then posted to the "UploadFile" operation, whose Message is returned. The file
 * also declares the CloudStorage CommandOrderWeight enum that gives the cloud commands their
 * OrderWeight values.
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
    /// <summary>
    /// Inside this namespace this enum hides OperateFilesCommand.CommandOrderWeight, so the cloud
    /// commands take their values from here. They follow declaration order:
    /// UploadFileToCloudStorageCommand is 0, DownloadCloudFileToServer is 1, and so on up to
    /// GetFilesFromFolderCommand at 9.
    /// </summary>
    public enum CommandOrderWeight
    {
        UploadFileToCloudStorageCommand,
        DownloadCloudFileToServer,
        CopyFileCommand,
        MoveFileCommand,
        RenameFileCommand,
        DeleteFileCommand,
        GetFileInformationCommand,
        CreateFolderCommand,
        DeleteFolderCommand,
        GetFilesFromFolderCommand,
    }

    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/updateFileToCloudStorage.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.UploadFileToCloudStorageCommand)]
    public class UploadFileToCloudStorageCommand : CloudStorageCommandBase
    {
        /// <summary>
        /// Holds a path on the server, hence the local description resource and the existence check
        /// in place of PathChecker.
        /// </summary>
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [OrderWeight(1)]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("Local_File_Path_Desc")]
        public object FilePath { get; set; }

        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [OrderWeight(2)]
        [ResourcesDisplayName("DownloadFileCommand_TargetFolderPath")]
        [ResourcesDescription("Cloud_Storage_Target_Folder_Path_Desc")]
        public object TargetFolderPath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            string filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
            string targetFolderPath = (await dataContext.EvaluateFormulaAsync(TargetFolderPath))?.ToString();

            EmptyChecker(filePath, GetPluginResource("DownloadFileCommand_FilePath"));
            PathChecker(targetFolderPath, GetPluginResource("DownloadFileCommand_TargetFolderPath"), true);

            // The existence check comes after both value checks and before the request is built.
            CheckFileExist(filePath);

            Dictionary<string, object> query = new Dictionary<string, object>
            {
                {"LocalFilePath", filePath},
                {"FolderPath", targetFolderPath},
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "UploadFile", query);

            return new ExecuteResult() { Message = result.Message };
        }

        public override string ToString()
        {
            return Resources.UploadFileToCloudStorageCommand_DisplayName;
        }
    }
}
