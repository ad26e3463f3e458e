/*
 * Sets a node's users and their roles. The node comes from the resolved execute mode, and the user
 * and role ids come from the command infos UserMappingOperatorBase resolves. NodeId must be set,
 * because Value throws on null.
 */
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class SetUsersForOrganizationsOperator : UserMappingOperatorBase, ICommandOperator
    {
        protected override async  Task OperateAsync(IServerCommandExecuteContext dataContext, ICommandInfos commandInfos,ExecuteModeBase executeMode)
        {
            await dataContext.UserInfos.SetUsersToOrganizationAsync(executeMode.NodeId.Value, commandInfos.UserIds.ToList(), commandInfos.RoleIds.ToList());
        }
    }
}
