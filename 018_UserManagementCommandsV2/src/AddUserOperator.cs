/*
 * Creates one user account from formula inputs. OperateAsync resolves the user name first. It
 * reads full name, email and password only when the server uses Forguncy authentication. It then
 * builds a name-to-value map from the extended property rows and passes everything to
 * UserInfos.AddUserAsync. If two rows share an extended property name, the command returns an
 * error result before any user is added.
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

public class AddUserOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    public object UserName { get; set; }

    [FormulaProperty(CanSelectResource = false)]
    [WindowsIgnoreProperty]
    [ResourcesDisplayName("UserManagement_FullName")]
    public object FullName { get; set; }

    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [WindowsIgnoreProperty]
    [ResourcesDisplayName("UserManagement_Email")]
    public object Email { get; set; }

    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [WindowsIgnoreProperty]
    [ResourcesDisplayName("UserManagement_Password")]
    public object Password { get; set; }

    [ListProperty]
    [ResourcesDisplayName("UserManagement_ExtendedProperties")]
    public List<ExtendedPropertyDto> ExtendedProperties { get; set; } = new List<ExtendedPropertyDto>();

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        string userName = await commandInstance.ResolveNotNullStrParamAsync(nameof(UserName), UserName, dataContext);
        // Under any other authentication mode, full name, email and password are all passed as
        // null. Full name is evaluated directly, so a null formula result stays null. Email and
        // password go through ResolveNotNullStrParamAsync instead.
        string fullName = dataContext.UserInfos.AuthenticationMode == GrapeCity.Forguncy.ServerApi.AuthMode.Forguncy
            ? (await dataContext.EvaluateFormulaAsync(FullName))?.ToString()
            : null;
        string email = dataContext.UserInfos.AuthenticationMode == GrapeCity.Forguncy.ServerApi.AuthMode.Forguncy
            ? await commandInstance.ResolveNotNullStrParamAsync(nameof(Email), Email, dataContext)
            : null;
        string password = dataContext.UserInfos.AuthenticationMode == GrapeCity.Forguncy.ServerApi.AuthMode.Forguncy
            ? await commandInstance.ResolveNotNullStrParamAsync(nameof(Password), Password, dataContext)
            : null;
        Dictionary<string, string> extendedProperties = new Dictionary<string, string>();
        foreach (var extendedProperty in ExtendedProperties)
        {
            // This check runs before the row's formula is evaluated. For example, with two rows
            // both named Dept, the second row returns ErrCode 500 with a message naming Dept, and
            // AddUserAsync is never called.
            if (extendedProperties.ContainsKey(extendedProperty.Name))
            {
                return new ExecuteResult
                {
                    ErrCode = 500,
                    Message = string.Format(Resource.UserManagement_ExtendedProperties_Error, extendedProperty.Name)
                };
            }
            // A formula that yields null stores null under that key; the key is not skipped.
            string value = (await dataContext.EvaluateFormulaAsync(extendedProperty.Value))?.ToString();
            extendedProperties.Add(extendedProperty.Name, value);
        }
        // All values are resolved before this single call, so a failure in any earlier step leaves
        // no user created by this method.
        await dataContext.UserInfos.AddUserAsync(userName, password, email, fullName, extendedProperties);
        return new ExecuteResult();
    }
}
