/*
 * Creates a folder in cloud storage. FolderPath is evaluated, checked with the root allowed, and
 * posted as "Path" to the "CreateFolder" operation, whose Message is returned.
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
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_createFolder.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.CreateFolderCommand)]
    public class CreateFolderCommand : CloudStorageCommandBase
    {
        /// <summary>
        /// Holds a formula, not a path: ExecuteAsync evaluates it and turns the result into a
        /// string, and a null result stays null.
        /// </summary>
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("FileCommand_FolderPath")]
        [ResourcesDescription("Cloud_Storage_Folder_Path_Desc")]
        public object FolderPath { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            string folderPath = (await dataContext.EvaluateFormulaAsync(FolderPath))?.ToString();

            // The root folder may be given: creating under it is allowed.
            PathChecker(folderPath, GetPluginResource("FileCommand_FolderPath"), true);

            ExecuteResult executeResult = new ExecuteResult();

            // This single "Path" entry is the whole request. DeleteFolderCommand sends the same
            // shape to "DeleteFolder", so the two differ only in the operation name and in the
            // flag given to PathChecker.
            Dictionary<string, object> query = new Dictionary<string, object>
            {
                { "Path", folderPath }
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "CreateFolder", query);

            executeResult.Message = result.Message;
            return executeResult;
        }

        /// <summary>
        /// Returns the localized display name from Resources instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return Resources.CloudStorage_CreateFolderCommand_DisplayName;
        }
    }
}
