/*
 * Declares the user management command, which holds the selected operation type as a string and
 * builds its display text from that value. Its Designer attribute names
 * UserManagementCommandDesigner by string, so renaming that class breaks the link.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System;
using System.ComponentModel.DataAnnotations;

namespace UserManagementCommandsV2
{
  [System.ComponentModel.Designer("UserManagementCommandsV2.UserManagementCommandDesigner, UserManagementCommandsV2")]
  [Icon("pack://application:,,,/UserManagementCommandsV2;component/Resources/user.png")]
  [ResourcesCategory("UserManagementCommand_Title")]
  [OrderWeight(100)]
  public class UserManagementCommand : CommandBase
  {
    /// <summary>
    /// 操作类型
    /// </summary>
    [Required]
    [ResourcesDisplayName("UserManagement_OperationType")]
    public override string OperationType { get; set; }

    /// <summary>
    /// 显示操作符
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      // A non-numeric OperationType shows only the category name, without an operation.
      if(!int.TryParse(this.OperationType, out var type))
      {
        return Resource.UserManagement_Category;
      }
      // Enum.GetValues returns members sorted by value, and the index found picks the same
      // position in the '|'-separated UserManagement_OperationTypes resource. For example, a type
      // matching the third value picks the third name.
      var types = (UserOperationType[])Enum.GetValues(typeof(UserOperationType));
      var index = 0;
      for (; index < types.Length; index++)
      {
        if ((int)types[index] == type)
        {
          break;
        }
      }
      var operationName = Resource.UserManagement_OperationTypes.Split('|')[index];
      return Resource.UserManagement_Category + ": " + operationName;
    }
  }
}
