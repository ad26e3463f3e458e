/*
 * Sets the organizations of the given roles, passing role IDs, organization IDs and the optional
 * sub-organization flag to SetOrganizationsForRolesAsync in one call. Here OrganizationIds has no
 * Required attribute and is resolved with the final argument true. The Add and Remove organization
 * operators mark it Required and pass false.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_SetOrganizationsForRoles")]
  public class SetOrganizationsForRolesOperator : ObjectPropertyBase, ICommandOperator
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

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, false);
      // The true argument is this call's only difference from the Add operator, and it pairs with
      // the missing Required attribute on OrganizationIds.
      var organizationIds = await commandInstance.ResolveIntParamsAsync(nameof(OrganizationIds), OrganizationIds, dataContext, true);
      // The nullable flag is passed unchanged, so the store receives null whenever the resolver
      // returns null.
      var isEffectedForSubOrganizations = await commandInstance.ResolveNullableBoolParamAsync(nameof(IsEffectedForSubOrganizations), IsEffectedForSubOrganizations, dataContext);
      await dataContext.UserInfos.SetOrganizationsForRolesAsync(roleIds, organizationIds, isEffectedForSubOrganizations);
      return new ExecuteResult();
    }
  }
}
