/*
 * Removes organizations from roles. The subject node comes from the resolved execute mode, and the
 * node and role ids come from the command infos that UserMappingOperatorBase resolves first.
 * NodeId must be set, because Value throws on null.
 */
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class RemoveOrganizationsFromRolesOnOrganizationOperator : UserMappingOperatorBase, ICommandOperator
    {
        protected override async  Task OperateAsync(IServerCommandExecuteContext dataContext, ICommandInfos commandInfos,ExecuteModeBase executeMode)
        {
            await dataContext.UserInfos.RemoveOrganizationsFromRolesAsync(executeMode.NodeId.Value, commandInfos.NodeIds.ToList(), commandInfos.RoleIds.ToList());
        }
    }
}
