/*
 * Links organization nodes to roles in three ways: add, remove and replace. Each operator resolves
 * its formula properties into integer id collections, plus an optional flag in the add and set
 * cases, then makes one UserInfos call, and none keeps state. In the set operator RoleIds is not
 * required and is resolved with an extra true argument. In every operator the argument order must
 * match the UserInfos signature rather than the property order.
 */
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.CodeDom;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    /// <summary>
    /// The flag property in this operator is optional, so it carries no [Required] and is resolved
    /// as a nullable bool.
    /// </summary>
    [ResourcesDescription("Operator_Description_AddOrganizationsToRolesOnOrganization")]
    public class AddOrganizationsToRolesOnOrganizationOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("RoleManagement_RoleId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object RoleIds { get; set; }

        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("RoleManagement_IsEffectedForSubOrgNodes")]
        public object IsEffectedForSubOrganizations { get; set; }

        /// <summary>
        /// Resolves the ids first and the flag last, and only then writes, so an exception during
        /// any resolution leaves the role links untouched by this operator.
        /// </summary>
        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationIds = await commandInstance.ResolveIntParamsAsync("OrganizationIds", this.OrganizationIds, dataContext);
            var roleIds = await commandInstance.ResolveIntParamsAsync("RoleIds", this.RoleIds, dataContext);
            // The nullable result goes to UserInfos without being defaulted to true or false.
            var isEffectedForSubOrganizations = await commandInstance.ResolveNullableBoolParamAsync("IsEffectedForSubOrganizations", this.IsEffectedForSubOrganizations, dataContext);

            // Role ids are passed before organization ids, the reverse of the property order.
            // Swapping them would link the wrong ids with no error from this code.
            await dataContext.UserInfos.AddOrganizationsToRolesAsync(roleIds, organizationIds, isEffectedForSubOrganizations);

            return new ExecuteResult();
        }
    }

    [ResourcesDescription("Operator_Description_RemoveOrganizationsFromRoles")]
    public class RemoveOrganizationsFromRolesOnOrganizationOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationIds { get; set; }

        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("RoleManagement_RoleId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object RoleIds { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationIds = await commandInstance.ResolveIntParamsAsync("OrganizationIds", this.OrganizationIds, dataContext);
            var roleIds = await commandInstance.ResolveIntParamsAsync("RoleIds", this.RoleIds, dataContext);

            // Uses the same reversed order as the add operator: role ids first, then organization
            // ids.
            await dataContext.UserInfos.RemoveOrganizationsFromRolesAsync(roleIds, organizationIds);

            return new ExecuteResult();
        }
    }

    [ResourcesDescription("Operator_Description_SetRolesForOrganizations")]
    public class SetRolesForOrganizationsOperator : ObjectPropertyBase, ICommandOperator
    {
        [Required]
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("OrganizationManagement_OrgNodeId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object OrganizationIds { get; set; }

        /// <summary>
        /// This property is not marked [Required], unlike RoleIds in the other two operators, and
        /// it is the one collection in this file resolved with an extra true argument.
        /// </summary>
        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("RoleManagement_RoleId")]
        [ResourcesDescription("UserManagement_CollectionParam_Description")]
        public object RoleIds { get; set; }

        [FormulaProperty(CanSelectResource = false)]
        [ResourcesDisplayName("RoleManagement_IsEffectedForSubOrgNodes")]
        public object IsEffectedForSubOrganizations { get; set; }

        public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
        {
            var organizationIds = await commandInstance.ResolveIntParamsAsync("OrganizationIds", this.OrganizationIds, dataContext);
            var roleIds = await commandInstance.ResolveIntParamsAsync("RoleIds", this.RoleIds, dataContext, true);
            var isEffectedForSubOrganizations = await commandInstance.ResolveNullableBoolParamAsync("IsEffectedForSubOrganizations", this.IsEffectedForSubOrganizations, dataContext);

            // Here organization ids come first and role ids second, unlike the add and remove
            // calls in this file.
            await dataContext.UserInfos.SetRolesForOrganizationsAsync(organizationIds, roleIds, isEffectedForSubOrganizations);

            return new ExecuteResult();
        }
    }
}
