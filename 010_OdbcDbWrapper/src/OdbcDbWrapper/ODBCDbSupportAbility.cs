/*
 * Tells the Forguncy database API which features an ODBC-linked database offers. Table, view and
 * column changes, linked table editing, stored procedure calls and raw SQL commands are all turned
 * off, while DDL inside transactions is reported as supported. It also screens column types: it
 * rejects ntext and text, and it keeps enum columns from being marked required.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;

namespace OdbcDbWrapper
{
    public class ODBCDbSupportAbility : DbAbilitySupport
    {
        /// <summary>
        /// IsInvalidDataColumnType compares types case-insensitively, so "TEXT" and "NText" are
        /// rejected as well.
        /// </summary>
        readonly List<string> _unSupportDataColumnTypeList = new List<string>()
        {
            "ntext",
            "text"
        };

        public override bool IsSupportCreateTable => false;

        public override bool IsSupportRenameTable => false;

        public override bool IsSupportCreateView => false;
        public override bool IsSupportDropView => false;
        public override bool IsSupportRenameView => false;

        public override bool IsSupportCreateColumn => false;
        public override bool IsSupportInsertColumn => false;
        public override bool IsSupportDropColumn => false;
        public override bool IsSupportRenameColumn => false;
        public override bool IsSupportRowVersionColumn => false;
        public override bool IsSupportChangeColumnRequired => false;
        public override bool IsSupportChangeColumnUnique => false;
        public override bool IsSupportChangeColumnDefaultValue => false;
        public override bool IsSupportChangeColumnDataType => false;
        public override bool IsSupportChangeColumnLength => false;

        public override bool IsSupportEditLinkedTable => false;
        public override bool IsSupportEditLinkedTableData => false;
        public override bool IsSupportEditLinkedView => false;

        public override bool IsSupportCallStoredProcedure => false;

        public override bool IsSupportExecuteSqlCommand => false;

        public override bool IsSupportConvertBuiltinTables => false;

        public override bool IsTransactionSupportDDL => true;


        public override bool IsInvalidDataColumnType(string columnType)
        {
            // A null or empty type is never treated as invalid.
            if (string.IsNullOrEmpty(columnType))
            {
                return false;
            }

            return _unSupportDataColumnTypeList.Any(i => i.ToLower() == columnType?.ToLower());
        }

        public override bool IsColumnSupportRequired(string columnType, Hashtable props)
        {
            // The props table is not consulted, and only the exact, case-sensitive type name
            // "enum" is refused.
            return columnType != "enum";
        }
    }
}
