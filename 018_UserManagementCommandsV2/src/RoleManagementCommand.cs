/*
 * Runs role and role-folder administration as a command whose OperationType holds the number of a
 * RoleOperationType. The designer's RoleCommandOperatorProvider turns that number into one
 * operator object, and that object's properties hold formulas edited at design time. At run time
 * the operator evaluates those formulas through the execute context, using the command instance's
 * resolve helpers to check and convert them, then calls the matching role method on
 * dataContext.UserInfos. Operators that create a role or folder write the new id into a parameter
 * whose name the user picks, and announce that parameter through GetGenerateParams.
 */
namespace UserManagementCommandsV2;

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

[Designer("UserManagementCommandsV2.RoleManagementCommandDesigner, UserManagementCommandsV2")]
[Icon("pack://application:,,,/UserManagementCommandsV2;component/Resources/role.png")]
[ResourcesCategory("UserManagementCommand_Title")]
[OrderWeight(200)]
public class RoleManagementCommand : CommandBase
{
    [Required]
    [ResourcesDisplayName("RoleManagement_OperationType")]
    public override string OperationType { get; set; }
    
    /// <summary>
    /// Builds the caption shown for the command: the category plus the operation's name, or the
    /// bare category when OperationType is not an integer.
    /// </summary>
    public override string ToString()
    {
        if (int.TryParse(this.OperationType, out var type))
        {
            // The position of the matching enum value, not its number, picks the text, so the
            // '|'-separated resource list must follow the enum's declaration order. For example,
            // if the parsed number matches the third declared member, index stops at 2 and the
            // third entry of the list is shown.
            var values = Enum.GetValues<RoleOperationType>();
            var index = 0;
            for (; index < values.Length; index++)
            {
                if ((int) values[index] == type)
                {
                    break;
                }
            }
            var op = Resource.RoleManagement_OperationTypes.Split('|')[index];
            return $"{Resource.RoleManagement_Category}: {op}";
        }
        else
        {
            return Resource.RoleManagement_Category;
        }
    }
}

public class RoleCommandOperatorProvider : ICommandOperatorProvider
{
    public ICommandOperator GetCommandOperator(string type)
    {
        // A type string that does not resolve to a RoleOperationType gives null here rather than
        // an exception.
        if (!this.TryResolveEnumParam<RoleOperationType>(type, out var operationType))
        {
            return null;
        }
        
        // Each call builds a fresh operator for the listed operations; a resolved value missing
        // from this list throws NotSupportedException carrying the value's name.
        return operationType switch
        {
            RoleOperationType.AddRole => new AddRoleOperator(),
            RoleOperationType.UpdateRole => new UpdateRoleOperator(),
            RoleOperationType.DeleteRoles => new DeleteRolesOperator(),
            
            RoleOperationType.AddRoleFolder => new AddRoleFolderOperator(),
            RoleOperationType.UpdateRoleFolder => new UpdateRoleFolderOperator(),
            RoleOperationType.DeleteRoleFolders => new DeleteRoleFoldersOperator(),
            RoleOperationType.MoveRoleOrFolder => new MoveRoleOrFolderOperator(),

            RoleOperationType.AddRoleOwnedPermissions => new AddRoleOwnedPermissionsOperator(),
            RoleOperationType.RemoveRoleOwnedPermissions => new RemoveRoleOwnedPermissionsOperator(),
            RoleOperationType.SetRoleOwnedPermissions => new SetRoleOwnedPermissionsOperator(),
            
            RoleOperationType.AddUsersToRoles => new AddUsersToRolesOnRoleOperator(),
            RoleOperationType.RemoveUsersFromRoles => new RemoveUsersFromRolesOnRoleOperator(),
            RoleOperationType.SetUsersForRoles => new SetUsersForRolesOperator(),
            
            RoleOperationType.AddOrganizationsToRoles => new AddOrganizationsToRolesOnRoleOperator(),
            RoleOperationType.RemoveOrganizationsFromRoles => new RemoveOrganizationsFromRolesOnRoleOperator(),
            RoleOperationType.SetOrganizationsForRoles => new SetOrganizationsForRolesOperator(),
            _ => throw new NotSupportedException(operationType.ToString())
        };
    }
}

public class RoleManagementCommandDesigner : CommandDesignerBase
{
    /// <summary>
    /// Every tag is yielded in both lower and upper case.
    /// </summary>
    public override System.Collections.Generic.IEnumerable<string> GetSearchTags()
    {
        yield return "role";
        yield return "ROLE";
        yield return "management";
        yield return "MANAGEMENT";
        yield return "v2";
        yield return "V2";
    }

    /// <summary>
    /// Created once per designer instance and reused for every operator lookup made through it.
    /// </summary>
    protected override ICommandOperatorProvider OperatorProvider { get; } = new RoleCommandOperatorProvider();
}

