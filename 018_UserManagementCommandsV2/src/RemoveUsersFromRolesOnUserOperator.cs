/*
 * Removes a set of users from a set of roles in one call. OperateAsync resolves the user names as
 * strings and the role IDs as integers from their formulas. It passes both lists to
 * UserInfos.RemoveUsersFromRolesAsync and returns an empty result.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

[ResourcesDescription("Operator_Description_RemoveUsersFromRoles")]
public class RemoveUsersFromRolesOnUserOperator: ObjectPropertyBase, ICommandOperator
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
        // The last argument is false, as for the user names; RoleIds is [Required] here.
        var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, false);
        // Role IDs come first, then users, matching the add call.
        await dataContext.UserInfos.RemoveUsersFromRolesAsync(roleIds, users);
        return new ExecuteResult();
    }
}
