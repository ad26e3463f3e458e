/*
 * Assigns roles to users through a single UserInfos.SetRolesForUsersAsync call. OperateAsync
 * resolves the user names as strings and the role IDs as integers, then returns an empty result.
 * The role ID list is optional here.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

[ResourcesDescription("Operator_Description_SetRolesForUsers")]
public class SetRolesForUsersOperator: ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    /// <summary>
    /// This property has no [Required], unlike RoleIds in the add and remove operators.
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_RoleIds")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object RoleIds { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        var users = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);
        // Passes true as the last argument, matching the optional RoleIds property.
        var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(RoleIds), RoleIds, dataContext, true);
        // Users come first here, then role IDs, which is the reverse of AddUsersToRolesAsync.
        await dataContext.UserInfos.SetRolesForUsersAsync(users, roleIds);
        return new ExecuteResult();
    }
}
