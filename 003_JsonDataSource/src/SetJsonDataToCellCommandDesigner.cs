/*
 * Supplies the editor for the cell command; unlike the list view command's designer, it adds no
 * error checking.
 */
using System.Windows;
using System.Windows.Controls;
using GrapeCity.Forguncy.Commands;

namespace JsonDataSource
{
    class SetJsonDataToCellCommandDesigner : CommandDesigner<SetJsonDataToCellCommand>
    {
        public override ICommandEditor GetCommandEditor(IBuilderCommandContext context)
        {
            return new Control.SetJsonDataToCellCommandEditor(context);
        }
    }
}
