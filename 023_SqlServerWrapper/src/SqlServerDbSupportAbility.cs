/*
 * Answers column-capability questions for SQL Server: whether a type can be unique, whether it is
 * unusable as a data column, and whether its length or required flag can be changed. Type names
 * are lower-cased before being compared against fixed lists, so the case of the incoming type does
 * not matter.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Linq;

namespace SqlServerWrapper
{
    public class SqlServerDbSupportAbility : DbAbilitySupport
    {
        public override bool IsSupportInsertColumn => false;

        /// <summary>
        /// A null type is allowed; the listed large-object, xml and varbinary types are refused, as
        /// is any column whose length resolves to "max".
        /// </summary>
        public override bool IsColumnSupportUnique(string columnType, System.Collections.Hashtable props)
        {
            if (columnType == null)
            {
                return true;
            }
            else if (_unSupportUniqueList.Contains(columnType.ToLower()))
            {
                return false;
            }
            else if (SqlServerDButilities.Instance.GetLinkColumnLength(props) == "max")
            {
                return false;
            }
            return true;
        }

        readonly List<string> _unSupportUniqueList = new List<string> { "image", "ntext", "text", "xml","varbinary"};

        private readonly List<string> _unSupportDataColumnTypeList = new List<string> { "binary", "varbinary", "text", "ntext", "Image", "Timestamp", "UniqueIdentifier", "Sql_variant", "xml", "Geography", "Geometry", "hierarchyid" };

        /// <summary>
        /// An empty or null type counts as invalid.
        /// </summary>
        public override bool IsInvalidDataColumnType(string columnType)
        {
            if (string.IsNullOrEmpty(columnType))
            {
                return true;
            }
            return _unSupportDataColumnTypeList.Any(i => i.ToLower() == columnType.ToLower());
        }

        #region UpgradeColumn
        public override bool IsColumnSupportChangeLength(string columnType, string columnCharLength, System.Collections.Hashtable props)
        {
            // Depends only on whether a length was given; the type is not consulted.
            return !string.IsNullOrEmpty(columnCharLength);
        }

        public override bool IsColumnSupportRequired(string columnType, System.Collections.Hashtable props)
        {
            return columnType != "enum";
        }
        #endregion
    }
}
