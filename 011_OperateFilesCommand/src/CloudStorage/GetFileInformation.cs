/*
 * Reads one fact about a cloud storage file and stores it in a parameter. FilePath is evaluated
 * and checked, then sent with the chosen FileInfomationType to the "GetFileInformation" operation.
 * The reply's "Value" property is written to the parameter named by ToParameterName.
 * GetGenerateParams declares that same name as a single-value parameter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;

namespace OperateFilesCommand.CloudStorage
{
    [ResourcesCategory("CloudStorage")]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/cs_getFileInfo.png")]
    [Designer("OperateFilesCommand.CloudStorageDesigner, OperateFilesCommand")]
    [OrderWeight((int)CommandOrderWeight.GetFileInformationCommand)]
    [ResourcesDescription("GetFileInformationCommand_Desc")]
    public class GetFileInformation : CloudStorageCommandBase, IServerCommandParamGenerator
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty]
        [Required]
        [ResourcesDisplayName("DownloadFileCommand_FilePath")]
        [ResourcesDescription("Cloud_Storage_File_Path_Desc")]
        public object FilePath { get; set; }

        /// <summary>
        /// This is not a formula, so the kind of information is fixed at design time. An unset
        /// value is FileName, the enum's zero member.
        /// </summary>
        [ResourcesDisplayName("FileInfomationType_DisplayName")]
        public FileInfomationType FileInfomationType { get; set; }

        [Required]
        [ResourcesDisplayName("DownloadFileCommand_ToParameterName")]
        [SearchableProperty, VariableNameProperty]
        public string ToParameterName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            string filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();

            PathChecker(filePath, GetPluginResource("DownloadFileCommand_FilePath"), false);

            Dictionary<string, object> query = new Dictionary<string, object>
            {
                { "Path", filePath },
                { "Type", FileInfomationType }
            };

            var result = await SendRequestAsync(dataContext, HttpMethod.Post, "GetFileInformation", query);

            // The value is stored in the parameter as returned, with no conversion for the chosen
            // kind of information.
            var value = result.Properties["Value"];
            dataContext.Parameters[ToParameterName] = value;

            return new ExecuteResult();
        }

        public override string ToString()
        {
            return Resources.CloudStorage_GetFileInformation_DisplayName;
        }

        /// <summary>
        /// This must use the same ToParameterName as ExecuteAsync. It yields a normal single-value
        /// parameter, unlike the list that GetFilesFromFolderCommand declares.
        /// </summary>
        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            yield return new GenerateNormalParam()
            {
                ParamName = ToParameterName
            };
        }
    }
}
