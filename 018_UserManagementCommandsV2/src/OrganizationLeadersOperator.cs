/*
 * Three operators that manage an organization's leaders. They share the same inputs and differ
 * only in the user-info call: remove, set or add. Each resolves OrganizationId as one required
 * integer and UserIds as a required comma-separated id list, so "7, 9" gives [7, 9], and then
 * passes both to the service. Property names are passed as strings so that error messages pick up
 * the ResourcesDisplayName of the matching property. Any parse failure throws before the service
 * call.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    /// <summary>
    /// Removes the listed users from the node's leaders.
    /// </summary>
    public class RemoveOrganizationLeadersOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserIds")]
        public object UserIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", OrganizationId, dataContext);
            // An empty list is not allowed: blank input throws ValueNotNullOrEmpty.
            var userIds = await commandInstance.ResolveIntParamsAsync("UserIds", UserIds, dataContext, false);
           
            await dataContext.UserInfos.RemoveLeadersFromOrganizationAsync(orgNodeId, userIds);
            return new ExecuteResult();
        }
    }

    /// <summary>
    /// Set version, which passes the whole list to SetLeadersToOrganizationAsync.
    /// </summary>
    public class SetOrganizationLeadersOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserIds")]
        public object UserIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", OrganizationId, dataContext);
            var userIds = await commandInstance.ResolveIntParamsAsync("UserIds", UserIds, dataContext, false);
            await dataContext.UserInfos.SetLeadersToOrganizationAsync(orgNodeId, userIds);
            return new ExecuteResult();
        }
    }

    /// <summary>
    /// Add version, which passes the listed users to AddLeadersToOrganizationAsync.
    /// </summary>
    public class AddOrganizationLeadersOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_UserIds")]
        public object UserIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId", OrganizationId, dataContext);
            var userIds = await commandInstance.ResolveIntParamsAsync("UserIds", UserIds, dataContext, false);
            await dataContext.UserInfos.AddLeadersToOrganizationAsync(orgNodeId, userIds);
            return new ExecuteResult();
        }
    }
}
