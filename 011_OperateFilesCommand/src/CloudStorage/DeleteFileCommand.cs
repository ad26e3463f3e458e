/*
 * Deletes one file from cloud storage. FilePath is evaluated, checked with the root refused, and
 * posted as "Path" to the "DeleteFile" operation, and the reply's Message is handed back as the
 * result.
 */
using System.Threading.Tasks;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Commands;
using Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.Collections.Generic;
using System.Net.Http;
using OperateFilesCommand.Properties;

namespace OperateFilesCommand.CloudStorage
{
    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_deletefile.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.DeleteFileCommand)]
    public class DeleteFileCommand : CloudStorageCommandBase
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("Cloud_Storage_File_Path_Desc")]
        public object FilePath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();
            // A formula that yields null leaves filePath null, and it goes to PathChecker
            // unchanged.
            string filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();

            // The flag is false here, as in the other commands whose path names a single file
            // rather than a target folder.
            PathChecker(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false);

            Dictionary<string, object> query = new Dictionary<string, object>
            {
                { "Path", filePath }
            };

            // This call is awaited before the result is filled, so the message is the one the
            // delete operation returned.
            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "DeleteFile", query);

            executeResult.Message = result.Message;
            return executeResult;
        }

        public override string ToString()
        {
            return Resources.CloudStorage_DeleteFileCommand_DisplayName;
        }
    }
}
