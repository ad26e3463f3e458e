/*
 * Resolves role IDs, organization IDs and an optional sub-organization flag from formula
 * properties, then hands all three to the user-info store in one call that adds the organizations
 * to the roles. Both ID lists are Required and resolved with the final argument false, as in the
 * other Add and Remove operators. The method returns an empty ExecuteResult once the store call
 * finishes.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_AddOrganizationsToRoles")]
  public class AddOrganizationsToRolesOnRoleOperator : ObjectPropertyBase, ICommandOperator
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
    /// 组织机构ID
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_OrgNodeIds")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object OrganizationIds { get; set; }

    /// <summary>
    /// 是否应用于子节点
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_IsEffectedForSubOrgNodes")]
    public object IsEffectedForSubOrganizations { get; set; }

    /// <summary>
    /// The three properties are resolved one after another before the store is touched, so if any
    /// resolution throws, the store is never called.
    /// </summary>
    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, false);
      var organizationIds = await commandInstance.ResolveIntParamsAsync(nameof(OrganizationIds), OrganizationIds, dataContext, false);
      // The nullable result is passed on unchanged, unlike LoginOperator and
      // MoveRoleOrFolderOperator, which collapse their flags with GetValueOrDefault.
      var isEffectedForSubOrganizations = await commandInstance.ResolveNullableBoolParamAsync(nameof(IsEffectedForSubOrganizations), IsEffectedForSubOrganizations, dataContext);
      await dataContext.UserInfos.AddOrganizationsToRolesAsync(roleIds, organizationIds, isEffectedForSubOrganizations);
      return new ExecuteResult();
    }
  }
}
