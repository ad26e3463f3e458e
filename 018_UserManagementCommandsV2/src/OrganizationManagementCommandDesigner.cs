/*
 * Gives the organization command its search tags, each in lower and upper case, and plugs
 * OrganizationCommandOperatorProvider into CommandDesignerBase, so changing OperationType swaps in
 * the right operator.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class OrganizationManagementCommandDesigner : CommandDesignerBase
    {
        public override IEnumerable<string> GetSearchTags()
        {
            yield return "org";
            yield return "ORG";

            yield return "organization";
            yield return "ORGANIZATION";

            yield return "management";
            yield return "MANAGEMENT";

            yield return "v2";
            yield return "V2";
        }
        protected override ICommandOperatorProvider OperatorProvider { get; } = new OrganizationCommandOperatorProvider();

    }
}
