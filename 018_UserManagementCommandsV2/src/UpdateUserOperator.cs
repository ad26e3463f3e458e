/*
 * Updates an existing user's email, full name and extended properties. OperateAsync resolves the
 * user name first. It reads full name and email only under Forguncy authentication and passes null
 * otherwise. It then builds a name-to-value map from the extended property rows and calls
 * UserInfos.UpdateUserAsync once. Unlike AddUserOperator, it sets no password and returns no error
 * result for repeated property names.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

public class UpdateUserOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    public object UserName { get; set; }

    [FormulaProperty(CanSelectResource = false)]
    [WindowsIgnoreProperty]
    [ResourcesDisplayName("UserManagement_FullName")]
    public object FullName { get; set; }

    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_Email")]
    public object Email { get; set; }

    [ListProperty]
    [ResourcesDisplayName("UserManagement_ExtendedProperties")]
    public List<ExtendedPropertyDto> ExtendedProperties { get; set; } = new List<ExtendedPropertyDto>();

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        string userName = await commandInstance.ResolveNotNullStrParamAsync(nameof(UserName), UserName, dataContext);
        // Full name is evaluated directly, so a null formula result passes through as null.
        string fullName = dataContext.UserInfos.AuthenticationMode == GrapeCity.Forguncy.ServerApi.AuthMode.Forguncy
            ? (await dataContext.EvaluateFormulaAsync(FullName))?.ToString()
            : null;
        // Email has no [Required] here, yet under Forguncy authentication it still goes through
        // ResolveNotNullStrParamAsync.
        string email = dataContext.UserInfos.AuthenticationMode == GrapeCity.Forguncy.ServerApi.AuthMode.Forguncy
            ? await commandInstance.ResolveNotNullStrParamAsync(nameof(Email), Email, dataContext)
            : null;

        Dictionary<string, string> extendedProperties = new Dictionary<string, string>();
        // There is no duplicate check here. If two rows share a Name, Dictionary.Add throws
        // ArgumentException instead of returning an ExecuteResult.
        foreach (var extendedProperty in ExtendedProperties)
        {
            string value = (await dataContext.EvaluateFormulaAsync(extendedProperty.Value))?.ToString();
            extendedProperties.Add(extendedProperty.Name, value);
        }
        await dataContext.UserInfos.UpdateUserAsync(userName, email, fullName, extendedProperties);
        return new ExecuteResult();
    }
}
