/*
 * Adds inherited ("owned") permissions between roles. It maps the chosen inheritance-type text to
 * an OwnedPermissionType, resolves one role ID and a list of owned role IDs, and passes them to
 * the user-info store with the type converted to its integer value. The Remove and Set permission
 * operators share this shape and differ in the store method they call; Set also differs in how it
 * treats the list.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_AddRoleOwnedPermissions")]
  public class AddRoleOwnedPermissionsOperator : ObjectPropertyBase, ICommandOperator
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
      // The formula is evaluated and turned into a string, with null staying null. It is then
      // matched against the names listed in the RoleManagement_InheritedTypes resource.
      var type = commandInstance.ResolveEnumValueByResource<OwnedPermissionType>(nameof(InheritedType), (await dataContext.EvaluateFormulaAsync(InheritedType))?.ToString());
      var roleId = await commandInstance.ResolveIntParamAsync(nameof(RoleId), RoleId, dataContext);
      var ownedRoleIds = await commandInstance.ResolveIntParamsAsync(nameof(OwnedRoleIds), OwnedRoleIds, dataContext, false);
      // The cast sends the enum's numeric value, so renumbering OwnedPermissionType changes the
      // number the store receives.
      await dataContext.UserInfos.AddRoleOwnedPermissionsAsync(roleId, ownedRoleIds, (int)type);
      return new ExecuteResult();
    }
  }
}
