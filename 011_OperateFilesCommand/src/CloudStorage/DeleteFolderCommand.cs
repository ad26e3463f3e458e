/*
 * Deletes a folder in cloud storage. FolderPath is evaluated, checked with the root refused, and
 * sent as the only "Path" entry to the "DeleteFolder" operation, whose Message is returned.
 */
using Forguncy;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace OperateFilesCommand.CloudStorage
{
    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_deleteFolder.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.DeleteFolderCommand)]
    public class DeleteFolderCommand : CloudStorageCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("FileCommand_FolderPath")]
        [ResourcesDescription("Cloud_Storage_Folder_Path_Desc")]
        public object FolderPath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            // The null-conditional ?.ToString() keeps a null formula result as null instead of
            // throwing, which leaves the decision to PathChecker.
            string folderPath = (await dataContext.EvaluateFormulaAsync(FolderPath))?.ToString();

            // The root folder cannot be deleted, so it is refused here.
            PathChecker(folderPath, GetPluginResource("FileCommand_FolderPath"), false);

            ExecuteResult executeResult = new ExecuteResult();

            // The request has the same shape as CreateFolderCommand's. Only the operation name and
            // the PathChecker flag tell the two apart, so changing the flag above would change
            // whether the root itself can be targeted.
            Dictionary<string, object> query = new Dictionary<string, object>
            {
                { "Path", folderPath }
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "DeleteFolder", query);

            executeResult.Message = result.Message;
            return executeResult;
        }

        /// <summary>
        /// Returns the localized display name from Resources.
        /// </summary>
        public override string ToString()
        {
            return Resources.CloudStorage_DeleteFolderCommand_DisplayName;
        }
    }
}
