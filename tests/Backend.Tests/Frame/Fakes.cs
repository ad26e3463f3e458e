using GrapeCity.Forguncy.Plugin;

namespace Backend.Tests
{
    // A formula reference to one cell, as the designer would hand it to a command.
    public class FakeFormula : IFormulaReferObject
    {
        public string Text;
        public bool Normal = true;
        public string PageName { get; set; } = "Page1";
        public string SerializeProperty => "=" + Text;
        public bool IsNormalFormula() => Normal;
        public GenerateCellInfo GetGenerateCellInfo() => new GenerateCellInfo { PageName = Text };
        public override string ToString() => Text;
    }
}
