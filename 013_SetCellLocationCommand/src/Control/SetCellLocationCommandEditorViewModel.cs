/*
 * Holds the editable state of the command as two FormularPropertyBase wrappers. Assigning Model
 * copies a command's values into new wrappers. Reading Model builds a new command from those
 * wrappers, so callers never get back the instance that was passed in. Validate checks that both
 * values are present, then asks the builder context about the source cell.
 */
using CommonUtilities;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using System.Windows;

namespace SetCellLocationCommand.Control
{
    public class SetCellLocationCommandEditorViewModel : PropertyChangedObjectBase
    {
        private IBuilderCommandContext _context;

        public SetCellLocationCommandEditorViewModel(SetCellLocationCommand command, IBuilderCommandContext context)
        {
            Model = command;
            _context = context;
        }

        public GrapeCity.Forguncy.Commands.Command Model
        {
            get
            {
                // There are no null checks on the wrappers here. The getter relies on Model having
                // been assigned a SetCellLocationCommand first, which the constructor does.
                return new SetCellLocationCommand()
                {
                    SourceCell = this.SourceCell.Value,
                    CellLocation = this.CellLocation.Value
                };
            }

            set
            {
                // Any other command type is ignored and the existing wrappers stay as they are.
                if (value is SetCellLocationCommand cmd)
                {
                    // This replaces the wrappers rather than updating their Value. SourceCell and
                    // CellLocation are plain auto-properties, so a later Model assignment swaps
                    // the wrappers without raising any notification from them.
                    SourceCell = new FormularPropertyBase("SourceCell")
                    {
                        Value = cmd.SourceCell
                    };
                    CellLocation = new FormularPropertyBase("CellLocation")
                    {
                        Value = cmd.CellLocation
                    };
                }
            }
        }

        public FormularPropertyBase SourceCell
        {
            get;
            set;
        }
        public FormularPropertyBase CellLocation
        {
            get;
            set;
        }

        public bool Validate()
        {
            // The source cell is checked first. The first missing value shows an error dialog and
            // stops validation.
            if (SourceCell?.Value == null)
            {
                MessageBox.Show(Properties.Resources.CheckSourceCellValueNotNull, Properties.Resources.SetCellLocationCommand_DisplayName, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            if (CellLocation?.Value == null)
            {
                MessageBox.Show(Properties.Resources.CheckLocationValueNotNull, Properties.Resources.SetCellLocationCommand_DisplayName, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // Only the source cell is passed to the context check. A false result is returned
            // without a dialog of its own.
            if (!_context.CheckCellLocation(SourceCell?.Value, false, true))
                return false;
            return true;
        }
    }
}
