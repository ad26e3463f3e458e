/*
 * Sets the users of the given roles. It resolves a Required list of role IDs and an optional list
 * of user names, then passes both to SetUsersForRolesAsync. UserNames has no Required attribute
 * and is resolved with the final argument true. AddUsersToRolesOnRoleOperator and
 * RemoveUsersFromRolesOnRoleOperator require it and pass false.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_SetUsersForRoles")]
  public class SetUsersForRolesOperator : ObjectPropertyBase, ICommandOperator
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
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, false);
      var userNames = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, true);

      // The store is called once, after both lists have been resolved in full.
      await dataContext.UserInfos.SetUsersForRolesAsync(roleIds, userNames);
      return new ExecuteResult();
    }
  }
}
