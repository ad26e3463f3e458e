/*
 * Builds Oracle SELECT text on top of the shared SQL builder. The constructor plugs three Oracle
 * routines into the context, so the default builder calls back here to combine clauses, build the
 * row limit and split long IN lists. Before a row-count or row select is handed to the default
 * builder, empty-string comparison values are turned into null. This happens both in the query
 * condition and in the case-when conditions of bindings.
 */
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace OracleWrapper
{
    public class OracleSqlStringBuilder : SqlStringBuilderBase
    {
        private ISqlStringBuilderContext _context;
        public OracleSqlStringBuilder(ISqlStringBuilderContext context) : base(context)
        {
            _context = context;
            _context.CombineSelectString = CombineSelectString;
            _context.BuildTopString = BuildTopString;
            _context.GetInQuerySqlString = GetInQuerySqlString;
        }
        public override string BuildSelectRowCountString(FgcSqlConditions sqlConditions)
        {
            // The condition objects are changed in place, so the caller's sqlConditions also sees
            // the nulls.
            sqlConditions.SqlCondition = ChangeEmptyStringSqlContionToNull(sqlConditions.BindingInfos, sqlConditions.SqlCondition);
            return _context.DefaultBuildSelectRowCountString(sqlConditions);
        }

        public override string BuildSelectString(FgcSqlConditions sqlConditions)
        {
            sqlConditions.SqlCondition = ChangeEmptyStringSqlContionToNull(sqlConditions.BindingInfos, sqlConditions.SqlCondition);
            return _context.DefaultBuildSelectString(sqlConditions);
        }

        /// <summary>
        /// Oracle可能存在（，""值""）这种case when条件，需要将值为空字符串时改成null，因为null才是生成"IS NULL"的条件
        /// </summary>
        /// <param name="columnBindingInfos"></param>
        /// <param name="querySqlCondition"></param>
        /// <returns></returns>
        private ISqlCondition ChangeEmptyStringSqlContionToNull(List<BindingInfo> columnBindingInfos, ISqlCondition querySqlCondition)
        {
            querySqlCondition = ChangeEmptyStringSqlConditionToNull(querySqlCondition);
            columnBindingInfos?.ForEach(info =>
            {
                if (info is BindingInfoWithCondition bindingInfo && bindingInfo.CaseWhenCondition is not null)
                {
                    bindingInfo.CaseWhenCondition = ChangeEmptyStringSqlConditionToNull(bindingInfo.CaseWhenCondition);
                }
            });

            return querySqlCondition;
        }

        private ISqlCondition ChangeEmptyStringSqlConditionToNull(ISqlCondition querySqlCondition)
        {
            foreach (ISqlCondition condition in querySqlCondition.EnumChildrenConditions())
            {
                // Oracle stores an empty string as NULL, so a comparison with '' would match no
                // rows. Only SqlConditionBase values equal to "" are changed.
                if (condition is SqlConditionBase sqlCondition &&
                    object.Equals("", sqlCondition.Value))
                {
                    sqlCondition.Value = null;
                }
            }

            return querySqlCondition;
        }


        protected string CombineSelectString(FgcSqlSelectStrings selectStrings)
        {
            string origSql = $@"SELECT {selectStrings.OriginalSelectString} {selectStrings.WhereString} {selectStrings.GroupByString} {selectStrings.OrderByString}";

            if (string.IsNullOrEmpty(selectStrings.TopString))
            {
                return origSql;
            }
            else
            {
                if (selectStrings.OffsetCondition is null)
                {
                    // ROWNUM is applied outside the subquery, so it counts rows after ORDER BY and
                    // gives the first N ordered rows.
                    return $@"SELECT * FROM ({origSql}) WHERE {selectStrings.TopString}";
                }
                else
                {
                    // With top 10 and offset 20, TopString is ROWNUM <= 30. The inner query
                    // numbers rows 1 to 30 as OFFSET, and the outer query keeps rows 21 to 30. The
                    // OFFSET column stays in the result.
                    return $@"SELECT * FROM (SELECT OFFSETTABLE.*, ROWNUM OFFSET FROM ({origSql}) OFFSETTABLE WHERE {selectStrings.TopString}) WHERE OFFSET > {selectStrings.OffsetCondition.Offset.ToString()}";
                }
            }
        }

        protected string BuildTopString(TopSqlConditionBase topCondition, OffsetSqlCondition offsetCondition, List<DbParameter> parameterList)
        {
            if (topCondition == null)
            {
                // A null return makes CombineSelectString leave the query unwrapped, so an offset
                // without a top count is not applied.
                return null;
            }

            //Oracle的特殊性，需要+offset
            var topCount = topCondition.TopCount;
            if (offsetCondition is not null)
            {
                topCount += offsetCondition.Offset;
            }

            return $"ROWNUM <= {topCount}";
        }

        /// <summary>
        /// Oracle 的IN最多支持1,000条记录，分成多个小于1,000的IN，重新组织
        /// </summary>
        /// <param name="textCESql">条件表达式</param>
        /// <param name="parameters">参数列表，方法内会修改其值</param>
        /// <param name="fieldString">字段名</param>
        /// <param name="list">ID列表</param>
        /// <returns></returns>
        public string GetInQuerySqlString(TextCESqlCondition textCESql, List<DbParameter> parameters, string fieldString, IEnumerable<object> list)
        {
            var count = list.Count();
            // Oracle rejects an IN list of more than 1000 items, so exactly 1000 items still take
            // a single default call.
            if (count <= 1000)
            {
                return _context.DefaultGetInQuerySqlString(textCESql, parameters, fieldString, list);
            }
            else
            {
                var resultList = new List<string>();
                for (int i = 0; i < count; i += 1000)
                {
                    // 2500 IDs give chunks of 1000, 1000 and 500, starting at 0, 1000 and 2000.
                    // All calls share one parameters list, and the pieces are joined with OR
                    // inside parentheses.
                    var subList = list.Skip(i).Take(1000);
                    resultList.Add(_context.DefaultGetInQuerySqlString(textCESql, parameters, fieldString, subList));
                }
                return "(" + string.Join(" or ", resultList) + ")";
            }
        }
    }
}
