/*
 * Assigns organizations to users through a single UserInfos.SetOrganizationsForUsersAsync call.
 * OperateAsync resolves the user names as strings and the organization IDs as integers, then
 * returns an empty result. Unlike the add and remove operators, the ID list here is optional.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

[ResourcesDescription("Operator_Description_SetOrganizationsForUsers")]
public class SetOrganizationsForUsersOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    /// <summary>
    /// Unlike UserNames, this property has no [Required], so it may be left empty.
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_OrgNodeIds")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object OrganizationIds { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        var users = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);
        // Passes true as the last argument, unlike the required lists in the add and remove
        // operators.
        var organizationIds =
            await commandInstance.ResolveIntParamsAsync(nameof(OrganizationIds), OrganizationIds, dataContext, true);
        // Users come first here, then organization IDs, which is the reverse of the add and remove
        // calls.
        await dataContext.UserInfos.SetOrganizationsForUsersAsync(users, organizationIds);
        return new ExecuteResult();
    }
}
