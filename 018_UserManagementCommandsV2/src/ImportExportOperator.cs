/*
 * Two operators for exchanging user data with Excel. ImportFromExcelOperator resolves the Mode
 * text to an ImportMode value through CommandBase.ResolveEnumValueByResource and passes it as an
 * integer, with the file name, to ImportFromExcelAsync. The service's returned text becomes the
 * result message. ExportToExcelOperator evaluates a path and hands it to ExportToExcelAsync.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class ImportFromExcelOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [SRFormulaProperty(SRRecommendedValues = "ImportFromExcelCommand_Modes",SupportParameters = false, CanSelectResource = false)]
        [ResourcesDisplayName("ImportFromExcelCommand_Mode")]
        public object Mode { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("ImportFromExcelCommand_FileName")]
        public object FileName { get; set; }
        

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var commandBase = commandInstance;

            // Mode is evaluated here rather than inside the helper. It then matches either by
            // number or by its text in any supported language from ImportFromExcelCommand_Modes.
            var modeString = (await dataContext.EvaluateFormulaAsync(Mode))?.ToString();
           // "Mode" must match the property name, so the helper can find the
           // SRFormulaPropertyAttribute that holds the resource key.
           var mode = commandBase.ResolveEnumValueByResource<ImportMode>("Mode",modeString);
            
            // The file name is passed on as evaluated, with no blank check.
            var fileName = (await dataContext.EvaluateFormulaAsync(FileName))?.ToString();
           var result = await dataContext.UserInfos.ImportFromExcelAsync(fileName, (int)mode);
            return new ExecuteResult()
            {
                Message = result
            };
        }
    }


    public class ExportToExcelOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("ImportFromExcelCommand_FilePath")]
        [ResourcesDescription("ImportFromExcelCommand_FilePath_Description")]
        public object FilePath { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            // The path likewise goes to the service exactly as evaluated.
            var filePath = (await dataContext.EvaluateFormulaAsync(FilePath))?.ToString();
           await dataContext.UserInfos.ExportToExcelAsync(filePath);
            return new ExecuteResult();
        }
    }

}
