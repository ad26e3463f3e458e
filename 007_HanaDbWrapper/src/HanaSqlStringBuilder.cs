/*
 * Adapts the shared SQL-building context to SAP HANA. The constructor replaces three of the
 * context's delegates with this class's methods, so later query building calls back here to decide
 * parameter de-duplication, render the row limit and join the select clauses. CombineSelectString
 * places the TopString part last, after ORDER BY, which is where HANA expects LIMIT.
 */
using System.Collections.Generic;
using System.Data.Common;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi.Context;

namespace HanaDbWrapper
{
    public class HanaSqlStringBuilder : SqlStringBuilderBase
    {
        private ISqlStringBuilderContext _context;

        public HanaSqlStringBuilder(ISqlStringBuilderContext context)
            : base(context)
        {
            _context = context;
            // These assignments run after the base constructor, so they overwrite anything the
            // base set on the same delegates.
            context.BuildTopString = BuildTopString;
            context.CombineSelectString = CombineSelectString;
            context.ShouldDistinctParameters = ShouldDistinctParameters;
        }

        public bool ShouldDistinctParameters()
        {
            // Always false, so the context is told not to de-duplicate parameters for HANA.
            return false;
        }

        /// <summary>
        /// Hana use LIMIT {n} OFFSET {n}.
        /// </summary>
        /// <returns></returns>
        public string BuildTopString(
            TopSqlConditionBase topCondition,
            OffsetSqlCondition offsetConidtion,
            List<DbParameter> parameterList)
        {
            // Without a top condition there is no LIMIT and null is returned, even if an offset
            // was given.
            if (topCondition == null)
            {
                return null;
            }

            if (offsetConidtion != null)
            {
                //LIMIT n OFFSET n
                return $"LIMIT {topCondition.TopCount} OFFSET {offsetConidtion.Offset}";
            }
            else
            {
                // Example: TopCount 10 with no offset gives "LIMIT 10 " (trailing space); with
                // Offset 20 the branch above gives "LIMIT 10 OFFSET 20". The counts are written
                // inline, and parameterList is not touched.
                return $"LIMIT {topCondition.TopCount} ";
            }
        }

        public string CombineSelectString(FgcSqlSelectStrings selectStrings)
        {
            // Parts are joined by single spaces in WHERE, GROUP BY, ORDER BY, limit order. Each
            // part must carry its own keyword. A null or empty part only leaves extra spaces,
            // since interpolating null yields nothing.
            return
                $"select {selectStrings.OriginalSelectString} {selectStrings.WhereString} {selectStrings.GroupByString} {selectStrings.OrderByString} {selectStrings.TopString}";
        }
    }
}
