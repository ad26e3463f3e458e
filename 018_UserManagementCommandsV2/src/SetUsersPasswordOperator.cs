/*
 * Gives every user in a name collection the same password. OperateAsync resolves the names and one
 * password string, then calls UserInfos.SetUsersPasswordAsync once with both.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

public class SetUsersPasswordOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_Password")]
    public object Password { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        var users = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);
        // Password goes through ResolveNotNullStrParamAsync, while the names are resolved as a
        // collection.
        var password = await commandInstance.ResolveNotNullStrParamAsync(nameof(Password), Password, dataContext);
        await dataContext.UserInfos.SetUsersPasswordAsync(users, password);
        return new ExecuteResult();
    }
}
