/*
 * Defines the contract each operator here implements: OperateAsync runs one user-management
 * action, given the server context and the calling command.
 */
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2;

public interface ICommandOperator
{
    Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance);
}
