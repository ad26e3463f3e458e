/*
 * One request-header row made of two FormulaProperty objects, Type and Value. Only Type receives
 * the shared list holding Authorization and Content-Type.
 */
using System.Collections.Generic;

namespace PostDataToWebApi.Controls
{
    public class RequestHeaderDataItems
    {
        public FormulaProperty Type { get; set; } = new FormulaProperty("Type", HeaderTypeList);

        public FormulaProperty Value { get; set; } = new FormulaProperty("Value", null);

        private static readonly List<object> HeaderTypeList = new List<object>{"Authorization", "Content-Type"};
    }
}
