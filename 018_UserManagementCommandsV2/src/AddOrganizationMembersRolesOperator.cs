/*
 * Grants organization roles to named members of one organization node. OperateAsync resolves three
 * values from their formulas: one integer organization id, a collection of user names and a
 * collection of organization role ids. It passes all three, in that order, to a single UserInfos
 * call, and the operator keeps no state between runs.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class AddOrganizationMembersRolesOperator : ObjectPropertyBase, ICommandOperator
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
        /// Holds a formula for role ids. It is resolved as a collection of integers, so one formula
        /// may name several roles.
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

            // Runs only after all three parameters have resolved.
            await dataContext.UserInfos.AddOrganizationMembersRolesAsync(organizationId, userNames, organizationRoleIds);

            return new ExecuteResult();
        }
    }
}
