/*
 * Lists the files of a cloud storage folder into a parameter. The evaluated FolderPath, checked
 * with the root allowed, is posted with IncludeSubFolder to the "GetFilesFromFolder" operation.
 * The reply's "Value" property is then stored under ToParameterName. GetGenerateParams declares
 * that name as a list parameter, matching what ExecuteAsync writes.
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
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_getFileFromFolder.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.GetFilesFromFolderCommand)]
    [ResourcesDescription("GetFilesFromFolderCommand_Desc")]
    public class GetFilesFromFolderCommand : CloudStorageCommandBase, IServerCommandParamGenerator
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("FileCommand_FolderPath")]
        [ResourcesDescription("Cloud_Storage_Folder_Path_Desc")]
        [OrderWeight(1)]
        public object FolderPath { get; set; }

        /// <summary>
        /// DefaultValue(false) matches the bool default, so an unset setting sends false for
        /// "IncludeSubFolder".
        /// </summary>
        [DefaultValue(false)]
        [ResourcesDisplayName("DownloadFileCommand_IncludeSubFolder")]
        [OrderWeight(2)]
        public bool IncludeSubFolder { get; set; }

        [Required]
        [ResourcesDisplayName("DownloadFileCommand_ToParameterName")]
        [SearchableProperty, VariableNameProperty]
        [OrderWeight(3)]
        public string ToParameterName { get; set; }


        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            ExecuteResult executeResult = new ExecuteResult();
            string folderPath = (await dataContext.EvaluateFormulaAsync(FolderPath))?.ToString();

            // True allows the root, so the top of the storage can be listed.
            PathChecker(folderPath, GetPluginResource("FileCommand_FolderPath"), true);

            Dictionary<string, object> query = new Dictionary<string, object>
            {
                { "FolderPath", folderPath },
                { "IncludeSubFolder", IncludeSubFolder }
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "GetFilesFromFolder", query);

            var files = result.Properties["Value"];

            // The list is assigned as returned and replaces any value already held under that
            // parameter name.
            dataContext.Parameters[ToParameterName] = files;

            return executeResult;
        }

        /// <summary>
        /// Yields a list parameter, unlike GetFileInformation's single value. It reads
        /// ToParameterName, so this method and ExecuteAsync depend on the same setting.
        /// </summary>
        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            yield return new GenerateListParam()
            {
                ParamName = ToParameterName
            };
        }

        public override string ToString()
        {
            return Resources.CloudStorage_GetFilesFromFolderCommand_DisplayName;
        }
    }
}
