/*
 * Command for importing and exporting user data through Excel. The actual work is done by the
 * operator that ImportExportCommandProvider builds from OperationType, which holds the numeric
 * ImportExportOperationType value as text. "1" selects import and "2" selects export. A number
 * with no member, such as "0", reaches the default arm and throws NotSupportedException.
 */
using System.ComponentModel.DataAnnotations;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    [ResourcesCategory("UserManagementCommand_Title")]
    [System.ComponentModel.Designer("UserManagementCommandsV2.ImportExportManagementCommandDesigner, UserManagementCommandsV2")]
    [Icon("pack://application:,,,/UserManagementCommandsV2;component/Resources/import.png")]
    [OrderWeight(400)]
    public class ImportExportManagementCommand : CommandBase
    {
        public override string ToString()
        {
            // Non-numeric types show only the category.
            if (!int.TryParse(OperationType, out int index))
            {
                return Resource.ImportExportManagement_Category;
            }

           
            string[] operationTypeStrArray = Resource.ImportExportManagement_OperationTypes.Split('|');
            // Enum values start at 1, so "2" reads index 1, the second entry of the '|'-separated
            // resource.
            string operationTypeStr = operationTypeStrArray[index-1];
            return Resource.ImportExportManagement_Category + ": " + operationTypeStr;
        }

        [Required]
        [ResourcesDisplayName("ImportExportManagement_OperationType")]
        public override string OperationType { get; set; }
    }

    public class ImportExportCommandProvider : ICommandOperatorProvider
    {
        public ICommandOperator GetCommandOperator(string type)
        {

            // Non-numeric text returns null, which leaves the designer's current operator
            // unchanged.
            if (!this.TryResolveEnumParam(type, out ImportExportOperationType operationType))
            {
                return null;
            }

            ICommandOperator commandOperator = operationType switch
            {
                ImportExportOperationType.ImportFromExcel => new ImportFromExcelOperator(),
                ImportExportOperationType.ExportToExcel => new ExportToExcelOperator(),
                _ => throw new System.NotSupportedException(operationType.ToString()),
            };
            return commandOperator;
        }
    }
}
