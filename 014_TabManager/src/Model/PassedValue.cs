/*
 * One passed value entry with Source and Target formula properties, whose display names come from
 * resource keys. Resource selection is turned off for Target.
 */
using GrapeCity.Forguncy;
using GrapeCity.Forguncy.Plugin;
using TabManager.Attribute;
using TabManager.Properties;
using System.ComponentModel.DataAnnotations;

namespace TabManager.Model
{
    public class PassedValue
    {
        [ResourcesDisplayName(nameof(Resources.TabOpenCommand_Source))]
        [FormulaProperty]
        public object Source { get; set; }

        [ResourcesDisplayName(nameof(Resources.TabOpenCommand_TargetCellName))]
        [FormulaProperty(CanSelectResource = false)]
        public object Target { get; set; }
    }
}
