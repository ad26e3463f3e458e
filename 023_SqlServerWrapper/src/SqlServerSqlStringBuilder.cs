/*
 * Adapts the shared SQL-string building to SQL Server by installing its methods as hooks on the
 * context in the constructor. Paging with an offset works in three cooperating steps:
 * BuildTopString widens or forces a TOP, BuildColumnSqlStringList appends a ROW_NUMBER() column,
 * and CombineSelectString wraps the default query to keep rows numbered above the offset. String
 * parameter values get an N prefix so they become Unicode literals.
 */
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System.Collections.Generic;
using System.Data.Common;

namespace SqlServerWrapper
{
    public class SqlServerSqlStringBuilder : SqlStringBuilderBase
    {
        ISqlStringBuilderContext _context;
        public SqlServerSqlStringBuilder(ISqlStringBuilderContext context) : base(context)
        {
            _context = context;

            _context.CombineSelectString = CombineSelectString;
            _context.BuildTopString = BuildTopString;
            _context.BuildColumnSqlStringList = BuildColumnSqlStringList;
            _context.BuildStrSqlParamValue = BuildStrSqlParamValue;
            _context.GetRowNumberColumnName = GetRowNumberColumnName;
        }

        /// <summary>
        /// With top 10 and offset 20 this emits Top 30, so the outer filter on row number &gt; 20
        /// leaves rows 21 to 30. With an offset but no top count, Top 100 Percent keeps every row
        /// while still giving the inner query a TOP clause.
        /// </summary>
        protected string BuildTopString(TopSqlConditionBase topCondition, OffsetSqlCondition offsetConidtion, List<DbParameter> parameterList)
        {
            if (topCondition is null)
            {
                if (offsetConidtion is null || offsetConidtion.Offset == 0)
                {
                    return null;
                }
                return "Top 100 Percent ";
            }
            int topCount = topCondition.TopCount;
            if (offsetConidtion is not null)
            {
                topCount += offsetConidtion.Offset;
            }
            return $"Top {topCount} ";
        }

        protected List<string> BuildColumnSqlStringList(string tableName, IEnumerable<KeyValuePair<BindingInfo, bool>> columnBindingInfos, OrderBySqlCondition orderByCondition, OffsetSqlCondition offsetCondition, List<DbParameter> parameterList)
        {
            var columnSqlStringList = _context.DefaultBuildColumnSqlStringList(tableName, columnBindingInfos, orderByCondition, offsetCondition, parameterList);
            // Without an offset no row-number column is added, which matches CombineSelectString
            // skipping its wrapper in the same case.
            if (offsetCondition is null || offsetCondition.Offset == 0)
            {
                return columnSqlStringList;
            }
            var orderByPart = _context.BuildOrderByString(orderByCondition, parameterList);
            string rowNumberSql = "";
            if (string.IsNullOrEmpty(orderByPart))
            {
                // With no ordering the row number falls back to the first column ascending,
                // because OVER needs an ordering.
                rowNumberSql = $"ROW_NUMBER() OVER (Order by {columnSqlStringList[0]} ASC)";
            }
            else
            {
                rowNumberSql = $"ROW_NUMBER() OVER ({orderByPart})";
            }
            if (!string.IsNullOrEmpty(rowNumberSql))
            {
                columnSqlStringList.Add(rowNumberSql);
            }
            return columnSqlStringList;

        }


        /// <summary>
        /// The row-number column is the one appended last, so its position is the count minus one;
        /// for four columns the name is C3.
        /// </summary>
        protected string GetRowNumberColumnName(List<string> columnNames)
        {
            return $"C{columnNames.Count - 1}";
        }

        protected string CombineSelectString(FgcSqlSelectStrings selectStrings)
        {
            string baseSelectSql = _context.DefaultCombineSelectString(selectStrings);
            // Paging relies on BuildTopString having widened the TOP by the offset, or taken all
            // rows when there is no top count.
            if (selectStrings.OffsetCondition is null || selectStrings.OffsetCondition.Offset == 0)
            {
                return baseSelectSql;
            }
            return $"select * from ({baseSelectSql}) as RowNumberTable where RowNumberTable.{selectStrings.RowNumberColumnAsName} > {selectStrings.OffsetCondition.Offset} Order by RowNumberTable.{selectStrings.RowNumberColumnAsName}";
        }

        protected string BuildStrSqlParamValue(string strParam)
        {
            var paramStr = _context.DefaultBuildStrSqlParamValue(strParam);
            return "N" + paramStr;
        }
    }
}
