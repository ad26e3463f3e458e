/*
 * Describes which column features the HANA database supports. It has no row-version columns and
 * rejects the ntext and text column types. It allows the required flag on every column type except
 * enum, and disallows aggregates over large-object and array types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;

namespace HanaDbWrapper
{
    public class  HanaDbSupportAbility : DbAbilitySupport
    {
        private readonly List<string> _unSupportDataColumnTypeList = new List<string>()
        {
            "ntext",
            "text",    
        };
        
        /// <summary>
        /// Matched with the HashSet's default case-sensitive comparer, so only these upper-case
        /// spellings are excluded from aggregates.
        /// </summary>
        private readonly HashSet<string> _unSupportAggregateList = new HashSet<string>()
        {
            "BLOB",
            "CLOB",
            "NCLOB",
            "TEXT",
            "ARRAY"
        };

        public override bool IsSupportRowVersionColumn => false;

        public override bool IsInvalidDataColumnType(string columnType)
        {
            if (string.IsNullOrEmpty(columnType))
            {
                return false;
            }

            // Compares lower-cased names, so "NTEXT" or "Text" also count as invalid; null or
            // empty types are valid.
            return _unSupportDataColumnTypeList.Any(i => i.ToLower() == columnType?.ToLower());
        }

        public override bool IsColumnSupportRequired(string columnType, Hashtable props)
        {
            // Exact, case-sensitive match: only the literal "enum" is refused.
            return columnType != "enum";
        }

        public override bool IsDbTypeSupportAggregate(string dbType)
        {
            return !_unSupportAggregateList.Contains(dbType);
        }

    }
}
