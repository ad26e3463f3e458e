/*
 * Moves a role or folder relative to another node. It resolves the dragged node's ID and role
 * flag, the target node's ID and role flag, and a move position chosen from the
 * OrganizationManagement_MovePositionTypes resource list. All five values go to the user-info
 * store in one call, with the position converted to its integer value. The two role flags are
 * optional and become false when they resolve to null.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace UserManagementCommandsV2
{
  [ResourcesDescription("Operator_Description_MoveRoleOrFolder")]
  public class MoveRoleOrFolderOperator : ObjectPropertyBase, ICommandOperator
  {
    /// <summary>
    /// 拖动对象ID
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_DragNodeId")]
    public object DragNodeId { get; set; }

    /// <summary>
    /// 是否角色
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_IsDraggedRole")]
    public object IsDraggedRole { get; set; }

    /// <summary>
    /// 移动方式
    /// </summary>
    [Required]
    [SRFormulaProperty(SRRecommendedValues = nameof(Resource.OrganizationManagement_MovePositionTypes), SupportParameters = false, CanSelectResource = false)]
    [ResourcesDisplayName("OrganizationManagement_MovePositionType")]
    [ResourcesDescription("OrganizationManagement_MovePositionTypeDescription")]
    public object MovePositionType { get; set; }

    /// <summary>
    /// 目标对象ID
    /// </summary>
    [Required]
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_DropNodeId")]
    public object DropNodeId { get; set; }

    /// <summary>
    /// 是否角色
    /// </summary>
    [FormulaProperty(CanSelectResource = false)]
    [ResourcesDisplayName("RoleManagement_IsDroppedRole")]
    public object IsDroppedRole { get; set; }

    public async Task<ExecuteResult> OperateAsync(IServerCommandExecuteContext dataContext, CommandBase commandInstance)
    {
      var dragNodeId = await commandInstance.ResolveIntParamAsync(nameof(DragNodeId), DragNodeId, dataContext);
      // GetValueOrDefault turns a null flag into false, so leaving IsDraggedRole unset passes
      // false to the store; IsDroppedRole below is handled the same way.
      var isDraggedRole = (await commandInstance.ResolveNullableBoolParamAsync(nameof(IsDraggedRole), IsDraggedRole, dataContext)).GetValueOrDefault();
      var dropNodeId = await commandInstance.ResolveIntParamAsync(nameof(DropNodeId), DropNodeId, dataContext);
      var isDroppedRole = (await commandInstance.ResolveNullableBoolParamAsync(nameof(IsDroppedRole), IsDroppedRole, dataContext)).GetValueOrDefault();
      // The position text is evaluated from its formula, turned into a string and matched by
      // resource name. It is resolved last, so it is only evaluated if the four earlier
      // resolutions did not throw.
      var movePositionType = commandInstance.ResolveEnumValueByResource<MovingPositionType>(nameof(MovePositionType), (await dataContext.EvaluateFormulaAsync(MovePositionType))?.ToString());
      // The cast sends MovingPositionType's numeric value, so renumbering that enum changes what
      // the store receives.
      await dataContext.UserInfos.MoveRoleOrFolderAsync(dragNodeId, isDraggedRole, dropNodeId, isDroppedRole, (int)movePositionType);
      return new ExecuteResult();
    }
  }
}
