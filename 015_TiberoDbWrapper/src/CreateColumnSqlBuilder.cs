/*
 * Turns a column description, either a DataColumn with create-table options or an FgcColumnDefine,
 * into one column clause of a CREATE TABLE body: the separator-quoted name, the type name, then
 * the constraint text. Both overloads share GetConstraint, whose text holds a default clause and a
 * not-null clause built by Common.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Data;
using System.Linq;
using static TiberoDbWrapper.TiberoDButilities;

namespace TiberoDbWrapper
{
    internal class CreateColumnSqlBuilder
    {
        /// <summary>
        /// The type comes from Common.GetTypeName with the options, and a column with no Table is
        /// never treated as a primary key column.
        /// </summary>
        public static string CreateColumnSql(System.Data.DataColumn column, FgcCreateTableOptions options = null)
        {
            string sql = "{0} {1} {2}";
            string wrapperTypeStr;
            wrapperTypeStr = Common.GetTypeName(column, options);
            bool isPrimaryKey = false;
            if (column.Table != null)
            {
                isPrimaryKey = column.Table.PrimaryKey.Contains(column);
            }
            bool isUnique = column.Unique || column.GetUnique();

            string constraintStr = GetConstraint(column.ColumnName, !column.AllowDBNull, column.DefaultValue, isUnique, isPrimaryKey);
            sql = string.Format(sql, Instance.GetObjectNameWithSeparator(column.ColumnName), wrapperTypeStr, constraintStr);
            return sql;
        }

        public static object CreateColumnSql(FgcColumnDefine columnDefine)
        {
            string constraintStr = GetConstraint(columnDefine.Name, columnDefine.Require, columnDefine.DefaultValue, columnDefine.IsUnique, columnDefine.IsPrimaryKey);
            return $"{Instance.GetObjectNameWithSeparator(columnDefine.Name)} {columnDefine.DBType} {constraintStr}";
        }

        /// <summary>
        /// A default whose ToString is null or empty counts as none. The FGC_Rowversion check runs
        /// after the default check, so that column gets DEFAULT CURRENT_TIMESTAMP whatever its
        /// default value. With no default, the result starts with a space.
        /// </summary>
        static string GetConstraint(string columnName, bool required, object defaultVal, bool isUnique = false, bool isPrimaryKey = false)
        {
            string required2 = "";
            if (!string.IsNullOrEmpty(defaultVal?.ToString()))
            {
                required2 = Common.GetDefaultValueDefineSql(defaultVal);
            }
            if (columnName == "FGC_Rowversion")
            {
                required2 = "DEFAULT CURRENT_TIMESTAMP";
            }
            return $"{required2} {Common.GetRequireDefineSql(required)}";
        }
    }
}
