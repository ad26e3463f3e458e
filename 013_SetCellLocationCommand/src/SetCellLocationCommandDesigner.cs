/*
 * Links the command to its editor: each time an editor is requested, a new
 * SetCellLocationCommandEditor is built for the current command and builder context.
 */
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using SetCellLocationCommand.Control;

namespace SetCellLocationCommand
{
    class SetCellLocationCommandDesigner : CommandDesigner<SetCellLocationCommand>
    {
        public override ICommandEditor GetCommandEditor(IBuilderCommandContext context)
        {
            return new SetCellLocationCommandEditor(Command, context);
        }
    }
}
