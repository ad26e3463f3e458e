/*
 * Turns a stored attachment field value into a list of file entries through the server's
 * IServerFileService and stores that list in a named command parameter. ExecuteAsync fills the
 * parameter at run time, and GetGenerateParams declares the same ToParameterName as a list
 * parameter so later commands can refer to it. Both members read ToParameterName, so the declared
 * parameter and the stored value share one name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using OperateFilesCommand.Properties;
using ServerDesignerCommon.Services;
using Resources = OperateFilesCommand.Properties.Resources;

namespace OperateFilesCommand
{
    [ResourcesDescription("GetFilesFromDatabase_Desc")]
    [OrderWeight(11)]
    [Icon("pack://application:,,,/OperateFilesCommand;component/Resources/getFileFromDB.png")]
    public class GetFilesFromDatabase : FileOperateCommandBase, IServerCommandParamGenerator
    {
        [FormulaProperty(CanSelectResource = false), SearchableProperty, Required, ResourcesDisplayName("GetFilesFromDatabase_FieldValue")]
        public object FieldValue { get; set; }

        [Required, SearchableProperty, ResourcesDisplayName("DownloadFileCommand_ToParameterName"), VariableNameProperty]
        public string ToParameterName { get; set; }

        public override async Task<ExecuteResult> ExecuteAsync(IServerCommandExecuteContext dataContext)
        {
            // The service is taken from the context's ServiceProvider, and the as cast gives null
            // if the registered object is not an IServerFileService.
            var fileService = dataContext.ServiceProvider.GetService(typeof(IServerFileService)) as IServerFileService;

            string fieldValue = (await dataContext.EvaluateFormulaAsync(FieldValue))?.ToString();

            List<string> fileList = fileService.GetFilesFromAttachmentValue(fieldValue).ToList();

            dataContext.Parameters[ToParameterName] = fileList;
            return new ExecuteResult();
        }

        public IEnumerable<GenerateParam> GetGenerateParams()
        {
            yield return new GenerateListParam
            {
                ParamName = ToParameterName
            };
        }

        public override string ToString()
        {
            return Resources.GetFilesFromDatabase_DisplayName;
        }
    }
}
