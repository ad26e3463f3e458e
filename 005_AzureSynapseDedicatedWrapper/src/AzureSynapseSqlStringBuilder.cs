/*
 * Builds Azure Synapse SELECT text in which paging is done with ROW_NUMBER instead of OFFSET. When
 * there is a non-zero offset, the TOP count is widened, a ROW_NUMBER column is appended to the
 * select list, and the combined query is wrapped in an outer select that filters on that column's
 * alias. The constructor registers these methods as delegates on the shared context, and each one
 * starts from the context's default output. String parameter values and text comparisons are also
 * adapted here.
 */
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System;
using System.Collections.Generic;
using System.Data.Common;


namespace AzureSynapseDedicatedWrapper
{
    /// <summary>
    /// AzureSynapse的命令语句生成类
    /// </summary>
    public class AzureSynapseSqlStringBuilder : SqlStringBuilderBase
    {
        private readonly ISqlStringBuilderContext _context;
        public AzureSynapseSqlStringBuilder(ISqlStringBuilderContext context) : base(context)
        {
            _context = context;
            // After construction, the context calls these methods in place of its defaults.
            _context.CombineSelectString = CombineSelectString;
            _context.BuildTopString = BuildTopString;
            _context.BuildColumnSqlStringList = BuildColumnSqlStringList;
            _context.BuildStrSqlParamValue = BuildStrSqlParamValue;
            _context.GetRowNumberColumnName = GetRowNumberColumnName;
            _context.GetTextCompareString = GetTextCompareString;
        }

        /// <summary>
        /// TOP is widened by the offset because rows are skipped afterwards with ROW_NUMBER, not
        /// with OFFSET; TOP 10 with an offset of 20 becomes Top 30, and an offset alone takes all rows.
        /// </summary>
        protected string BuildTopString(TopSqlConditionBase topCondition, OffsetSqlCondition offsetConidtion, List<DbParameter> parameterList)
        {
            // With no TOP, a non-zero offset still needs a TOP so the inner query can be ordered,
            // and "Top 100 Percent" keeps every row.
            if (topCondition == null)
                return offsetConidtion == null || offsetConidtion.Offset == 0 ? null : "Top 100 Percent ";
            int topCount = topCondition.TopCount;
            if (offsetConidtion != null)
            {
                topCount += offsetConidtion.Offset;
            }
            return $"Top {topCount} ";
        }

        protected List<string> BuildColumnSqlStringList(string tableName,
            IEnumerable<KeyValuePair<BindingInfo, bool>> columnBindingInfos, OrderBySqlCondition orderByCondition,
            OffsetSqlCondition offsetCondition, List<DbParameter> parameterList)
        {
            var columnNames = _context.DefaultBuildColumnSqlStringList(tableName, columnBindingInfos, orderByCondition,
                offsetCondition, parameterList);
            // Without a non-zero offset, the default column list is returned unchanged and no
            // row-number column is added.
            if (offsetCondition == null || offsetCondition.Offset == 0) return columnNames;
            var orderByString = _context.BuildOrderByString(orderByCondition, parameterList);
            string ret = "";
            if (string.IsNullOrEmpty(orderByString))
            {
                // With no ORDER BY, numbering follows the first select-list entry. For example,
                // ["[Id]","[Name]"] gains "ROW_NUMBER() OVER (Order by [Id] ASC)" as its third
                // entry. A non-empty orderByString is inserted verbatim inside OVER(…).
                ret = "ROW_NUMBER() OVER (Order by " + columnNames[0] + " ASC)";
            }
            else
            {
                ret = "ROW_NUMBER() OVER (" + orderByString + ")";
            }

            if (!string.IsNullOrEmpty(ret))
            {
                columnNames.Add(ret);
            }

            return columnNames;
        }

        protected string GetRowNumberColumnName(List<string> columnNames)
        {
            // The row-number column is always appended last, so its name is C followed by the last
            // index: three columns give C2. This assumes the columns are aliased C0, C1, … by
            // position.
            return $"C{(columnNames.Count - 1)}";
        }

        protected string CombineSelectString(FgcSqlSelectStrings selectStrings)
        {
            string str = _context.DefaultCombineSelectString(selectStrings);
            // Wrapping is only done when there is an offset. The outer filter keeps rows numbered
            // above the offset, in row-number order.
            if (selectStrings.OffsetCondition == null || selectStrings.OffsetCondition.Offset == 0) return str;
            // For example, Top 10 with an offset of 20 gives an inner Top 30. The outer filter
            // then keeps rows numbered 21 to 30.
            return $"select * from ({str}) as RowNumberTable where RowNumberTable.{selectStrings.RowNumberColumnAsName} > {selectStrings.OffsetCondition.Offset} Order by RowNumberTable.{selectStrings.RowNumberColumnAsName}";
        }

        protected string BuildStrSqlParamValue(string strParam)
        {
            var tmp = _context.DefaultBuildStrSqlParamValue(strParam);
            // The N prefix turns the default quoted value into a Unicode literal, for example
            // 'abc' becoming N'abc'.
            return "N" + tmp;
        }

        protected static string GetTextCompareString(TextCompareType textCompareType, object value, string parameterStr, bool isEmptyTreatedAsNull)
        {
            // A null value can only be tested with IS NULL or IS NOT NULL. Every other comparison
            // type gets a condition that is never true.
            if (IsNull(value, isEmptyTreatedAsNull))
            {
                if (textCompareType == TextCompareType.Equal)
                {
                    return " is null ";
                }
                if (textCompareType == TextCompareType.NotEqual)
                {
                    return " is not null ";
                }

                return " is null and 1=0 ";
            }

            switch (textCompareType)
            {
                case TextCompareType.Equal:
                    return " = " + parameterStr;
                case TextCompareType.NotEqual:
                    return " <> " + parameterStr;
                // The starts-with, ends-with, and contains cases all emit the same LIKE, so the
                // wildcard placement must already be in the parameter's value.
                case TextCompareType.StartWith:
                    return "LIKE " + parameterStr;
                case TextCompareType.NotStartWith:
                    return "NOT LIKE " + parameterStr;
                case TextCompareType.EndWith:
                    return "LIKE " + parameterStr;
                case TextCompareType.NotEndWith:
                    return "NOT LIKE " + parameterStr;
                case TextCompareType.Contains:
                    return "LIKE " + parameterStr;
                case TextCompareType.NotContains:
                    return "NOT LIKE " + parameterStr;
                case TextCompareType.Like:
                    return "LIKE " + parameterStr;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// With isEmptyTreatedAsNull set, a value whose text is "" also counts as null. Otherwise,
        /// only null and DBNull do.
        /// </summary>
        protected static bool IsNull(object value, bool isEmptyTreatedAsNull)
        {
            if (isEmptyTreatedAsNull)
            {
                return value == null || object.Equals(value, DBNull.Value) || value.ToString() == "";
            }
            else
            {
                if (value == null || object.Equals(value, DBNull.Value))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
