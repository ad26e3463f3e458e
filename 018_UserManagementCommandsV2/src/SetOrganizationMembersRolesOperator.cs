/*
 * Sets the organization roles of named members of one organization node. OperateAsync resolves one
 * integer id, a required user-name collection and an optional role-id collection. It then passes
 * all three to one UserInfos call.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    [ResourcesDescription("Operator_Description_SetOrganizationMembersRoles")]
    public class SetOrganizationMembersRolesOperator : ObjectPropertyBase, ICommandOperator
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
        /// This is the only optional property here; the id and the user names remain [Required].
        /// </summary>
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_RoleIds")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationRoleIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationId = await commandInstance.ResolveIntParamAsync("OrganizationId", this.OrganizationId, dataContext);
            // User names are resolved without the extra true argument; only the optional role ids
            // resolved below get it.
            var userNames = await commandInstance.ResolveStrParamsAsync("UserNames", this.UserNames, dataContext);
            var organizationRoleIds = await commandInstance.ResolveIntParamsAsync("OrganizationRoleIds", this.OrganizationRoleIds, dataContext, true);
            
            // The argument order is id, user names, role ids, matching the add and remove
            // member-role operators.
            await dataContext.UserInfos.SetOrganizationMembersRolesAsync(organizationId, userNames, organizationRoleIds);

            return new ExecuteResult();
        }
    }
}
