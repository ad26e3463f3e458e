/*
 * Checks the designer-side behaviour of three list-view commands: CSV import and export, JSON
 * import into a list view, and passing list-view data. A shared builder context holds an "orders"
 * list view with Id and Name template cells on row 3. Each test fetches the command's designer
 * through Designers.For and calls its checker or rename interface. The tests cover errors for
 * unknown, duplicate or missing columns, upgrades of older settings, and renames of list views,
 * columns and resources.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;
using ImportExportCSV;
using JsonDataSource;
using PassListviewDataCommand;
using Xunit;
using CellInfo = GrapeCity.Forguncy.Plugin.CellInfo;

namespace Backend.Tests
{
    // The designer checks, upgrades and renames of 002, 003 and 021 through the stand-in builder context.
    public class ListViewCommandsTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test method, so cells and list views that
        /// one test adds never reach another.
        /// </summary>
        readonly BuilderContext _context = new BuilderContext();
        readonly ListViewInfo _orders = new ListViewInfo { ListViewName = "orders" };

        public ListViewCommandsTests()
        {
            // A reference with Row 3 and Column 2, as used in the tests, matches the Name template
            // cell added below.
            _orders.TemplateCells.Add(new CellInfo { RowIndex = 3, ColumnIndex = 1, ListViewColumnName = "Id", ListViewInfo = _orders });
            _orders.TemplateCells.Add(new CellInfo { RowIndex = 3, ColumnIndex = 2, ListViewColumnName = "Name", ListViewInfo = _orders });
            _context.ListViews.Add(_orders);
        }

        /// <summary>
        /// Builds an import command on orders with no header row. ToList copies the columns into a
        /// new list, so tests can add to it later.
        /// </summary>
        static ImportExportCSV.ImportExportCSV Csv(params ListViewColumnInfo[] columns) => new ImportExportCSV.ImportExportCSV
        {
            ImportExportInfo = new ImportExportInfo { ListViewName = "orders", CSVOperation = CSVOperation.Import, ImportExportHeaderRow = false, Columns = columns.ToList() }
        };

        [Fact]
        public void CsvCheckerReportsSettingsThenColumns()
        {
            // A column can be named by text or by a cell reference whose row and column match a
            // template cell. Both forms resolve here, so no error is reported.
            var good = Csv(new ListViewColumnInfo { ListViewColumnCell = "Id", CSVColumnIndex = 1 }, new ListViewColumnInfo { ListViewColumnCell = new FormulaReferObject { Text = "B4", Row = 3, Column = 2 }, CSVColumnIndex = 2 });
            Assert.Empty(Designers.For<ICommandChecker>(good, _context).CheckCommandErrors(_context));

            // Two columns mapped to the same CSV index give exactly one DataSource error, not one
            // per column.
            var duplicate = Csv(new ListViewColumnInfo { ListViewColumnCell = "Id", CSVColumnIndex = 1 }, new ListViewColumnInfo { ListViewColumnCell = "Name", CSVColumnIndex = 1 });
            Assert.Equal(ForguncyErrorType.DataSource, Designers.For<ICommandChecker>(duplicate, _context).CheckCommandErrors(_context).Single().ErrorType);

            // The unknown name Price and a reference to a cell outside the template each give one
            // Content error, two in total.
            var unknown = Csv(new ListViewColumnInfo { ListViewColumnCell = "Price", CSVColumnIndex = 1 }, new ListViewColumnInfo { ListViewColumnCell = new FormulaReferObject { Text = "Z9", Row = 8, Column = 25 }, CSVColumnIndex = 2 });
            Assert.Equal(2, Designers.For<ICommandChecker>(unknown, _context).CheckCommandErrors(_context).Count(e => e.ErrorType == ForguncyErrorType.Content));
        }

        [Fact]
        public void CsvMergeNeedsAKeyColumn()
        {
            // In merge mode a missing primary-key column gives one error, and marking Id as the
            // key clears it.
            var merge = Csv(new ListViewColumnInfo { ListViewColumnCell = "Id", CSVColumnIndex = 1 });
            merge.ImportExportInfo.ImportMode = ImportExportCSV.ImportMode.Merge;
            Assert.Single(Designers.For<ICommandChecker>(merge, _context).CheckCommandErrors(_context));
            merge.ImportExportInfo.Columns[0].IsPrimaryKey = true;
            Assert.Empty(Designers.For<ICommandChecker>(merge, _context).CheckCommandErrors(_context));
        }

        [Fact]
        public void CsvUpgradeMovesTheQualifyAllFlagOnce()
        {
            // Upgrade moves UseQualifierForAllFields into the custom-fields flag and marks every
            // column. A second Upgrade must not mark them again, so a column turned off in between
            // stays off.
            var command = Csv(new ListViewColumnInfo { ListViewColumnCell = "Id" }, new ListViewColumnInfo { ListViewColumnCell = "Name" });
            command.ImportExportInfo.UseQualifierForAllFields = true;
            command.Upgrade(null);
            Assert.True(command.ImportExportInfo.UseQualifierForCustomFields);
            Assert.All(command.ImportExportInfo.Columns, c => Assert.True(c.IsTextQualifierDecision));
            command.ImportExportInfo.Columns[0].IsTextQualifierDecision = false;
            command.Upgrade(null);
            Assert.False(command.ImportExportInfo.Columns[0].IsTextQualifierDecision);
        }

        [Fact]
        public void CsvRenamesFollowItsListViewColumnsAndResources()
        {
            // The ~-prefixed CSV column name is the value RenameResourceName updates and the
            // single resource GetResources returns.
            var command = Csv(new ListViewColumnInfo { ListViewColumnCell = "Id", CSVColumnName = "~IdText" });
            // A rename aimed at another list view leaves the column untouched. Only renames on
            // orders apply.
            command.RenameListviewColumnName("other", "Id", "Key");
            Assert.Equal("Id", command.ImportExportInfo.Columns[0].ListViewColumnCell);
            command.RenameListviewColumnName("orders", "Id", "Key");
            command.RenameListviewName("orders", "sales");
            command.RenameResourceName("~IdText", "~KeyText");
            Assert.Equal(("Key", "sales", "~KeyText"), ((string)command.ImportExportInfo.Columns[0].ListViewColumnCell, command.GetListViewNames().Single(), command.ImportExportInfo.Columns[0].CSVColumnName));
            Assert.Single(command.GetResources(new LocationIndicator()));
        }

        [Fact]
        public void JsonListViewCheckerAndRenames()
        {
            // The lower-case "id" passes the checker even though the template column is Id.
            var command = new ImportJsonDataToListviewCommand
            {
                Listview = "orders",
                ListviewColumnInfos = new List<ListviewColumnInfo> { new ListviewColumnInfo { ListViewColumnCell = "id" }, new ListviewColumnInfo { ListViewColumnCell = new FormulaReferObject { Text = "B4", Row = 3, Column = 2 } } }
            };
            Assert.Empty(Designers.For<ICommandChecker>(command, _context).CheckCommandErrors(_context));
            // An unknown name and a reference with no matching row and column each add one error.
            command.ListviewColumnInfos.Add(new ListviewColumnInfo { ListViewColumnCell = "Price" });
            command.ListviewColumnInfos.Add(new ListviewColumnInfo { ListViewColumnCell = new FormulaReferObject { Text = "A1" } });
            Assert.Equal(2, Designers.For<ICommandChecker>(command, _context).CheckCommandErrors(_context).Count());

            // The rename rewrites the third entry even though the list view has no Price column.
            command.RenameListviewColumnName("orders", "Price", "Cost");
            command.RenameListviewName("orders", "sales");
            Assert.Equal("Cost", command.ListviewColumnInfos[2].ListViewColumnCell);
            Assert.Equal("sales", command.GetListViewNames().Single());
        }

        [Fact]
        public void JsonPathsWalkNestedObjectsAndArrays()
        {
            // Nested objects give dotted paths, and arrays add their items' properties under the
            // array's name. The empty array g is still listed by its own name. Empty input returns
            // null.
            var names = JsonDataSource.Control.JsonParseHelper.GetPropertyNames("{\"a\":{\"b\":1},\"c\":[{\"d\":2,\"e\":[{\"f\":3}]}],\"g\":[]}");
            Assert.Equal(new[] { "a", "a.b", "c", "c.d", "c.e", "c.e.f", "g" }, names);
            Assert.Null(JsonDataSource.Control.JsonParseHelper.GetPropertyNames(""));
            // GetParentName drops the last dotted segment.
            Assert.Equal("a.b", JsonDataSource.Control.JsonParseHelper.GetParentName("a.b.c"));
        }

        /// <summary>
        /// Builds a pass command whose Target always refers to T1. Each item pairs a source cell
        /// with a target cell, given either as a column name or as a FormulaReferObject.
        /// </summary>
        PassListviewDataCommand.PassListviewDataCommand Pass(object source, params (object Source, object Target)[] items) => new PassListviewDataCommand.PassListviewDataCommand
        {
            Source = source,
            Target = new FormulaReferObject { Text = "T1" },
            PassValueItems = items.Select(i => new PassValueItem { SourceCell = i.Source, TargetCell = i.Target }).ToList()
        };

        [Fact]
        public void PassCheckerFindsColumnsOfTheSourceAndTarget()
        {
            // Adds a second list view, lines, and maps S1 to orders and T1 to lines so the checker
            // can resolve both ends.
            var target = new ListViewInfo { ListViewName = "lines" };
            target.TemplateCells.Add(new CellInfo { ListViewColumnName = "OrderId", ListViewInfo = target });
            _context.ListViews.Add(target);
            _context.Cells["S1"] = new CellInfo { ListViewInfo = _orders };
            _context.Cells["T1"] = new CellInfo { ListViewInfo = target };

            var good = Pass(new FormulaReferObject { Text = "S1" }, ("Id", "OrderId"));
            Assert.Empty(Designers.For<ICommandChecker>(good, _context).CheckCommandErrors(_context));

            // Three errors are expected: Price is not a column of the source list view, the second
            // item has an empty source name, and the number 5 is not a valid target column name.
            var bad = Pass(new FormulaReferObject { Text = "S1" }, ("Price", "OrderId"), ("", 5));
            var errors = Designers.For<ICommandChecker>(bad, _context).CheckCommandErrors(_context).Select(e => e.Message).ToList();
            var resources = new System.Resources.ResourceManager("PassListviewDataCommand.Properties.Resources", typeof(PassValueItem).Assembly);
            Assert.Equal(3, errors.Count);
            Assert.Contains(string.Format(resources.GetString("Command_Error_SourceColumn_NameError"), "Price", "S1"), errors);
            Assert.Contains(resources.GetString("Command_Error_SourceColumn_NameEmpty"), errors);
            Assert.Contains(resources.GetString("Command_Error_TargetColumn_NameInvalid"), errors);

            // A source on another page gives two messages in this order: the not-on-current-page
            // error, then the general source error.
            var elsewhere = Pass(new FormulaReferObject { Text = "S1", PageName = "Other" }, ("Id", "OrderId"));
            var messages = Designers.For<ICommandChecker>(elsewhere, _context).CheckCommandErrors(_context).Select(e => e.Message);
            Assert.Equal(new[] { resources.GetString("Command_Error_SourceNotInCurrentPage"), resources.GetString("Command_Error_Source") }, messages);
        }

        [Fact]
        public void PassUpgradeRenameAndDiff()
        {
            _context.Cells["S1"] = new CellInfo { ListViewInfo = _orders };
            // Source and Target start out null. Upgrade fills them from the references in the
            // items: S1 from the first item's source and T1 from the second item's target.
            var command = Pass(null, (new FormulaReferObject { Text = "S1" }, "OrderId"), ("Name", new FormulaReferObject { Text = "T1" }));
            command.Target = null;
            command.Upgrade(null);
            Assert.Equal("S1", command.Source.ToString());
            Assert.Equal("T1", command.Target.ToString());

            command.PassValueItems[1].SourceCell = "Name";
            // The rename is called through the designer's IReferenceListViewColumn rather than on
            // the command itself.
            Designers.For<IReferenceListViewColumn>(command, _context).RenameListviewColumnName("orders", "Name", "FullName");
            Assert.Equal("FullName", command.PassValueItems[1].SourceCell);

            // With no items, the diff info still holds exactly one added property, and its value
            // is null.
            command.PassValueItems = null;
            Assert.Null(((DiffAddPropertyInfo)command.GetDiffUpdateInfo().Properties.Single()).PropertyValue);
        }
    }
}
