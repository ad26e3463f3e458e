/*
 * Supplies the designer search tags, each in lower and upper case, and plugs
 * ImportExportCommandProvider into CommandDesignerBase, so choosing an operation type builds the
 * matching import or export operator.
 */
using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace UserManagementCommandsV2
{
    public class ImportExportManagementCommandDesigner : CommandDesignerBase
    {
        public override IEnumerable<string> GetSearchTags()
        {
            yield return "import";
            yield return "IMPORT";
            yield return "export";
            yield return "EXPORT";
            yield return "management";
            yield return "MANAGEMENT";
            yield return "v2";
            yield return "V2";
        }
        protected override ICommandOperatorProvider OperatorProvider { get; } = new ImportExportCommandProvider();
    }
}
