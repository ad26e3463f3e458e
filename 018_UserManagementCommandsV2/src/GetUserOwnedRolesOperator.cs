/*
 * Looks up the roles that GetRolesOfUserOwnedPermissionsAsync returns for one user and stores them
 * in a command parameter as one comma-joined string. OperateAsync writes that string under the
 * name held in OwnedRoles. GetGenerateParams declares the same name as a generated parameter, so
 * the writer and the declaration must use one property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Forguncy.Commands;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ResourcesDescriptionAttribute = UserManagementCommandsV2.ResourcesDescriptionAttribute;

namespace UserManagementCommandsV2;

[ResourcesDescription("Operator_Description_GetUserOwnedRoles")]
public class GetUserOwnedRolesOperator : ObjectPropertyBase, ICommandOperator, IContainsResultOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("UserManagement_UserName")]
    public object UserName { get; set; }

    [Required]
    [ResultToProperty]
    [ResourcesDisplayName("UserManagementCommand_ReturnOwnedRoles")]
    [ResourcesDescription("UserManagementCommand_OwnedRoles_Description")]
    public string OwnedRoles { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext,
        CommandBase commandInstance)
    {
        string username = await commandInstance.ResolveNotNullStrParamAsync(nameof(UserName), UserName, dataContext);
        var roles = await dataContext.UserInfos.GetRolesOfUserOwnedPermissionsAsync(username);
        // A blank parameter name skips the write, but the lookup has already run by then. For
        // roles Admin and Editor the stored value is "Admin,Editor". With no roles it is an empty
        // string.
        if (!string.IsNullOrWhiteSpace(OwnedRoles))
        {
            dataContext.Parameters[OwnedRoles] = string.Join(',', roles);
        }

        return new ExecuteResult();
    }

    public IEnumerable<GenerateParam> GetGenerateParams()
    {
        // Yields one normal parameter named by OwnedRoles, even when that name is blank.
        yield return new GenerateNormalParam { ParamName = OwnedRoles };
    }
}
