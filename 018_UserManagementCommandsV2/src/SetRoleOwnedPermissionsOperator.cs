/*
 * Sets a role's inherited permissions, using the same inputs as the Add and Remove permission
 * operators. An inheritance type is mapped to OwnedPermissionType, one role ID and a list of owned
 * role IDs are resolved, and all are sent to SetRoleOwnedPermissionsAsync with the type as int.
 * The difference is that OwnedRoleIds is optional here and is resolved with the final argument
 * true.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_SetRoleOwnedPermissions")]
  public class SetRoleOwnedPermissionsOperator : ObjectPropertyBase, ICommandOperator
  {
    /// <summary>
    /// 继承类型
    /// </summary>
    [Required]
    [SRFormulaProperty(SRRecommendedValues = nameof(Resource.RoleManagement_InheritedTypes), SupportParameters = false)]
    [ResourcesDisplayName("RoleManagement_InheritedType")]
    [ResourcesDescription("RoleManagement_InheritedTypeDescription")]
    public object InheritedType { get; set; }

    /// <summary>
    /// 角色ID
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_RoleId")]
    public object RoleId { get; set; }

    /// <summary>
    /// 继承角色ID
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_OwnedRoleIds")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object OwnedRoleIds { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var type = commandInstance.ResolveEnumValueByResource<OwnedPermissionType>(nameof(InheritedType), (await dataContext.EvaluateFormulaAsync(InheritedType))?.ToString());
      var roleId = await commandInstance.ResolveIntParamAsync(nameof(RoleId), RoleId, dataContext);
      // The true argument pairs with OwnedRoleIds having no Required attribute; the Add and Remove
      // versions pass false.
      var ownedRoleIds = await commandInstance.ResolveIntParamsAsync(nameof(OwnedRoleIds), OwnedRoleIds, dataContext, true);
      // As in the sibling operators, the cast sends the enum's numeric value to the store.
      await dataContext.UserInfos.SetRoleOwnedPermissionsAsync(roleId, ownedRoleIds, (int)type);
      return new ExecuteResult();
    }
  }
}
