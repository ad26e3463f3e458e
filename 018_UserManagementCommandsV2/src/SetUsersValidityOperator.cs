/*
 * Sets the validity flag for a collection of users. OperateAsync resolves the names and one
 * boolean, then calls UserInfos.SetUsersValidityAsync once, so every listed user gets the same
 * value.
 */
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

public class SetUsersValidityOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object UserNames { get; set; }

    /// <summary>
    /// IsValid has no [Required], so it may be left empty. How an empty formula resolves is up to
    /// ResolveBoolParamAsync.
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_IsValid")]
    public object IsValid { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        var users = await commandInstance.ResolveStrParamsAsync(nameof(UserNames), UserNames, dataContext, false);
        var isValid = await commandInstance.ResolveBoolParamAsync(nameof(IsValid), IsValid, dataContext);
        await dataContext.UserInfos.SetUsersValidityAsync(users, isValid);
        return new ExecuteResult();
    }
}
