/*
 * Makes generated SELECTs use PostgreSQL's trailing limit/offset instead of a leading top clause.
 * The constructor runs after the base constructor and puts BuildTopString and CombineSelectString
 * on the shared context. CombineSelectString then appends the top string after order by.
 */
using System.Collections.Generic;

using GrapeCity.Forguncy.DataBaseApi.Context;
using GrapeCity.Forguncy.DataBaseApi;
using ForguncyDataAccess;
using System.Data.Common;

namespace PostgreSqlWrapper
{
    public class NpgsqlSqlStringBuilder : SqlStringBuilderBase
    {
        ISqlStringBuilderContext _context;
        public NpgsqlSqlStringBuilder(ISqlStringBuilderContext context) : base(context)
        {
            _context = context;
            _context.CombineSelectString = CombineSelectString;
            _context.BuildTopString = BuildTopString;
        }
        /// <summary>
        /// With no top condition the result is null, so an offset on its own is not emitted; top 10
        /// with offset 20 gives "limit 10 offset 20".
        /// </summary>
        protected string BuildTopString(TopSqlConditionBase topCondition, OffsetSqlCondition offsetConidtion, List<DbParameter> parameterList)
        {
            if (topCondition == null)
            {
                return null;
            }
            if (offsetConidtion != null)
            {
                return $"limit {topCondition.TopCount} offset {offsetConidtion.Offset}";                
            }

            return $"limit {topCondition.TopCount} ";
        }
        protected string CombineSelectString(FgcSqlSelectStrings selectStrings)
        {
            if (string.IsNullOrEmpty(selectStrings.TopString))
            {
                selectStrings.TopString = "";
            }
            return $"select {selectStrings.OriginalSelectString} {selectStrings.WhereString} {selectStrings.GroupByString} {selectStrings.OrderByString} {selectStrings.TopString}";
        }
    }
}
