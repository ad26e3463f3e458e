/*
 * Removes users with roles from a node. The node comes from the resolved execute mode, and the
 * user and role ids come from the command infos built by UserMappingOperatorBase. NodeId must be
 * set, because Value throws on null.
 */
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using GrapeCity.Forguncy.ServerApi;

namespace UserManagementCommandsV2
{
    public class RemoveUsersFromOrganizationOnOrganizationOperator : UserMappingOperatorBase, ICommandOperator
    {
        protected override async  Task OperateAsync(IServerCommandExecuteContext dataContext, ICommandInfos commandInfos,ExecuteModeBase executeMode)
        {
            await dataContext.UserInfos.RemoveUsersFromOrganizationAsync(executeMode.NodeId.Value, commandInfos.UserIds.ToList(), commandInfos.RoleIds.ToList());
        }
    }
}
