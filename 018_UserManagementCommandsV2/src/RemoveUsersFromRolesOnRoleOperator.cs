/*
 * Removes the listed users from the listed roles. A Required integer list of role IDs and a
 * Required string list of user names are resolved, then passed together to
 * RemoveUsersFromRolesAsync, and an empty result is returned.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  public class RemoveUsersFromRolesOnRoleOperator : ObjectPropertyBase, ICommandOperator
  {
    /// <summary>
    /// 角色ID
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_RoleId")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object RoleIds { get; set; }

    /// <summary>
    /// 用户名
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, false);
      // Names use the string-list resolver, so they reach the store as text rather than IDs.
      var userNames = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);

      await dataContext.UserInfos.RemoveUsersFromRolesAsync(roleIds, userNames);
      return new ExecuteResult();
    }
  }
}
