/*
 * Removes a set of users from a set of organizations in one call. OperateAsync resolves the user
 * names as strings and the organization IDs as integers from their formulas. It passes both lists
 * to UserInfos.RemoveUsersFromOrganizationsAsync and returns an empty result.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

[ResourcesDescription("Operator_Description_RemoveUsersFromOrganizations")]
public class RemoveUsersFromOrganizationsOnUserOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_OrgNodeIds")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object OrganizationIds { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        var users = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);
        // The last argument is false, as in AddUsersToOrganizationsOnUserOperator, since both
        // properties here are [Required].
        var organizationIds =
            await commandInstance.ResolveIntParamsAsync(nameof(OrganizationIds), OrganizationIds, dataContext, false);
        // Same argument order as the add call: organization IDs first, then users.
        await dataContext.UserInfos.RemoveUsersFromOrganizationsAsync(organizationIds, users);
        return new ExecuteResult();
    }
}
