/*
 * Builds SQL Server statements that add, rename, alter and drop table columns and their unique and
 * default constraints, passing table and column names through
 * SqlServerDButilities.Instance.GetWrapperFullName. Column text for ADD comes from
 * CreateColumnSqlBuilder, and the ALTER COLUMN text is built by the five-argument
 * GetAlterColumnDefineSqlInternal. GetMigrateColumnSql compares an old and a new FgcColumnDefine
 * and lazily yields an ordered list: drop the old unique and default constraints, rename, change
 * type or nullability, then add the new unique and default constraints under the new name. Every
 * method returns text only; running it is left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection.Emit;
using GrapeCity.Forguncy.DataBaseApi;
using SqlServerWrapper.SqlBuilder;
using ForguncyCoreUtilities;

namespace SqlServerWrapper.SqlBuilder
{
    internal class AlterTableColumnSqlBuilder
    {
        /// <summary>
        /// 获取 新增列 Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public string GetAddColumnSql(string tableSchema,string tableName, DataColumn column)
        {
            // Produces ALTER TABLE <wrapped table> ADD <column definition>; the column text, with
            // any NOT NULL, identity, UNIQUE and DEFAULT clauses, comes from
            // CreateColumnSqlBuilder, which infers the type from the DataColumn.
            var sql = $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName,tableSchema)} ADD {new CreateColumnSqlBuilder().CreateColumnSql(column)};";
            return sql;
        }

        /// <summary>
        /// 获取 新增列 Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="columnDefine"></param>
        /// <returns></returns>
        public string GetAddColumnSql(string tableSchema,string tableName, FgcColumnDefine columnDefine)
        {
            // Same statement shape as the DataColumn overload, but the column type is taken
            // verbatim from columnDefine.DBType.
            var sql = $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName,tableSchema)} ADD {new CreateColumnSqlBuilder().CreateColumnSql(columnDefine)};";
            return sql;
        }

        /// <summary>
        /// 获取重命名列Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="oldColumnName"></param>
        /// <param name="newColumnName"></param>
        /// <returns></returns>
        public string GetRenameColumnSql(string tableSchema,string tableName, string oldColumnName, string newColumnName)
        {
            // sp_rename gets the current column as one string 'table.[column]' and the new name
            // without brackets; EscapeLiteral doubles single quotes so each value stays inside its
            // N'...' literal, e.g. a column O'Brien is written [O''Brien].
            string sql =
                $"EXEC sp_rename N'{EscapeLiteral($"{SqlServerDButilities.Instance.GetWrapperFullName(tableName,tableSchema)}.[{oldColumnName}]")}', N'{EscapeLiteral(newColumnName)}', 'COLUMN';";
            return sql;
        }

        /// <summary>
        /// Doubles every single quote for use inside a T-SQL string literal; null in gives null
        /// out, which interpolates as empty text.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// 列结构迁移方法。
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="oldColumnDefine"></param>
        /// <param name="newColumnDefine"></param>
        /// <returns></returns>
        public IEnumerable<string> GetMigrateColumnSql(string tableSchema, string tableName, FgcColumnDefine oldColumnDefine, FgcColumnDefine newColumnDefine)
        {
            // diff is a flag set of the properties that differ; each block below tests one flag,
            // so one migration can emit several statements. Being an iterator, none of this runs
            // until the caller enumerates the result.
            ColumnPropertyType diff = oldColumnDefine.PropertyDiff(newColumnDefine);

            if (diff.HasFlag(ColumnPropertyType.IsUnique))
            {
                // Drops only constraints the old column actually had and whose names are recorded;
                // with no recorded names this step yields nothing.
                if (oldColumnDefine.IsUnique && oldColumnDefine.UQConstraintNames?.Any() == true)
                {
                    foreach (var constraintName in oldColumnDefine.UQConstraintNames)
                    {
                        yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, constraintName);
                    }

                }
            }

            // Names come from the old definition because the old constraints are the ones still in
            // the database at this point, before the rename and ALTER COLUMN below.
            if (diff.HasFlag(ColumnPropertyType.DefaultValue))
            {
                //默认值会映射到SQLserver的默认约束，更改时需要先删除此前的默认约束，再添加默认值，否则会冲突
                if (!oldColumnDefine.DefaultValue.IsEmpty() && oldColumnDefine.DKConstraintNames?.Any() == true)
                {
                    foreach (var constraintName in oldColumnDefine.DKConstraintNames)
                    {
                        yield return TableSqlBuilder.GetDropConstraintSql(tableSchema, tableName, constraintName);
                    }

                }
            }

            // The rename comes before ALTER COLUMN and the constraint additions, since those all
            // address the column by newColumnDefine.Name.
            if (diff.HasFlag(ColumnPropertyType.Name))
            {
                //改名操作
                yield return GetRenameColumnSql(tableSchema, tableName, oldColumnDefine.Name, newColumnDefine.Name);
            }

            // One ALTER COLUMN restates type and nullability together, so it is emitted when
            // either changed; e.g. if only Require changed, DBType is re-sent unchanged alongside
            // NOT NULL.
            if (diff.HasFlag(ColumnPropertyType.DataType) || diff.HasFlag(ColumnPropertyType.Require))
            {
                //列类型。数据长度。非空属性的更改通过一个语句完成；
                yield return
                    GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumnDefine.Name, newColumnDefine.DBType, newColumnDefine.Require);
            }

            // Added after the type change, so the constraint is created against the final column
            // type. When IsUnique changed to false, the drop at the top is the only step.
            if (diff.HasFlag(ColumnPropertyType.IsUnique))
            {
                //非空唯一属性，对应的是数据库中的唯一约束。
                if (newColumnDefine.IsUnique)
                {
                    // Gets a freshly generated constraint name rather than reusing the old one.
                    yield return GetAddColumnUniqueSql(tableSchema, tableName, newColumnDefine.Name);
                }
            }

            // A changed default that is now empty ends with the earlier drop and no new default.
            if (diff.HasFlag(ColumnPropertyType.DefaultValue))
            {
                //默认值属性，对应的是数据库中的默认值
                if (!newColumnDefine.DefaultValue.IsEmpty())
                {
                    yield return GetAddColumnDefaultValueSql(tableSchema, tableName, newColumnDefine.Name,
                        newColumnDefine.DefaultValue);
                }
            }
        }

        /// <summary>
        /// 获取 列 Drop Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="columnName"></param> 
        /// <returns></returns>
        public string GetDropColumnSql(string tableSchema, string tableName, string columnName)
        {
            // The column is wrapped with a null schema so only its own name is quoted.
            var sql = $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName,tableSchema)} DROP COLUMN {SqlServerDButilities.Instance.GetWrapperFullName(columnName,null)};";
            return sql;
        }

        #region 此前的列内容修改操作，根据老代码进行了reformat，但是没有做实际功能修改

        /// <summary>
        /// 获取列类型修改 Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="newColumn"></param>
        /// <returns></returns>
        
        public string GetAlterColumnTypeSql(string tableSchema,string tableName, DataColumn newColumn )
        {
            // Type, length and nullability changes all emit the same full ALTER COLUMN from the
            // DataColumn, so each call restates all three properties.
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn);
        }

        /// <summary>
        /// 获取列类长度修改 Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="newColumn"></param>
        /// <returns></returns>
        public string GetAlterColumnLengthSql(string tableSchema,string tableName, DataColumn newColumn)
        {
            // Length is part of the type text from Common.GetTypeName, e.g. MaxLength 200 gives
            // nvarchar(200), so this is identical to GetAlterColumnTypeSql.
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn);
        }

        /// <summary>
        /// 获取列非空属性 Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="newColumn"></param>
        /// <returns></returns>
        public string GetAlterColumnRequireSql(string tableSchema,string tableName, DataColumn newColumn)
        {
            // Nullability comes from !AllowDBNull; the type is restated as well.
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn);
        }


        #endregion


        public string GetAddColumnUniqueSql(string tableSchema, string tableName, string columnName)
        {
            // The name is UK_ plus the table name plus a GUID in format N (32 hex digits, no
            // dashes), so repeated calls give distinct names.
            string constraintName = SqlServerDButilities.Instance.GetWrapperFullName("UK_" + tableName + "_" + Guid.NewGuid().ToString("N"), null);

            var sql =
                $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD CONSTRAINT {constraintName} UNIQUE ({SqlServerDButilities.Instance.GetWrapperFullName(columnName, null)});";
            return sql;
        }

        /// <summary>
        /// 获取 列唯一性 修改 Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="uniqueConstraintNames"></param>
        /// <returns></returns>
        public string GetDropColumnUniqueConstraintSql(string tableSchema, string tableName, List<string> uniqueConstraintNames)
        {
            // All listed constraints are dropped in one ALTER TABLE ... DROP CONSTRAINT statement
            // with comma-separated names.
            return GetDropConstraintSqlInternal(tableSchema, tableName, uniqueConstraintNames);
        }

        /// <summary>
        /// A non-empty constraint argument replaces the generated DK_ name; the default literal
        /// comes from Common.GetInsertFormatValue, e.g. the string abc becomes N'abc' and true
        /// becomes 1.
        /// </summary>
        public string GetAddColumnDefaultValueSql(string tableSchema, string tableName, string columnName, object defaultValue, string constraint = "")
        {
            string constraintName = SqlServerDButilities.Instance.GetWrapperFullName("DK_" + tableName + "_" + Guid.NewGuid().ToString("N"), null);
            if (!string.IsNullOrEmpty(constraint))
            {
                constraintName = SqlServerDButilities.Instance.GetWrapperFullName(constraint, null);
            }
            string insertValue = Common.GetInsertFormatValue(defaultValue);
            var sql =
                $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ADD CONSTRAINT {constraintName} DEFAULT {insertValue} FOR {SqlServerDButilities.Instance.GetWrapperFullName(columnName, null)};";
            return sql;
        }

        /// <summary>
        /// 获取 列默认值约束 修改 Sql
        /// </summary>
        /// <param name="tableSchema"></param>
        /// <param name="tableName"></param>
        /// <param name="defaultConstraintNames"></param>
        /// <returns></returns>
        public string GetDropColumnDefaultConstraintSql(string tableSchema, string tableName, List<string> defaultConstraintNames)
        {
            // Same comma-joined drop as the unique variant; only the list decides which
            // constraints go.
            return GetDropConstraintSqlInternal(tableSchema, tableName, defaultConstraintNames);
        }



        /// <summary>
        /// Maps a DataColumn onto the general overload: type from Common.GetTypeName without
        /// options, required as the inverse of AllowDBNull.
        /// </summary>
        private string GetAlterColumnDefineSqlInternal(string tableSchema, string tableName, DataColumn newColumn)
        {
            return GetAlterColumnDefineSqlInternal(tableSchema, tableName, newColumn.ColumnName, Common.GetTypeName(newColumn), !newColumn.AllowDBNull);
        }

        private string GetAlterColumnDefineSqlInternal(string tableSchema, string tableName, string columnName, string columnType, bool required)
        {
            // Nullability is always written out, so required false turns a NOT NULL column
            // nullable.
            var columnRequire = required ? "NOT NULL" : "NULL";
            var sql =
                $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} ALTER COLUMN {SqlServerDButilities.Instance.GetWrapperFullName(columnName, null)} {columnType} {columnRequire};";
            return sql;
        }

        private string GetDropConstraintSqlInternal(string tableSchema, string tableName, List<string> constraintList)
        {
            // Each name is wrapped separately before joining, e.g. two names give one statement
            // dropping both.
            var constraintNames = constraintList.Select(c => SqlServerDButilities.Instance.GetWrapperFullName(c, null));
            var sql =
                $"ALTER TABLE {SqlServerDButilities.Instance.GetWrapperFullName(tableName, tableSchema)} DROP CONSTRAINT {string.Join(",", constraintNames)};";
            return sql;
        }
    }
}
