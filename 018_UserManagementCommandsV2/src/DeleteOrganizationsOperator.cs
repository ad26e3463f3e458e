/*
 * Deletes several organization nodes in one call. NodeIds is evaluated as a comma-separated id
 * list, so "3,5" gives [3, 5]. Blank or non-numeric input throws before DeleteOrganizationsAsync
 * runs, and CommandBase.ExecuteAsync reports it as an error result.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class DeleteOrganizationsOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeIds")]
        public object NodeIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var nodeIds = await commandInstance.ResolveIntParamsAsync("NodeIds", NodeIds, dataContext, false);

            await dataContext.UserInfos.DeleteOrganizationsAsync(nodeIds);
            return new ExecuteResult();
        }
    }
}
