/*
 * Plugin command with two formula-capable properties, a source cell and a cell location. It lists
 * both values for property search and reports the normal formulas it references. It also forces
 * generation of the source cell and adds Quote to its command scope. Editing goes through the
 * designer class named in the Designer attribute.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using SetCellLocationCommand.Control;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace SetCellLocationCommand
{
    public class ResourcesCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// The category key is resolved once, when the attribute is constructed. The display name
        /// attribute, by contrast, resolves its key on every read.
        /// </summary>
        public ResourcesCategoryAttribute(string category) : base(Properties.Resources.ResourceManager.GetString(category))
        {
        }
    }

    /// <summary>
    /// This string names the designer by type and assembly, so renaming either breaks the link to
    /// the editor.
    /// </summary>
    [Designer("SetCellLocationCommand.SetCellLocationCommandDesigner, SetCellLocationCommand")]
    [Icon("pack://application:,,,/SetCellLocationCommand;component/Resources/Icon.png")]
    [ResourcesCategory("Command_Category_Other")]
    public class SetCellLocationCommand : GrapeCity.Forguncy.Commands.Command, IReferenceFormula, IPropertySearchable, IForceGenerateCell
    {
        [ResourcesDisplayName("SourceCell_Title")]
        public object SourceCell { get; set; }

        [ResourcesDisplayName("Location_Title")]
        public object CellLocation { get; set; }


        public override string ToString()
        {
            return Properties.Resources.SetCellLocationCommand_DisplayName;
        }

        /// <summary>
        /// Both entries are always yielded, with a null Value when the property is unset.
        /// </summary>
        public IEnumerable<FindResultItem> EnumSearchableProperty(LocationIndicator location)
        {
            yield return new FindResultItem()
            {
                Location = location.AppendProperty(Properties.Resources.SourceCell_Title),
                Value = SourceCell?.ToString()
            };
            yield return new FindResultItem()
            {
                Location = location.AppendProperty(Properties.Resources.Location_Title),
                Value = CellLocation?.ToString()
            };
        }

        public IEnumerable<LocatedObject<object>> GetFormulaReferObjects(LocationIndicator location)
        {
            // Only normal formulas are reported, CellLocation first. Both share the same location.
            if (CellLocation is IFormulaReferObject r && r.IsNormalFormula())
                yield return new LocatedObject<object>(r, location);
            if (SourceCell is IFormulaReferObject s && s.IsNormalFormula())
                yield return new LocatedObject<object>(s, location);
        }

        public IEnumerable<GenerateCellInfo> GetForceGenerateCells()
        {
            // The source cell is yielded whenever it is a formula object, without the
            // IsNormalFormula check. CellLocation is never yielded here.
            if (SourceCell is IFormulaReferObject r)
                yield return r.GetGenerateCellInfo();
        }

        public override CommandScope GetCommandScope()
        {
            // The bitwise OR keeps every scope flag the base returns and adds Quote.
            return base.GetCommandScope() | CommandScope.Quote;
        }
    }
}
