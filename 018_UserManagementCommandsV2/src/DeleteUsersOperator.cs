/*
 * Deletes users whose names come from a formula. OperateAsync resolves the name collection, passes
 * it to UserInfos.DeleteUsersAsync, and returns an empty result once that call completes.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

public class DeleteUsersOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        var users = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);
        // The whole list goes to the server API in one call; no per-user check happens here.
        await dataContext.UserInfos.DeleteUsersAsync(users);
        return new ExecuteResult();
    }
}
