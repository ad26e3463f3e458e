/*
 * Supplies the Tibero SQL that the auto-ID logic on the context needs: a regexp_like WHERE part
 * that selects values shaped like generated IDs, and a query for the smallest free ID in reusing
 * mode. InitAutoIDGenerator must be called to hook both methods into the context.
 */
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace TiberoDbWrapper
{
    public class TiberoOledbAutoIDGenerator
    {
        private IAutoIDGeneratorContext _context { get; set; }

        public TiberoOledbAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            _context = context;
        }

        public void InitAutoIDGenerator()
        {
            _context.GetWherePartToMatchID = GetWherePartToMatchID;

            _context.GetReusingModeSqlString = GetReusingModeSqlString;
        }

        protected string GetWherePartToMatchID(string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            //正则表达式，逐步拼接：^前缀[0-9]{长度}后缀$
            string pattern = @"^" + EscapeRegex(info.Prefix) + "[0-9]{" + info.IdStrLength + "}" + EscapeRegex(info.Suffix) + "$";
            string parameter = _context.DatabaseHelper.CreateParameter(pattern, parameters, columnInfo);
            string wherePart = string.Format("where regexp_like({0},{1})", columnName, parameter);
            return wherePart;
        }

        protected string GetReusingModeSqlString(string idColumnStr, string tableName, string fieldName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            // Each call adds its own parameter, so the pattern is bound twice. Subquery a gives
            // each matching idColumnStr value plus one, and b gives the values themselves. The
            // left join keeps a values with no match, so 1, 2 and 4 yield min(3,5) = 3.
            string wherePartFirst = GetWherePartToMatchID(fieldName, info, parameters, columnInfo);
            string sqlSelectFirst = "select " + idColumnStr + "+1 as af from " + tableName + " " + wherePartFirst;

            string wherePartSecond = GetWherePartToMatchID(fieldName, info, parameters, columnInfo);
            string sqlSelectSecond = "select " + idColumnStr + "+1-1 as bf from " + tableName + " " + wherePartSecond;
            string sql = String.Format("select min(a.af) from ({0}) {2} a left join ({1}) {2} b on a.af = b.bf where b.bf is null", sqlSelectFirst, sqlSelectSecond, _context.DatabaseHelper.TableAliasKeyWord);
            return sql;
        }

        private static string EscapeRegex(string value)
        {
            return System.Text.RegularExpressions.Regex.Replace(value ?? "", @"[\\^$.|?*+()\[\]{}]", @"\$0");
        }
    }
}
