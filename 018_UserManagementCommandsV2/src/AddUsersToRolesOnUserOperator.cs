/*
 * Adds a set of users to a set of roles in one call. OperateAsync resolves the user names as
 * strings and the role IDs as integers from their formulas. It passes both lists to
 * UserInfos.AddUsersToRolesAsync and returns an empty result.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

[ResourcesDescription("Operator_Description_AddUsersToRoles")]
public class AddUsersToRolesOnUserOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_RoleIds")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object RoleIds { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        var users = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);
        // The last argument is false here, as it is for the names. SetRolesForUsersOperator passes
        // true for its optional RoleIds.
        var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, false);
        // The server call takes role IDs first, then users.
        await dataContext.UserInfos.AddUsersToRolesAsync(roleIds, users);
        return new ExecuteResult();
    }
}
