/*
 * Tests the designer hooks of three commands. ImageViewer's checker must reject a target cell
 * inside a list view; WebSocketClient reports its sub-commands and the variable it produces;
 * SetCellLocation reports its references, the cells it forces to generate, and its searchable
 * values. Each test builds the command and a BuilderContext or LocationIndicator in memory.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using Xunit;

namespace Backend.Tests
{
    public class SmallCommandsTests
    {
        [Fact]
        public void ImageViewerRejectsATargetInsideAListView()
        {
            var context = new BuilderContext();
            context.Cells["A1"] = new CellInfo();
            // B1 belongs to list view "lv" and A1 belongs to none. A target in a list view gives
            // one Error, and a null target gives no error.
            context.Cells["B1"] = new CellInfo { ListViewInfo = new ListViewInfo { ListViewName = "lv" } };
            var designer = new ImageViewerCommand.ImageViewerCommandDesigner();

            designer.Command = new ImageViewerCommand.ImageViewerCommand { TargetCell = new FormulaReferObject { Text = "A1" } };
            Assert.Empty(designer.CheckCommandErrors(context));
            designer.Command.TargetCell = new FormulaReferObject { Text = "B1" };
            Assert.Equal(ForguncyErrorType.Error, designer.CheckCommandErrors(context).Single().ErrorType);
            designer.Command.TargetCell = null;
            Assert.Empty(designer.CheckCommandErrors(context));
        }

        [Fact]
        public void WebSocketClientReportsItsSubCommandsAndVariable()
        {
            var command = new WebSocketClientCommand.WebSocketClientCommand();
            Assert.Empty(command.EnumSubCommands());
            command.CommandList.Add(new WebSocketClientCommand.WebSocketClientCommand());
            // EnumSubCommands yields one group holding the one added command, hence the nested
            // Single.
            Assert.Single(command.EnumSubCommands().Single());
            Assert.Equal("Result", command.GetGenerateParams().Single().ParamName);
            Assert.False(command.GetDesignerPropertyVisible("CommandList", CommandScope.All));
        }

        [Fact]
        public void SetCellLocationReportsReferencesCellsAndSearchValues()
        {
            // The source cell has Normal false and Row 4, so GetForceGenerateCells reports row 4.
            // GetFormulaReferObjects reports only CellLocation, and the searchable values come
            // source first, then location.
            var source = new FormulaReferObject { Text = "A1", Normal = false, Row = 4 };
            var location = new FormulaReferObject { Text = "B2" };
            var command = new SetCellLocationCommand.SetCellLocationCommand { SourceCell = source, CellLocation = location };

            Assert.Same(location, command.GetFormulaReferObjects(new LocationIndicator()).Single().Object);
            Assert.Equal(4, command.GetForceGenerateCells().Single().RowIndex);
            var found = command.EnumSearchableProperty(new LocationIndicator()).Select(i => i.Location + "=" + i.Value);
            Assert.Equal(new[] { "Source cell=A1", "Location=B2" }, found);
        }
    }
}
