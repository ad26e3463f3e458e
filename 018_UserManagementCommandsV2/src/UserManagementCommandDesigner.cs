/*
 * Designer for the user management command. It supplies search tags in lower and upper case, plus
 * the UserCommandOperatorProvider that turns operation types into operators.
 */
using Forguncy.Commands.Design;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.Collections.Generic;

namespace UserManagementCommandsV2
{
  public class UserManagementCommandDesigner : CommandDesignerBase
  {
    public override IEnumerable<string> GetSearchTags()
    {
      yield return "user";
      yield return "USER";
      yield return "management";
      yield return "MANAGEMENT";
      yield return "v2";
      yield return "V2";
    }

    /// <summary>
    /// The provider is created once per designer instance and reused for every lookup.
    /// </summary>
    protected override ICommandOperatorProvider OperatorProvider { get; } = new UserCommandOperatorProvider();
  }
}
