/*
 * Plugs MySQL paging and select assembly into the shared SQL string builder: the constructor
 * assigns BuildTopString and CombineSelectString to the context's delegates. BuildTopString
 * produces a limit clause that CombineSelectString places last, after the order-by text.
 */
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System.Data.Common;
using ForguncyDataAccess;

namespace MySqlWrapper
{
    public class MySqlStringBuilder : SqlStringBuilderBase
    {
        private ISqlStringBuilderContext _context;
        public MySqlStringBuilder(ISqlStringBuilderContext context) : base(context)
        {
            _context = context;

            _context.CombineSelectString = CombineSelectString;
            _context.BuildTopString = BuildTopString;
        }

        /// <summary>
        /// Top 10 with offset 20 gives "limit 10 offset 20". Without a top condition the result is
        /// null, so an offset alone adds nothing.
        /// </summary>
        public string BuildTopString(TopSqlConditionBase topCondition,OffsetSqlCondition offsetCondition,List<DbParameter> parameterList)
        {
            if (topCondition == null)
            {
                return null;
            }
            if (offsetCondition != null)
            {
                return $"limit {topCondition.TopCount} offset {offsetCondition.Offset}";
            }
            return $"limit {topCondition.TopCount} ";
        }

        public string CombineSelectString(FgcSqlSelectStrings selectStrings)
        {
            if (string.IsNullOrEmpty(selectStrings.TopString))
            {
                selectStrings.TopString = "";
            }
            return $"select {selectStrings.OriginalSelectString} {selectStrings.WhereString}   {selectStrings.GroupByString}   {selectStrings.OrderByString} {selectStrings.TopString}";
        }
    }

}
