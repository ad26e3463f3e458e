/*
 * Renders one column definition, name, type and inline constraints, for CREATE TABLE or ALTER
 * TABLE ADD. Both overloads feed GetConstraint, which appends NOT NULL, identity, UNIQUE and
 * DEFAULT clauses in that fixed order; the DataColumn overload infers type and uniqueness, while
 * the FgcColumnDefine overload uses its stated values.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Data;
using System.Linq;

namespace SqlServerWrapper.SqlBuilder
{
    internal class CreateColumnSqlBuilder
    {
        public string CreateColumnSql(DataColumn column, FgcCreateTableOptions? options=null)
        {
            var columnType = Common.GetTypeName(column, options);
            bool isPrimaryKey = false;
            // Table is null for a detached column, so the primary key lookup is skipped and
            // isPrimaryKey stays false.
            if(column.Table != null)
            {
                isPrimaryKey = column.Table.PrimaryKey.Contains(column);
            }
            // Uniqueness comes from either the DataColumn flag or the GetUnique extension.
            bool isUnique = column.Unique || column.GetUnique();
            var constraint = GetConstraint(!column.AllowDBNull,
                isUnique,
                column.DefaultValue,
                column.AutoIncrement,
                column.AutoIncrementSeed,
                column.AutoIncrementStep,
                isPrimaryKey);
            var colunmName = SqlServerDButilities.Instance.GetWrapperFullName(column.ColumnName, null);
            return $"{colunmName} {columnType} {constraint}";
        }

        public string CreateColumnSql(FgcColumnDefine columnDefine)
        {
            var constraint = GetConstraint(columnDefine.Require, 
                columnDefine.IsUnique, 
                columnDefine.DefaultValue, 
                columnDefine.AutoIncrement, columnDefine.AutoIncrementSeed, 
                columnDefine.AutoIncrementStep, 
                columnDefine.IsPrimaryKey);
            var columnName = SqlServerDButilities.Instance.GetWrapperFullName(columnDefine.Name, null);
            // Type text is taken verbatim from DBType with no mapping.
            return $"{columnName} {columnDefine.DBType} {constraint}";

        }

        private string GetConstraint(bool required, bool isUnique, object defaultValue, bool autoIncrement,long autoIncrementSeed = 0,long autoIncrementStep = 1, bool isPrimaryKey = false)
        {
            
            // Each part carries its own leading space or is empty, so absent clauses leave no
            // gaps; e.g. required, unique, default 5 gives " NOT NULL UNIQUE DEFAULT 5".
            string format = "{0}{1}{2}{3}";
            var requiredStr = "";
            var autoIncrementStr = "";
            var uniqueStr = "";
            var defaultValueStr = "";

            if (required)
            {
                requiredStr = " NOT NULL";
            }

            if (autoIncrement)
            {
                autoIncrementStr = string.Format(" identity({0},{1})", autoIncrementSeed, autoIncrementStep);
            }

            if (isUnique)
            {
                uniqueStr = " UNIQUE";
            }

            var insertValue = Common.GetInsertFormatValue(defaultValue);
            // DEFAULT is added only when the value's ToString is non-empty, so null, an empty
            // string and DBNull.Value give no DEFAULT clause.
            if (!string.IsNullOrEmpty(defaultValue?.ToString()))
            {
                defaultValueStr = " DEFAULT " + insertValue;
            }

            return string.Format(format, requiredStr, autoIncrementStr, uniqueStr, defaultValueStr);
        }
    }
}
