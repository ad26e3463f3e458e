using System.Collections.Generic;
using System.Data.Common;
using GrapeCity.Forguncy.DataBaseApi.Context;
using ForguncyDataAccess;

namespace PostgreSql
{
    public class NpgsqlAutoIDGenerator
    {
        private IAutoIDGeneratorContext _context { get; set; }

        public NpgsqlAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            _context = context;
        }


        public void InitAutoIDGenerator()
        {
            _context.GetNeverModeSqlString = GetNeverModeSqlString;
            _context.GetReusingModeSqlString = GetReusingModeSqlString;
        }
        
        protected string GetNeverModeSqlString(string idColumnStr, string tableName, string fieldName, FgcAutoGenreatedIDInfo info,
            ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            string extraWhere = _context.GetWherePartToMatchID(fieldName, info, parameters, columnInfo);
            // Never mode returns the largest ID plus one, so IDs 1, 2 and 5 give 6; with no
            // matching rows max yields NULL.
            return $"select max(CAST({idColumnStr}as NUMERIC)+1) from {tableName} {extraWhere}";
        }

        protected string GetReusingModeSqlString(string idColumnStr, string tableName, string fieldName, FgcAutoGenreatedIDInfo info,
            ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            string extraWhere = _context.GetWherePartToMatchID(fieldName, info, parameters, columnInfo);
            string sqlValues = $"select CAST({idColumnStr}as NUMERIC)+1 as af from {tableName} {extraWhere}";
            string sqlId = $"select CAST({idColumnStr}as NUMERIC) as bf from {tableName} {extraWhere}";
            // Reusing mode finds the first gap: candidates are each ID plus one, and a candidate
            // with no matching existing ID is free. For IDs 1, 2 and 5 the candidates are 2, 3 and
            // 6, and 3 is the smallest unmatched one.
            return string.Format("select min(a.af) from ({0}) {2} a left join ({1}) {2} b on a.af = b.bf where b.bf is null", sqlValues, sqlId, _context.DatabaseHelper.TableAliasKeyWord);
        }
    }
}
