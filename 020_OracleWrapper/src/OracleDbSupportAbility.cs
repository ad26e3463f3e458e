/*
 * Tells the shared schema layer which Oracle column operations are allowed. Inserting columns and
 * row-version columns are refused outright. Default values, unique constraints and data column
 * types are checked against fixed lists of type names.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OracleWrapper
{
    public class OracleDbSupportAbility : DbAbilitySupport
    {
        public override bool IsSupportInsertColumn => false;

        public override bool IsSupportRowVersionColumn => false;

        readonly List<string> _unSupportDefaultValueList = new List<string>()
        {
            "bfile",
            "interval year(2) to month",
            "rowid","urowid"
        };

        readonly List<string> _unSupportUniqueList = new List<string>()
        {
            "bfile",
            "blob",
            "clob",
            "nclob",
            "timestamp(6) with time zone",
        };

        readonly List<string> _unSupportDataColumnTypeList = new List<string>()
        {
            "INTERVAL YEAR TO MONTH","Clob", "NClob", "BFILE", "BINARY_FLOAT", "BINARY_DOUBLE", "LONG", "LONG RAW", "RAW",
        };

        /// <summary>
        /// A null type becomes an empty string and is allowed. Matching is exact after lowercasing,
        /// so ROWID is refused but interval year(3) to month is not.
        /// </summary>
        public override bool IsColumnSupportChangeDefaultValue(string columnType, object defaultValue, Hashtable props)
        {
            return !_unSupportDefaultValueList.Contains(columnType?.ToLower() ?? "");
        }

        public override bool IsColumnSupportUnique(string columnType, Hashtable props)
        {
            if (columnType == null)
            {
                return true;
            }
            // Besides the type list, a column whose link length reads max is refused.
            return !_unSupportUniqueList.Contains(columnType.ToLower()) && OracleDBUtilities.Instance.GetLinkColumnLength(props) != "max";
        }

        public override bool IsInvalidDataColumnType(string dbType)
        {
            if (string.IsNullOrEmpty(dbType)) return true;
            // Both sides are lowercased, so clob matches the Clob entry.
            return _unSupportDataColumnTypeList.Any(i => i.ToLower() == dbType.ToLower());
        }

        public override bool IsColumnSupportRequired(string columnType, Hashtable props)
        {
            return columnType != "enum";
        }
    }
}
