/*
 * Builds one column clause for an Oracle CREATE TABLE statement: the wrapped column name, type,
 * default and required parts, joined by single spaces, so any empty part leaves extra spaces. The
 * DataColumn overload derives the type from the table options and passes no quote to the default.
 * The FgcColumnDefine overload uses its DBType text verbatim and forwards the caller's quote.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System.Data;

namespace OracleWrapper.SqlBuilder
{
    internal class CreateColumnSqlBuilder
   
    {
        public string CreateColumnSql(DataColumn column, FgcCreateTableOptions? options = null)
        {
            var type = Common.GetTypeName(column, options);
            var defaut = Common.GetDefaultConstraint(column.DefaultValue,null);
            // Passes true when the column disallows nulls, so the required part reflects
            // AllowDBNull being false.
            var require = Common.GetRequireConstraint(!column.AllowDBNull);
            return $"{OracleDBUtilities.Instance.GetObjectNameWithSeparator(column.ColumnName)} {type} {defaut} {require}";
        }

        public string CreateColumnSql(FgcColumnDefine columnDefine, string quote = null)
        {
            var defaut = Common.GetDefaultConstraint(columnDefine.DefaultValue,quote);
            var require = Common.GetRequireConstraint(columnDefine.Require);
            return $"{OracleDBUtilities.Instance.GetObjectNameWithSeparator(columnDefine.Name)} {columnDefine.DBType} {defaut} {require}";
        }
    }
}
