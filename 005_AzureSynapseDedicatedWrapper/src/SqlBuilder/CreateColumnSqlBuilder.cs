/*
 * Builds the definition fragment for one column in a table or column statement: the wrapped column
 * name, its type and a constraint suffix. One overload reads an ADO.NET DataColumn and the other
 * reads a column definition. Both feed the same GetConstraint, so the suffix rules live in one
 * place and both paths give the same text for the same settings.
 */
using System.Data;
using GrapeCity.Forguncy.DataBaseApi;

namespace AzureSynapseDedicatedWrapper.SqlBuilder
{
    internal class CreateColumnSqlBuilder
    {
        public string CreateColumnSql(DataColumn column, FgcCreateTableOptions? options = null)
        {
            string colType = Common.GetTypeName(column, options); //类型
            // A column that belongs to no table has no primary key to check against, so it is
            // treated as a non-key column.
            bool isPrimaryKey = column.Table != null ? column.Table.PrimaryKey.Contains(column) : false;
            var constaction = GetConstraint(!column.AllowDBNull, column.Unique, column.DefaultValue, column.AutoIncrement, column.AutoIncrementSeed, column.AutoIncrementStep, isPrimaryKey);
            string result = $"{AzureSynapseDButilities.Instance.GetWrapperFullName(column.ColumnName)} {colType} {constaction}";
            return result;
        }
        public string CreateColumnSql(FgcColumnDefine columnDefine)
        {
            var constaction = GetConstraint(columnDefine.Require, columnDefine.IsUnique, columnDefine.DefaultValue, columnDefine.AutoIncrement, columnDefine.AutoIncrementSeed, columnDefine.AutoIncrementStep, columnDefine.IsPrimaryKey);
            string result = $"{AzureSynapseDButilities.Instance.GetWrapperFullName(columnDefine.Name)} {columnDefine.DBType} {constaction}";
            return result;
        }
        /// <summary>
        /// Appends the parts in a fixed order: NOT NULL, identity, UNIQUE NOT ENFORCED, then
        /// DEFAULT. Each part is empty when its flag is off, so the result can be an empty string
        /// and otherwise always starts with a space.
        /// </summary>
        private string GetConstraint(bool required, bool isUnique, object defaultValue, bool autoIncrement, long autoIncrementSeed = 0, long autoIncrementStep = 1, bool isPrimaryKey = false)
        {
            string format = "{0}{1}{2}{3}";
            string isNotNULL = "";
            string isAuto = "";
            string unique = "";
            string value = "";
            if (required)
            {
                isNotNULL = " NOT NULL";
            }
            if (autoIncrement)
            {
                // For example, seed 1 and step 1 give " identity(1,1)".
                isAuto = string.Format(" identity({0},{1})", autoIncrementSeed, autoIncrementStep);
            }
            // A primary key column gets no separate UNIQUE clause.
            if (isUnique && !isPrimaryKey)
            {
                unique = " UNIQUE NOT ENFORCED";
            }
            // A null default, or one whose text is empty, adds no DEFAULT clause.
            if (!string.IsNullOrEmpty(defaultValue?.ToString()))
            {
                value = " " + "DEFAULT" + " " + Common.GetInsertFormatValue(defaultValue);
            }
            return string.Format(format, isNotNULL, isAuto, unique, value);
        }
    }
}
