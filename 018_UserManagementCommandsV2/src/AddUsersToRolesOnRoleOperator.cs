/*
 * Resolves a list of role IDs and a list of user names, then asks the user-info store to add the
 * listed users to the listed roles in one call. Both lists are Required and resolved with the
 * final argument false, and an empty result is returned afterwards.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  public class AddUsersToRolesOnRoleOperator : ObjectPropertyBase, ICommandOperator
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
      // User names go through the string-list resolver rather than the integer one, so they reach
      // the store as text, not as IDs.
      var userNames = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);

      // Both lists are fully resolved before this call, so a throw from either resolver leaves the
      // store untouched.
      await dataContext.UserInfos.AddUsersToRolesAsync(roleIds, userNames);
      return new ExecuteResult();
    }
  }
}
