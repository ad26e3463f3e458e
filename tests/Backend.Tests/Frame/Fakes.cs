using System.Collections.Generic;
using GrapeCity.Forguncy.Commands;
using GrapeCity.Forguncy.Plugin;

namespace Backend.Tests
{
    // A formula reference to one cell, as the designer would hand it to a command.
    public class FakeFormula : IFormulaReferObject
    {
        public string Text;
        public bool Normal = true;
        public bool IsNormalFormula() => Normal;
        public GenerateCellInfo GetGenerateCellInfo() => new GenerateCellInfo { PageName = Text };
        public override string ToString() => Text;
    }

    public class FakeListView : IListViewInfo
    {
        public string Name { get; set; }
    }

    public class FakeCell : ICellInfoBase
    {
        public IListViewInfo ListViewInfo { get; set; }
    }
}
