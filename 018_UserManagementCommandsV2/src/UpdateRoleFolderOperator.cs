/*
 * Updates a role folder. It resolves the folder's integer ID, its name through
 * ResolveNotNullStrParamAsync, and an optional parent folder ID. It then passes all three to
 * UpdateRoleFolderAsync and returns an empty result.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  public class UpdateRoleFolderOperator : ObjectPropertyBase, ICommandOperator
  {
    /// <summary>
    /// 文件夹ID
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_FolderId")]
    public object FolderId { get; set; }

    /// <summary>
    /// 文件夹名称
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_FolderName")]
    public object FolderName { get; set; }

    /// <summary>
    /// 上级文件夹ID
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_ParentFolderId")]
    public object ParentFolderId { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      // FolderId is Required and uses the non-nullable int resolver, whereas ParentFolderId lacks
      // Required and uses the nullable resolver two lines below.
      var folderId = await commandInstance.ResolveIntParamAsync(nameof(FolderId), FolderId, dataContext);
      var folderName = await commandInstance.ResolveNotNullStrParamAsync(nameof(FolderName), FolderName, dataContext);
      // The nullable parent ID is passed on as is, so a null result reaches the store unchanged.
      var parentFolderId = await commandInstance.ResolveNullableIntParamAsync(nameof(ParentFolderId), ParentFolderId, dataContext);
      await dataContext.UserInfos.UpdateRoleFolderAsync(folderId, folderName, parentFolderId);
      return new ExecuteResult();
    }
  }
}
