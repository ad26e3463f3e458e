/*
 * Adds users with roles to a node. The node comes from the resolved execute mode, and the user and
 * role ids come from the command infos that UserMappingOperatorBase builds. NodeId must be set,
 * because Value throws on null.
 */
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class AddUsersToOrganizationOnOrganizationOperator : UserMappingOperatorBase, ICommandOperator
    {
        protected override async  Task OperateAsync(IServerCommandExecuteContext dataContext, ICommandInfos commandInfos,ExecuteModeBase executeMode)
        {
            await dataContext.UserInfos.AddUsersToOrganizationAsync(executeMode.NodeId.Value, commandInfos.UserIds.ToList(), commandInfos.RoleIds.ToList());
        }
    }
}
