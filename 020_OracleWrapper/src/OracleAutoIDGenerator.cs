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
                // Prefix and suffix are concatenated into the pattern unescaped, so regex
                // characters in them act as pattern syntax; with IdStrLength 4 and prefix "A",
                // only "A" plus exactly four digits matches.
                var strRegex = "^" + info.Prefix + "[0-9]{" + info.IdStrLength + "}" + info.Suffix+"$";
                var parameterStr = _context.DatabaseHelper.CreateParameter(strRegex, parameters, columnInfo);
                // The pattern is sent as a bound parameter, not inlined, and regexp_like runs it
                // on the database side.
                return string.Format(@"where regexp_like({0},{1})", columnName , parameterStr);
            }
    }
}
