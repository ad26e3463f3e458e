/*
 * Deletes organization nodes. OperateAsync resolves the formula as a collection of integer ids,
 * passes it whole to one UserInfos call and returns an empty ExecuteResult.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class DeleteOrganizationsOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            // Whatever the resolver returns, including any duplicates, is passed on unchanged to
            // the delete call.
            var orgNodeIds = await commandInstance.ResolveIntParamsAsync("OrganizationIds", this.OrganizationIds, dataContext);

            await dataContext.UserInfos.DeleteOrganizationsAsync(orgNodeIds);

            return new ExecuteResult();
        }
    }
}
