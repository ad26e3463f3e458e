/*
 * Moves one organization node under a new parent. Both ids are required integers resolved through
 * CommandBase.ResolveIntParamAsync, so "12" and "4" move node 12 under node 4. Blank or
 * non-numeric text throws before MoveOrganizationAsync runs, and ExecuteAsync turns it into an
 * error result.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class MoveOrganizationOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        public object OrganizationId { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_ParentOrgNodeId")]
        public object ParentOrganizationId { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var orgNodeId = await commandInstance.ResolveIntParamAsync("OrganizationId",OrganizationId, dataContext);
            // The parent is resolved only after the node id has parsed, so the node's error is
            // reported first.
            var parentOrgNodeId = await commandInstance.ResolveIntParamAsync("ParentOrganizationId",ParentOrganizationId, dataContext);

            await dataContext.UserInfos.MoveOrganizationAsync(orgNodeId, parentOrgNodeId);
            return new ExecuteResult();
        }
    }
}
