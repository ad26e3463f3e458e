/*
 * Plugs Azure Synapse–specific auto-ID SQL into the auto-ID generator context. InitAutoIDGenerator
 * must run before the context builds any ID query, because it is what installs this class's three
 * methods as the context's delegates. Both the where clause and the gap-search query match
 * existing IDs with one LIKE pattern: the prefix, one [0-9] per digit, then the suffix, sent as a
 * parameter. GenerateSqlString falls back to the context's default SQL when abandoned IDs are not
 * reused or a prefix is set. Otherwise it returns a query that finds the lowest free number after
 * a run of existing IDs.
 */
using System.Collections.Generic;
using System.Data.Common;
using Forguncy;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using ForguncyDataAccess;

namespace AzureSynapseDedicatedWrapper
{
    public class AzureSynapseAutoIDGenerator
    {
        private IAutoIDGeneratorContext _context { get; set; }

        public AzureSynapseAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            _context = context;
        }

        public void InitAutoIDGenerator()
        {
            // These assignments replace the context's hooks, so from here on the context calls the
            // methods below instead of its own defaults.
            _context.GetWherePartToMatchID = GetWherePartToMatchID;
            _context.GenerateSqlString = GenerateSqlString;
            _context.GetMidFunctionName = GetMidFunctionName;
        }

        public string GetWherePartToMatchID(string columnName, FgcAutoGenreatedIDInfo info,
            ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            // 替换需要匹配的后缀
            string wildcardParameterStr = GetWildcardParameter(info, parameters, columnInfo);

            // 返回 where
            return $"where {columnName} like {wildcardParameterStr}";
        }

        private string GetWildcardParameter(FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters,
            ColumnInfo columnInfo)
        {
            // 获得数字 通配符
            string wildcard = string.Empty;
            // One [0-9] class per digit makes LIKE match the exact width: IdStrLength 3 with
            // prefix "A" and an empty suffix gives "A[0-9][0-9][0-9]", which matches A001 but not
            // A01 or A0001. A length of 0 leaves just prefix plus suffix.
            for (int i = 0; i < info.IdStrLength; i++)
            {
                wildcard += "[0-9]";
            }

            // 替换需要匹配的后缀
            wildcard = info.Prefix + wildcard + info.Suffix;


            // 变为参数
            string wildcardParameterStr = _context.DatabaseHelper.CreateParameter(wildcard, parameters, columnInfo);
            return wildcardParameterStr;
        }

        public string GenerateSqlString(LinkedTableInfo tableInfo, string columnName, FgcAutoGenreatedIDInfo info,
            ICollection<DbParameter> parameters)
        {
            // Only the reuse case without a prefix gets the custom gap query; every other
            // combination keeps the context's default SQL.
            if (info.Setting.ReusingMode == FgcAbandonedIDReusingMode.NotReuse || !string.IsNullOrEmpty(info.Prefix))
            {
                return _context.DefaultGenerateSqlString(tableInfo, columnName, info, parameters);
            }

            string tableName = _context.DatabaseHelper.GetTableNameString(tableInfo.TableOriginName, tableInfo.TableOriginSchema);
            string fieldName = _context.DatabaseHelper.GetFieldNameString(columnName);
            // 根据 字段名 转换 为根据数字相加的 字段名
            string convertColumnName = string.Format(_context.GetIDColumnString(info), fieldName);
            string convertAColumnName = string.Format(_context.GetIDColumnString(info), "a." + fieldName);
            string convertBColumnName = string.Format(_context.GetIDColumnString(info), "b." + fieldName);

            // 构造匹配用的字符串 (匹配原 ID)
            ColumnInfo db_ColumnInfo =
                _context.DatabaseHelper.GetColumnInfoFromDb(tableInfo.TableOriginSchema, tableInfo.TableOriginName, columnName);
            // The column info comes from the live database schema rather than from a caller, and
            // the single parameter created here is referenced twice in the SQL below.
            string wildcardParameterStr = GetWildcardParameter(info, parameters, db_ColumnInfo);

            // 构造 sql

            string sql = $"select min({convertColumnName}+1) from {tableName} b " +
                         $"where {fieldName} like {wildcardParameterStr} " +
                         $"and not EXISTS (select * from {tableName} a " +
                         $"where {convertAColumnName} = {convertBColumnName}+1 " +
                         $"and a.{fieldName} like {wildcardParameterStr})";


            // For every matching row b, the query keeps b+1 only if no matching row a already has
            // that number, and min picks the smallest. For example, IDs 1, 2, 3, 5 leave
            // candidates 4 and 6, so the result is 4. With no matching rows, min yields NULL.
            return sql;
        }

        /// <summary>
        /// The context receives this through the GetMidFunctionName delegate as the SQL name of the
        /// substring function.
        /// </summary>
        public static string GetMidFunctionName()
        {
            return "substring";
        }
    }
}
