/*
 * Removes organizations from roles. It resolves two Required integer lists, role IDs and
 * organization IDs, passes them to the user-info store's RemoveOrganizationsFromRolesAsync and
 * returns an empty result. Unlike AddOrganizationsToRolesOnRoleOperator, it takes no
 * sub-organization flag.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_RemoveOrganizationsFromRolesOnRole")]
  public class RemoveOrganizationsFromRolesOnRoleOperator : ObjectPropertyBase, ICommandOperator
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

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, false);
      var organizationIds = await commandInstance.ResolveIntParamsAsync(nameof(OrganizationIds), OrganizationIds, dataContext, false);
      // Arguments go roles first and organizations second, the same order the Add counterpart
      // uses.
      await dataContext.UserInfos.RemoveOrganizationsFromRolesAsync(roleIds, organizationIds);
      return new ExecuteResult();
    }
  }
}
