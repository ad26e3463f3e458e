/*
 * Removes named users from the leaders of one organization node. OperateAsync resolves a single
 * integer id and a collection of user-name strings, then makes one UserInfos call and returns an
 * empty ExecuteResult.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class RemoveOrganizationLeadersOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserNames")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object UserNames { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationId = await commandInstance.ResolveIntParamAsync("OrganizationId", this.OrganizationId, dataContext);
            var userNames = await commandInstance.ResolveStrParamsAsync("UserNames", this.UserNames, dataContext);

            // The organization id comes first, then the names. Both are fully resolved before this
            // call, so an exception while resolving stops the operator before any removal.
            await dataContext.UserInfos.RemoveOrganizationLeadersAsync(organizationId, userNames);

            return new ExecuteResult();
        }
    }
}
