/*
 * Removes inherited permissions between roles, mirroring AddRoleOwnedPermissionsOperator. It
 * resolves an OwnedPermissionType from the selected inheritance-type text, one role ID and a
 * Required list of owned role IDs. It then calls RemoveRoleOwnedPermissionsAsync with the type
 * passed as its integer value and returns an empty result.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_RemoveRoleOwnedPermissions")]
  public class RemoveRoleOwnedPermissionsOperator : ObjectPropertyBase, ICommandOperator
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
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_OwnedRoleIds")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object OwnedRoleIds { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      // The formula result becomes a string (null stays null) and is matched against the names in
      // the RoleManagement_InheritedTypes resource, which selects the enum member.
      var type = commandInstance.ResolveEnumValueByResource<OwnedPermissionType>(nameof(InheritedType), (await dataContext.EvaluateFormulaAsync(InheritedType))?.ToString());
      var roleId = await commandInstance.ResolveIntParamAsync(nameof(RoleId), RoleId, dataContext);
      var ownedRoleIds = await commandInstance.ResolveIntParamsAsync(nameof(OwnedRoleIds), OwnedRoleIds, dataContext, false);
      // The cast sends the enum's numeric value, so renumbering OwnedPermissionType changes what
      // the store receives.
      await dataContext.UserInfos.RemoveRoleOwnedPermissionsAsync(roleId, ownedRoleIds, (int)type);
      return new ExecuteResult();
    }
  }
}