/// <summary>
/// Creates a role from a required name, an optional description and an optional parent folder id,
/// and can return the new role's id.
/// </summary>
public class AddRoleOperator : ObjectPropertyBase, ICommandOperator, IContainsResultOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_RoleName")]
    public object RoleName { get; set; }
    
    [FormulaProperty]
    [ResourcesDisplayName("RoleManagement_Description")]
    public object Description { get; set; }
    
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_ParentFolderId")]
    public object ParentFolderId { get; set; }
    
    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
        // The name must resolve to a non-null string, while ParentFolderId may resolve to null.
        var roleName = await commandInstance.ResolveNotNullStrParamAsync(nameof(this.RoleName), this.RoleName, dataContext);
        // Description skips the resolve helpers and is evaluated directly, so an empty formula
        // gives null with no validation.
        var description = (await dataContext.EvaluateFormulaAsync(this.Description))?.ToString();
        var parentFolderId = await commandInstance.ResolveNullableIntParamAsync(nameof(this.ParentFolderId), this.ParentFolderId, dataContext);

        // The id returned by AddRoleAsync is the value that gets stored in the user's parameter
        // below.
        var newId = await dataContext.UserInfos.AddRoleAsync(roleName, description, parentFolderId);

        // 因为新增由用户自己指定新的内存变量名，所以可能并不需要存储到内存变量
        if (!string.IsNullOrWhiteSpace(this.NewId))
        {
            dataContext.Parameters[this.NewId] = newId;
        }

        return new ExecuteResult();
    }

    /// <summary>
    /// Yields one entry named by the current NewId, so the designer can offer that parameter to
    /// later commands.
    /// </summary>
    public System.Collections.Generic.IEnumerable<GenerateParam> GetGenerateParams()
    {
        yield return new GenerateObjectParam()
        {
            ParamName = this.NewId,
            Description = Resource.UserManagementCommand_ReturnNewId_Description,
        };
    }

    /// <summary>
    /// Defaults to "newId"; leaving it blank or whitespace skips storing the id.
    /// </summary>
    [ResultToProperty]
    [DefaultValue("newId")]
    [ResourcesDisplayName("UserManagementCommand_ReturnNewId")]
    public string NewId { get; set; } = "newId";
}

/// <summary>
/// Updates a role's name, description and parent folder in a single call.
/// </summary>
public class UpdateRoleOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_RoleId")]
    public object RoleId { get; set; }

    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_RoleName")]
    public object RoleName { get; set; }
    
    [FormulaProperty]
    [ResourcesDisplayName("RoleManagement_Description")]
    public object Description { get; set; }
    
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_ParentFolderId")]
    public object ParentFolderId { get; set; }
    
    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
        // RoleId must resolve to an int, unlike ParentFolderId, which may be null.
        var roleId = await commandInstance.ResolveIntParamAsync(nameof(this.RoleId), this.RoleId, dataContext);
        var roleName = await commandInstance.ResolveNotNullStrParamAsync(nameof(this.RoleName), this.RoleName, dataContext);
        var description = (await dataContext.EvaluateFormulaAsync(this.Description))?.ToString();
        var parentFolderId = await commandInstance.ResolveNullableIntParamAsync(nameof(this.ParentFolderId), this.ParentFolderId, dataContext);
        
        // Description and parentFolderId are passed exactly as resolved, including null, so
        // UpdateRoleAsync decides what an empty value means.
        await dataContext.UserInfos.UpdateRoleAsync(roleId, roleName, description, parentFolderId);

        return new ExecuteResult();
    }
}

/// <summary>
/// Deletes several roles in one call.
/// </summary>
public class DeleteRolesOperator : ObjectPropertyBase, ICommandOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_RoleId")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object RoleIds { get; set; }
    
    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
        // RoleIds resolves to a collection of ints; the property's description tells users to
        // separate items with commas.
        var roleIds = await commandInstance.ResolveIntParamsAsync(nameof(this.RoleIds), this.RoleIds, dataContext);
        
        await dataContext.UserInfos.DeleteRolesAsync(roleIds);

        return new ExecuteResult();
    }
}

/// <summary>
/// Follows AddRoleOperator for role folders: the name is required, the parent folder is optional,
/// and the new id goes to the NewId parameter when one is named.
/// </summary>
public class AddRoleFolderOperator : ObjectPropertyBase, ICommandOperator, IContainsResultOperator
{
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_FolderName")]
    public object FolderName { get; set; }
    
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_ParentFolderId")]
    public object ParentFolderId { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
        // As with roles, the folder name must resolve to a non-null string, and a missing parent
        // folder id resolves to null.
        var folderName = await commandInstance.ResolveNotNullStrParamAsync(nameof(this.FolderName), this.FolderName, dataContext);
        var parentFolderId = await commandInstance.ResolveNullableIntParamAsync(nameof(this.ParentFolderId), this.ParentFolderId, dataContext);

        var newId = await dataContext.UserInfos.AddRoleFolderAsync(folderName, parentFolderId);

        // 因为新增由用户自己指定新的内存变量名，所以可能并不需要存储到内存变量
        if (!string.IsNullOrWhiteSpace(this.NewId))
        {
            dataContext.Parameters[this.NewId] = newId;
        }

        return new ExecuteResult();
    }
    
    /// <summary>
    /// Announces the same kind of NewId output parameter as AddRoleOperator, under the name
    /// currently set.
    /// </summary>
    public System.Collections.Generic.IEnumerable<GenerateParam> GetGenerateParams()
    {
        yield return new GenerateObjectParam()
        {
            ParamName = this.NewId,
            Description = Resource.UserManagementCommand_ReturnNewId_Description,
        };
    }

    [ResultToProperty]
    [DefaultValue("newId")]
    [ResourcesDisplayName("UserManagementCommand_ReturnNewId")]
    public string NewId { get; set; } = "newId";
}
