/*
 * Logs out the current user by passing the execution context's Context to the user-info store's
 * LogoutAsync. It has no configurable properties and returns an empty result after the call.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  public class LogoutOperator : ObjectPropertyBase, ICommandOperator
  {
    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      await dataContext.UserInfos.LogoutAsync(dataContext.Context);
      return new ExecuteResult();
    }
  }
}
