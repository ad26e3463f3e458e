/*
 * Three operators that change an organization's members together with their roles: remove, set and
 * add. They differ only in which user-info call they make. Each resolves OrganizationId as a
 * required integer, then UserIds and RoleIds as required comma-separated lists, in that order, so
 * the first invalid input names itself in the error and nothing is changed. For example,
 * OrganizationId "4", UserIds "7,9" and RoleIds "2" pass node 4, users [7, 9] and roles [2]. They
 * call the same service methods as the user-side UserMappingOperatorBase subclasses, but take the
 * node id straight from a formula instead of an execute mode.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    /// <summary>
    /// Remove version, which calls RemoveUsersFromOrganizationAsync with node, users and roles.
    /// </summary>
    public class RemoveOrganizationMembersRolesOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserIds")]
        public object UserIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_RoleIds")]
        public object RoleIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", OrganizationId, dataContext);
            var userIds = await commandInstance.ResolveIntParamsAsync("UserIds", UserIds, dataContext,false);
            // RoleIds cannot be left blank; an empty value throws ValueNotNullOrEmpty.
            var roleIds = await commandInstance.ResolveIntParamsAsync("RoleIds", RoleIds, dataContext,false);

            await dataContext.UserInfos.RemoveUsersFromOrganizationAsync(orgNodeId, userIds, roleIds);
            return new ExecuteResult();
        }
    }

    /// <summary>
    /// Set version, which calls SetUsersToOrganizationAsync with the listed users and roles.
    /// </summary>
    public class SetOrganizationMembersRolesOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserIds")]
        public object UserIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_RoleIds")]
        public object RoleIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", OrganizationId, dataContext);
            var userIds = await commandInstance.ResolveIntParamsAsync("UserIds", UserIds, dataContext, false);
            var roleIds = await commandInstance.ResolveIntParamsAsync("RoleIds", RoleIds, dataContext, false);

            await dataContext.UserInfos.SetUsersToOrganizationAsync(orgNodeId, userIds, roleIds);
            return new ExecuteResult();
        }
    }

    /// <summary>
    /// Add version, which calls AddUsersToOrganizationAsync with the same arguments.
    /// </summary>
    public class AddOrganizationMembersRolesOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserIds")]
        public object UserIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_RoleIds")]
        public object RoleIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", OrganizationId, dataContext);
            var userIds = await commandInstance.ResolveIntParamsAsync("UserIds", UserIds, dataContext, false);
            var roleIds = await commandInstance.ResolveIntParamsAsync("RoleIds", RoleIds, dataContext, false);
            await dataContext.UserInfos.AddUsersToOrganizationAsync(orgNodeId, userIds, roleIds);
            return new ExecuteResult();
        }
    }
}
