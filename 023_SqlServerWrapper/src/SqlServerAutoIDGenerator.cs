/*
 * Supplies SQL Server versions of three auto-ID hooks by assigning its own methods onto the shared
 * generator context in InitAutoIDGenerator, which must run before the context uses them. IDs are
 * matched with a LIKE pattern, passed as a parameter, built from the ID's prefix, a run of digit
 * classes and its suffix. When abandoned IDs are to be reused and there is no prefix,
 * GenerateSqlString builds a query for the lowest free ID that follows an existing one; otherwise
 * it defers to the context's default.
 */
using Forguncy;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace SqlServerWrapper
{
    public class SqlServerAutoIDGenerator
    {
        private IAutoIDGeneratorContext _context {get;set;}
        public SqlServerAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            _context = context;
        }

        public void InitAutoIDGenerator()
        {
            _context.GetWherePartToMatchID = GetWherePartToMatchID;
            _context.GenerateSqlString = GenerateSqlString;
            _context.GetMidFunctionName = GetMidFunctionName;
        }

        public string GetWherePartToMatchID(string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            string wildcardParameter = GetWildcardParameter(info, parameters, columnInfo);
            return "where " + columnName + " like " + wildcardParameter;
        }

        /// <summary>
        /// Builds one [0-9] per ID digit between prefix and suffix and registers the result as a
        /// parameter; for prefix "A", length 3 and an empty suffix the pattern is A[0-9][0-9][0-9].
        /// </summary>
        string GetWildcardParameter(FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            string addMask = string.Empty;
            for (var n = 0; n < info.IdStrLength; n++)
            {
                addMask += "[0-9]";
            }
            addMask = info.Prefix + addMask + info.Suffix;
            var wildcardParameter = _context.DatabaseHelper.CreateParameter(addMask, parameters, columnInfo);
            return wildcardParameter;
        }

        public string GenerateSqlString(LinkedTableInfo tableInfo, string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters)
        {
            //当没有使用自动补全或有前缀时（有前缀的时候会存在匹配不到情况)
            if (info.Setting.ReusingMode == FgcAbandonedIDReusingMode.None || !string.IsNullOrEmpty(info.Prefix))
            {
                return _context.DefaultGenerateSqlString(tableInfo, columnName, info, parameters);
            }
            string tableName = _context.DatabaseHelper.GetTableNameString(tableInfo.TableOriginName, tableInfo.TableOriginSchema);
            string colName = _context.DatabaseHelper.GetFieldNameString(columnName);

            // GetIDColumnString returns a format string with a {0} slot, so filling it with the
            // bare, a.- and b.-qualified column gives the same ID expression over the outer row b
            // and the inner row a.
            string oldIdSqlPart = string.Format(_context.GetIDColumnString(info), colName);
            string newIdSqlPart = string.Format(_context.GetIDColumnString(info), "a." + colName);
            string previousIdSqlPart = string.Format(_context.GetIDColumnString(info), "b." + colName);
            var columnInfo = _context.DatabaseHelper.GetColumnInfoFromDb(tableInfo.TableOriginSchema, tableInfo.TableOriginName, columnName);
            var wildcardParameter = GetWildcardParameter(info, parameters, columnInfo);
            // Picks the smallest id+1 among matching rows whose successor is absent; with IDs 1,
            // 2, 3 and 5 the candidates are 4 and 6, so 4 is returned.
            return string.Format("select min({0}+1) from {1} b where {2} like {3} and not EXISTS (select * from {1} a where {4} = {5}+1 and a.{2} like {3})", oldIdSqlPart, tableName, colName, wildcardParameter, newIdSqlPart, previousIdSqlPart);
        }

        public string GetMidFunctionName()
        {
            return "substring";
        }
    }
}
