using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System.Data.Common;


namespace OracleWrapper
{
    public class OracleAutoIDGenerator
    {
        IAutoIDGeneratorContext _context { get; set; }
        public OracleAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            _context = context;
        }

        public void InitAutoIDGenerator()
        { 
            _context.GetWherePartToMatchID = GetWherePartToMatchID;
        }
        
        public string GetWherePartToMatchID(string columnName, FgcAutoGenreatedIDInfo info, System.Collections.Generic.ICollection<DbParameter> parameters, ColumnInfo columnInfo)
            {
                // Prefix and suffix are escaped before being concatenated into the pattern, so regex
                // characters in them match literally; with IdStrLength 4 and prefix "A",
                // only "A" plus exactly four digits matches.
                var strRegex = "^" + EscapeRegex(info.Prefix) + "[0-9]{" + info.IdStrLength + "}" + EscapeRegex(info.Suffix)+"$";
                var parameterStr = _context.DatabaseHelper.CreateParameter(strRegex, parameters, columnInfo);
                // The pattern is sent as a bound parameter, not inlined, and regexp_like runs it
                // on the database side.
                return string.Format(@"where regexp_like({0},{1})", columnName , parameterStr);
            }

        private static string EscapeRegex(string value)
        {
            return System.Text.RegularExpressions.Regex.Replace(value ?? "", @"[\\^$.|?*+()\[\]{}]", @"\$0");
        }
    }
}
