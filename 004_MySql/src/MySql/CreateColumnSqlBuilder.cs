/*
 * Turns a column description, either an ADO.NET DataColumn or an FgcColumnDefine, into the
 * column-definition text used by CREATE TABLE and ALTER TABLE. That text is the wrapped name, the
 * type and a constraint suffix built by GetConstraint.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Data;

namespace MySql
{
    internal class CreateColumnSqlBuilder
    {
        /// <summary>
        /// The type comes from Common.GetTypeName with the table options. A column counts as unique
        /// if either DataColumn.Unique or the GetUnique extension reports it.
        /// </summary>
        public string CreateColumnSql(DataColumn column, bool isNeedToSetUnique = true, FgcCreateTableOptions options = null)
        {
            var columnSqlFormat = "{0} {1} {2}";
            var type = Common.GetTypeName(column, options);
            var unique = column.Unique || column.GetUnique();
            var constraint = GetConstraint(!column.AllowDBNull, unique, column.DefaultValue, column.AutoIncrement, isNeedToSetUnique);

            return string.Format(columnSqlFormat, MySqlDButilities.Instance.GetObjectNameWithSeparator(column.ColumnName), type, constraint);
        }

        /// <summary>
        /// DBType is written exactly as given, with no type mapping.
        /// </summary>
        public string CreateColumnSql(FgcColumnDefine columnDefine, bool isNeedToSetUnique = true)
        {
            var columnSqlFormat = "{0} {1} {2}";
            var constraint = GetConstraint(columnDefine.Require, columnDefine.IsUnique, columnDefine.DefaultValue, columnDefine.AutoIncrement, isNeedToSetUnique);

            return string.Format(columnSqlFormat, MySqlDButilities.Instance.GetObjectNameWithSeparator(columnDefine.Name), columnDefine.DBType, constraint);
        }

        public string CreateTimeStampColumnSql(DataColumn column)
        {
            return string.Format("{0} TIMESTAMP(6) DEFAULT CURRENT_TIMESTAMP(6) ON UPDATE CURRENT_TIMESTAMP(6)", MySqlDButilities.Instance.GetObjectNameWithSeparator(column.ColumnName));
        }

        /// <summary>
        /// Each part carries its own leading space, and the parts are joined in the order
        /// nullability, AUTO_INCREMENT, UNIQUE, DEFAULT. Example: a column that is required, not
        /// auto-increment, unique and has default 5 gives " NOT NULL UNIQUE DEFAULT " followed by
        /// the formatted 5.
        /// </summary>
        private string GetConstraint(Boolean required, bool isUnique, object defaultValue, bool autoIncrement, bool isNeedToSetUnique = true)
        {
            var constraintSqlFormat = "{0}{1}{2}{3}";
            var isNull = " NULL";
            var isIncrement = "";
            var constrain = "";
            var defaultValueStr = "";


            if (required)
                isNull = " NOT NULL";

            if (autoIncrement)
                isIncrement = " AUTO_INCREMENT";

            //UNQUIE 跟随表创建
            if( isNeedToSetUnique && isUnique)
                constrain = " UNIQUE";

            // A null default, an empty text, or the text NULL in any letter case adds no DEFAULT
            // clause, so such a column gets no explicit default.
            if (!string.IsNullOrEmpty(defaultValue?.ToString()) && defaultValue.ToString().ToUpper() != "NULL")
                defaultValueStr = " DEFAULT " + Common.GetInsertFormatValue(defaultValue);

            return string.Format(constraintSqlFormat, isNull, isIncrement, constrain, defaultValueStr);
        }
    }
}
