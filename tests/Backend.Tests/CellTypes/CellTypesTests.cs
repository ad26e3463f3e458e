/*
 * Tests the designer-side behaviour of several cell types: Gantt, Echarts, the tab manager cell
 * and its open command, and the rich text editor. Each test builds a cell type or command in
 * memory, together with helper objects such as BuilderContext, SupportUpgradeContext,
 * DrawingHelper or LocationIndicator. It then asserts on the errors, properties, renames or
 * serialized output the object produces. The tests share no state and can run in any order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EchartsCustomCellType;
using Gantt;
using Gantt.Model;
using GrapeCity.Forguncy.CellTypes;
using GrapeCity.Forguncy.Plugin;
using Xunit;

namespace Backend.Tests
{
    public class CellTypesTests
    {
        [Fact]
        public void GanttCheckerAsksForTheColumnsOfItsCalculationMode()
        {
            // Only these seven task columns are set. The default calculation mode finds nothing
            // missing, but UseStartAndEnd adds exactly one error.
            var cell = new GanttCellType { GanttListViewInfo = new GanttListViewInfo { ListViewName = "tasks", GanttTaskSetColInfo = new GanttTaskSetColInfo { IdCol = "Id", LevelCol = "L", OrderCol = "O", NameCol = "N", DependsCol = "D", StartCol = "S", DurationCol = "Du" } } };
            var designer = new GanttDesigner { CellType = cell };
            Assert.Empty(designer.CheckCellTypeErrors(new BuilderContext()));
            cell.InitialCalculationMode = InitialCalculationMode.UseStartAndEnd;
            Assert.Single(designer.CheckCellTypeErrors(new BuilderContext()));
            cell.GanttListViewInfo = null;
            // With no list view at all, the checker reports exactly eight errors. A change to the
            // settings it requires changes this count.
            Assert.Equal(8, designer.CheckCellTypeErrors(new BuilderContext()).Count());
        }

        [Fact]
        public void GanttUpgradeTurnsTheCalendarIntoABindingSource()
        {
            // The calendar starts in the older form, a table plus a date column and a holiday
            // column, and HolidayInfo stays hidden until the upgrade.
            var cell = new GanttCellType { GanttCalendarInfo = new GanttCalendarInfo { TableName = "holidays", GanttCalendarSetColInfo = new GanttCalendarSetColInfo { DateCol = "day", IsHolidayCol = "off" } } };
            Assert.False(cell.GetDesignerPropertyVisible(nameof(GanttCellType.HolidayInfo)));
            cell.Upgrade(new SupportUpgradeContext());
            var source = (SupportUpgradeContext.BindingSource)cell.HolidayInfo;
            // The upgraded binding source must keep the column order: index 0 is the date column
            // ("day") and index 1 is the holiday flag ("off").
            Assert.Equal(("holidays", "day", "off"), (source.TableName, source.Columns[0].BindingColumnName, source.Columns[1].BindingColumnName));
            // Upgrade also clears the old calendar info, and only after that is HolidayInfo shown
            // in the designer.
            Assert.Null(cell.GanttCalendarInfo);
            Assert.True(cell.GetDesignerPropertyVisible(nameof(GanttCellType.HolidayInfo)));
        }

        [Fact]
        public void GanttRenamesFollowTheListViewAndItsColumns()
        {
            // IdCol and NameCol both name "Id", so one column rename must update both fields.
            var cell = new GanttCellType { GanttListViewInfo = new GanttListViewInfo { ListViewName = "tasks", GanttTaskSetColInfo = new GanttTaskSetColInfo { IdCol = "Id", NameCol = "Id" } } };
            // The column rename still uses the old list view name "tasks", so it has to run before
            // the list view itself is renamed to "jobs".
            cell.RenameListviewColumnName("tasks", "Id", "Key");
            cell.RenameListviewName("tasks", "jobs");
            Assert.Equal(("jobs", "Key", "Key"), (cell.GetListViewNames().Single(), cell.GanttListViewInfo.GanttTaskSetColInfo.IdCol, cell.GanttListViewInfo.GanttTaskSetColInfo.NameCol));
        }

        /// <summary>
        /// An empty expected value means the name is valid. "bad" only marks a name that must fail:
        /// the test compares whether Validate returns an empty string, never the message text.
        /// </summary>
        [Theory]
        [InlineData("sales_2024", "")]
        [InlineData("2024sales", "bad")]
        [InlineData("a b", "bad")]
        public void EchartsNamesMustBeVariableNames(string name, string expected)
        {
            var designer = new ValidateContextNameDesigner { Obj = new DataSourceModel { Name = name } };
            Assert.Equal(expected == "", designer.Validate() == "");
        }

        [Fact]
        public async Task EchartsPreviewReadsEachDataSource()
        {
            // DrawingHelper.Data is keyed by this BindingSource instance, and the provider looks
            // its rows up through the data source that holds it.
            var source = new SupportUpgradeContext.BindingSource { TableName = "sales" };
            var helper = new DrawingHelper();
            helper.Data[source] = new List<Dictionary<object, object>> { new() { ["month"] = 1 } };
            var cell = new EchartsCustomCellTypeCellType();
            cell.DataSources.Add(new DataSourceModel { Name = "Sales", BindingTableOptions = source });
            // The designer's preview (a WPF element, which cannot load here) hands its provider the drawing helper.
            var providerType = typeof(EchartsCustomCellTypeCellType).Assembly.GetType("EchartsCustomCellType.Designer.DataSourceProvider", true);
            var provider = System.Activator.CreateInstance(providerType, cell, (IDrawingHelper)helper);
            // Invoke returns an object, so the cast to this exact Task type fails at run time if
            // GetDataSourceAsync changes its return type. The result is keyed by the data source's
            // Name, "Sales", not by its table name, "sales".
            var data = await (Task<Dictionary<string, List<Dictionary<object, object>>>>)providerType.GetMethod("GetDataSourceAsync").Invoke(provider, null);
            Assert.Equal(1, data["Sales"][0]["month"]);
        }

        [Fact]
        public void EchartsDocumentShowsItsDataSources()
        {
            var cell = new EchartsCustomCellTypeCellType { BaiduMapAK = "key" };
            cell.DataSources.Add(new DataSourceModel { Name = "Sales" });
            var doc = cell.GetDocProperties(PageScope.All, ListViewScope.None, LanguageScope.All);
            // GetDocProperties gives tuples whose Item2 is the shown value. The map key "key" must
            // appear exactly once.
            Assert.Contains(doc, p => p.Item2 as string == "Sales");
            Assert.Single(doc, p => p.Item2 as string == "key");
            Assert.False(cell.GetDesignerPropertyVisible("JSONDataSources"));
            // Setting DataSourceBinding to "Both" makes the document list the label "Table and
            // JSON data sources".
            cell.DataSourceBinding = "Both";
            Assert.Contains(cell.GetDocProperties(PageScope.All, ListViewScope.None, LanguageScope.All), p => p.Item2 as string == "Table and JSON data sources");
        }

        [Fact]
        public void TabTemplatesAreReadFromTheFileBesideTheAssembly()
        {
            // The attribute is read by reflection from TabCellType. Its preset templates are
            // checked for key order, the first template's selected TabItem background, and a
            // default key equal to a new cell's TemplateKey.
            var attribute = (CellTypeStyleTemplateSupportAttribute)System.Attribute.GetCustomAttribute(typeof(TabManager.TabCellType), typeof(CellTypeStyleTemplateSupportAttribute));
            Assert.Equal(new[] { "_RS_Dark_ThemeStyle2", "_RS_NewFashionStyle1" }, attribute.PresetTemplates.Select(t => t.Key));
            Assert.Equal("Background 2 75", attribute.PresetTemplates[0].Styles["TabItem"].SelectedStyle.Background);
            Assert.Equal(new TabManager.TabCellType().TemplateKey, attribute.DefaultTemplateKey);
        }

        [Fact]
        public void TabCellRefersToItsDefaultPageButNotAUrl()
        {
            var cell = new TabManager.TabCellType { DefaultPageOrURL = "Home" };
            // Renaming the page updates DefaultPageOrURL, so the single reported page name becomes
            // "Start".
            cell.RenamePageName("Home", "Start");
            Assert.Equal("Start", cell.GetPageNames(new LocationIndicator()).Single().Object);
            // Once the value is a URL, IsURL is true and no page name is reported, so a later page
            // rename cannot touch it.
            cell.DefaultPageOrURL = "https://example.org";
            Assert.True(cell.IsURL);
            Assert.Empty(cell.GetPageNames(new LocationIndicator()));
            // With HideTab set, the IsExtensionButtonAlwaysShow property is hidden in the
            // designer.
            cell.HideTab = true;
            Assert.False(cell.GetDesignerPropertyVisible(nameof(cell.IsExtensionButtonAlwaysShow)));
        }

        [Fact]
        public void TabOpenCommandCheckerAndSerialization()
        {
            var context = new BuilderContext { PageName = "Orders" };
            var command = new TabManager.TabOpenCommand { PageName = "Orders" };
            var checker = Designers.For<GrapeCity.Forguncy.Commands.ICommandChecker>(command, context);
            // A command that opens the context's own page "Orders" gives exactly one error.
            // Another page gives none, and turning IsSelectPage off gives one error again.
            Assert.Single(checker.CheckCommandErrors(context));
            command.PageName = "Details";
            Assert.Empty(checker.CheckCommandErrors(context));
            command.IsSelectPage = false;
            Assert.Single(checker.CheckCommandErrors(context));

            command.Url = "https://example.org";
            // With IsSelectPage false and a Url set, the JSON keeps Url and leaves out PageName,
            // even though PageName still holds "Details".
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(command);
            Assert.Contains("\"Url\"", json);
            Assert.DoesNotContain("\"PageName\"", json);
        }

        [Fact]
        public void TinyRichEditorDefaults()
        {
            var cell = new TinyRichEditor.TinyRichEditorCellType();
            // A new editor has exactly two UI permissions, Visible then Enable, and each allows
            // only the FGC_Anonymous role.
            Assert.Equal(new[] { UIPermissionScope.Visible, UIPermissionScope.Enable }, cell.UIPermissions.Select(p => p.Scope));
            Assert.All(cell.UIPermissions, p => Assert.Equal(new[] { "FGC_Anonymous" }, p.AllowRoles));
            Assert.True(cell.ShowMenuBars && cell.ShowToolBars && !cell.ReadOnly && !cell.NeedFormatDefaultValue);
            // The supported features must equal exactly these two flags combined, no more and no
            // fewer.
            Assert.Equal(SupportFeatures.ShouldCheckDirtyWhenLeavePage | SupportFeatures.AllowSetTabOrder, cell.SupportFeatures);
        }
    }
}
