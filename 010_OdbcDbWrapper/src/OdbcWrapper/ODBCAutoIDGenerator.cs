using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using System;
using System.Collections.Generic;
using Tuple = System.ValueTuple;
using System.Data;
using System.Data.Common;
using System.Linq;
using Forguncy;
using ForguncyDataAccess;
using System.Text;

namespace OdbcWrapper
{
    public class ODBCAutoIDGenerator
    {
        IAutoIDGeneratorContext _context { get; set; }

        public ODBCAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            this._context = context;
        }

        public void InitAutoIDGenerator()
        {
            // Each assignment replaces the context's default callback, so later ID generation
            // calls back into this class.
            _context.GetWherePartToMatchID = new Func<string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string>(GetWherePartToMatchID);
            _context.GetReusingModeSqlString = new Func<string, string, string, FgcAutoGenreatedIDInfo, ICollection<DbParameter>, ColumnInfo, string>(GetReusingModeSqlString);
            _context.GetMidFunctionName = new Func<string>(GetMidFunctionName);
            _context.IsValueExists = new Func<LinkedTableInfo, string, string, bool>(IsValueExists);
        }

        protected string GetReusingModeSqlString(string idColumnStr, string tableName, string fieldName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            var wherePart = GetWherePartToMatchID(fieldName, info, parameters, columnInfo);

            // Adding 1 to each ID makes every row a candidate "next" ID, and the ascending order
            // is what the gap scan in GetIDFromDataTableInReusingMode relies on.
            return $"select {idColumnStr}+1 from {tableName} {wherePart} order by {idColumnStr}+1 asc";
        }

        protected string GetMidFunctionName()
        {
            return "mid";
        }

        protected bool IsValueExists(LinkedTableInfo tableInfo, string columnName, string value)
        {
            return true;
        }

        protected string GetWherePartToMatchID(string columnName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            // An empty wildcard string means IDs are compared only by their text length. For
            // example, IdStrLength 5 on column Code yields "where {FN LENGTH(Code)} = 5".
            if(String.IsNullOrEmpty(_context.GetWildcardString(info)))
            {
                var sqlBuilder = new StringBuilder();
                sqlBuilder.Append("where ");
                sqlBuilder.Append("{FN LENGTH(");
                sqlBuilder.Append(columnName);
                sqlBuilder.Append(")} = ");
                sqlBuilder.Append(info.IdStrLength.ToString());
                return sqlBuilder.ToString();
            }
            else
            {
                // With a wildcard present, matching is left to the context's default
                // implementation.
                return _context.DefaultGetWherePartToMatchID(columnName, info, parameters, columnInfo);
            }
        }

        /// <summary>
        /// Reads rows holding ID+1 values in ascending order, as produced by
        /// GetReusingModeSqlString. Rows[0] is read directly, so the table must have at least one
        /// row.
        /// </summary>
        protected double GetIDFromDataTableInReusingMode(DataTable datatable)
        {
            // If the smallest value is not 2, ID 1 is not taken, so 1 is returned.
            if (ConvertToDouble(datatable.Rows[0][0]) != 2)
            {
                return 1;
            }

            for (int i = 1; i < datatable.Rows.Count; i++)
            {
                double currentValue = ConvertToDouble(datatable.Rows[i - 1][0]);
                // A step larger than 1 marks a gap. For rows 2, 3, 5 (IDs 1, 2, 4), the step 5 − 3
                // = 2 returns 3, the first free ID.
                if (ConvertToDouble(datatable.Rows[i][0]) - currentValue > 1)
                {
                    return currentValue;
                }
            }

            // With no gaps, the last value (largest ID + 1) is the next ID.
            return ConvertToDouble(datatable.Rows[datatable.Rows.Count - 1][0]);
        }

        protected double ConvertToDouble(object value)
        {
            // The cast unboxes SuperConverter's object result, so it must come back as a double.
            return (double)SuperConverter.Convert(value, typeof(double));
        }
    }
}
