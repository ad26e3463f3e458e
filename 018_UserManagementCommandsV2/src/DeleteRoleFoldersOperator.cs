/*
 * Deletes role folders. It resolves the FolderIds formula into a list of integers and passes it to
 * the user-info store in one call, then returns an empty result.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  public class DeleteRoleFoldersOperator : ObjectPropertyBase, ICommandOperator
  {
    /// <summary>
    /// 文件夹ID
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_FolderId")]
    [ResourcesDescription("UserManagement_CollectionParam_Description")]
    public object FolderIds { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      // The final false matches the other operators whose list property is Required; the Set
      // operators, whose lists are optional, pass true.
      var folderIds = await commandInstance.ResolveIntParamsAsync(nameof(FolderIds), FolderIds, dataContext, false);
      await dataContext.UserInfos.DeleteRoleFoldersAsync(folderIds);
      return new ExecuteResult();
    }
  }
}
