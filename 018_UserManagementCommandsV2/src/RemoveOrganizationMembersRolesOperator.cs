/*
 * Takes organization roles away from named members of one organization node. OperateAsync resolves
 * one integer id, a collection of user names and a collection of role ids in that order. It then
 * makes a single UserInfos call with them in the same order.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class RemoveOrganizationMembersRolesOperator : ObjectPropertyBase, ICommandOperator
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

        /// <summary>
        /// All three properties are required here, whereas the set operator for member roles leaves
        /// its role ids optional.
        /// </summary>
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_RoleIds")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationRoleIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationId = await commandInstance.ResolveIntParamAsync("OrganizationId", this.OrganizationId, dataContext);
            var userNames = await commandInstance.ResolveStrParamsAsync("UserNames", this.UserNames, dataContext);
            var organizationRoleIds = await commandInstance.ResolveIntParamsAsync("OrganizationRoleIds", this.OrganizationRoleIds, dataContext);

            // Nothing runs after this call but the return, so the result carries no data back to
            // the caller.
            await dataContext.UserInfos.RemoveOrganizationMembersRolesAsync(organizationId, userNames, organizationRoleIds);

            return new ExecuteResult();
        }
    }
}
