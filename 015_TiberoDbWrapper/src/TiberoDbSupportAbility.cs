/*
 * Reports Tibero's feature limits to the platform: no column insertion, no row-version column,
 * which column types may carry unique or required settings, and which column types are rejected.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TiberoDbWrapper
{
    public class TiberoDbSupportAbility : DbAbilitySupport
    {
        public override bool IsSupportInsertColumn => false;

        public override bool IsSupportRowVersionColumn => false;

        readonly List<string> _unSupportUniqueList = new List<string> { "long", "xmltype", "geometry", "blob", "clob" };
        readonly List<string> _unSupportDataColumnTypeList = new List<string> { "ntext", "text" };

        /// <summary>
        /// A null type allows unique. Otherwise the type is compared in lower case against the
        /// list, and a link column length of max also rules unique out.
        /// </summary>
        public override bool IsColumnSupportUnique(string columnType, Hashtable props)
        {
            if (columnType == null)
            {
                return true;
            }
            return !_unSupportUniqueList.Contains(columnType.ToLower())
                && TiberoDButilities.Instance.GetLinkColumnLength(props) != "max";
        }

        public override bool IsInvalidDataColumnType(string columnType)
        {
            if (string.IsNullOrEmpty(columnType))
            {
                return false;
            }
            return _unSupportDataColumnTypeList.Any(i => i.ToLower() == columnType?.ToLower());
        }

        /// <summary>
        /// Only the exact, case-sensitive type name enum is refused.
        /// </summary>
        public override bool IsColumnSupportRequired(string columnType, Hashtable props)
        {
            return columnType != "enum";
        }
    }

}
