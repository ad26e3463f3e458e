/*
 * Capability answers the host queries before changing a PostgreSQL table. Inserting columns and
 * rowversion columns are refused outright. The other overrides decide, from the column type and
 * properties, whether unique, required and default-value changes are allowed, and whether the type
 * itself is usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;
using ForguncyCoreUtilities;

namespace PostgreSqlWrapper
{
    public class NpgsqlDbSupportAbility : DbAbilitySupport
    {
        public override bool IsSupportInsertColumn
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Lower-case type names that IsColumnSupportUnique rejects for unique constraints.
        /// </summary>
        readonly List<string> _unSupportUniqueList = new List<string> { "box", "circle", "json", "line", "lseg", "path", "point", "polygon", "xml" };

        public override bool IsSupportRowVersionColumn
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// bit columns cannot have their default changed, and neither can defaults of the form
        /// nextval('...'::regclass), which a serial column gets from its sequence. For example,
        /// nextval('t_id_seq'::regclass) returns false. Both checks ignore case.
        /// </summary>
        public override bool IsColumnSupportChangeDefaultValue(string columnType, object defaultValue, Hashtable props)
        {
            if (new List<string>() { "bit" }.Contains(columnType?.ToLower() ?? ""))
            {
                return false;
            }

            var defaultString = defaultValue?.ToString()?.ToLower() ?? "";
            if (!defaultString.IsEmpty())
            {
                if (defaultString.StartsWith("nextval('") && defaultString.EndsWith("'::regclass)"))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// 当列是String类型但是长度是max类型时,不做unique,和当时数据表设计的时候保持一致
        /// </summary>
        /// <param name="columnType"></param>
        /// <param name="props"></param>
        /// <returns></returns>
        public override bool IsColumnSupportUnique(string columnType, Hashtable props)
        {
            if (columnType == null)
                return true;
         
            // The type is lower-cased before the list lookup, so Json and JSON are rejected as
            // well.
            return (!_unSupportUniqueList.Contains(columnType.ToLower()))&&(PostgreSql.NpgsqlDButilities.Instance.GetLinkColumnLength(props)!= "max");
        }

        readonly List<string> _unSupportDataColumnTypeList = new List<string>()
        {
            "Array", "Time_with_time_zone", "Timestamp_with_time_zone", "Bit_varying", "Bytea", "Point", "Line", "Lseg", "Box", "Path", "Polygon", "Circle", "inet", "cidr", "Macaddr", "Macaddr8", "gtsvector", "tsquery", "tsrange", "tszrange", "tsvector", "regclass", "regcollation", "regdictionary", "regnamespace", "regoper", "regoperator", "regproc", "regprocedure", "regrole", "Int4range", "Int8range", "Numrange", "daterange", "uuid", "xml", "json", "jsonb", "jsonpath", "pg_lsn", "Pg_snapshot", "Txid_snapshot", "Int2vector", "Oid_vector", "Pg_mvc_list", "Pg_ndistinct", "Pg_node_tree", "xid", "Money"
        };

        /// <summary>
        /// Null or empty counts as invalid. Spaces become underscores and the match ignores case,
        /// so "time with time zone" matches Time_with_time_zone.
        /// </summary>
        public override bool IsInvalidDataColumnType(string dbType)
        {
            if (string.IsNullOrEmpty(dbType))
            {
                return true;
            }

            string checkType = dbType.Replace(" ", "_");

            return _unSupportDataColumnTypeList.Any(i => i.ToLower() == checkType.ToLower());
        }


        /// <summary>
        /// The comparison is exact and case-sensitive; any other type, including null, may be
        /// required.
        /// </summary>
        public override bool IsColumnSupportRequired(string columnType, Hashtable props)
        {
            // enum类型 常规属性不支持非空
            return columnType != "enum";
        }
    }
}
