/*
 * Answers the platform's capability questions for Azure Synapse columns. It switches off column
 * insertion, DDL inside transactions, and changing uniqueness. Two type lists decide which column
 * types may be unique and which are invalid as data columns, and the shared
 * AzureSynapseDButilities instance supplies the column length used in the uniqueness check.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Forguncy.DataBaseApi;

namespace AzureSynapseDedicatedWrapper
{
    public class AzureSynapseDbSupportAbility : DbAbilitySupport
    {
        public override bool IsSupportInsertColumn => false;

        public override bool IsTransactionSupportDDL => false;

        /// <summary>
        /// The lookup lower-cases only the incoming type, so every entry here must stay lowercase.
        /// </summary>
        private readonly List<string> _unSupportUniqueList = new List<string>()
        {
            "image", "ntext", "text", "xml", "varbinary",
            "rowversion"
        };

        /// <summary>
        /// Both sides are lower-cased when compared, so the mixed-case entries here still match.
        /// </summary>
        private readonly List<string> _unSupportDataColumnTypeList = new List<string>()
        {
            "binary", "varbinary", "text", "ntext", "rowversion", "Image", "Timestamp",
            "UniqueIdentifier", "Sql_variant", "xml", "Geography", "Geometry", "hierarchyid"
        };

        /// <summary>
        /// A null type is allowed. Otherwise, a listed type or a linked length of "max" (as in
        /// nvarchar(max)) rules out uniqueness.
        /// </summary>
        public override bool IsColumnSupportUnique(string columnType, Hashtable props)
        {
            if (columnType == null)
            {
                return true;
            }

            return !_unSupportUniqueList.Contains(columnType.ToLower())
                   && AzureSynapseDButilities.Instance.GetLinkColumnLength(props) != "max";
        }

        public override bool IsInvalidDataColumnType(string columnType)
        {
            // A missing type counts as invalid.
            if (string.IsNullOrEmpty(columnType))
            {
                return true;
            }

            return _unSupportDataColumnTypeList.Any(i => i.ToLower() == columnType.ToLower());
        }

        public override bool IsColumnSupportChangeLength(string columnType, string columnCharLength, Hashtable props)
        {
            // The decision depends only on whether a character length is present; the column type
            // is ignored.
            return !string.IsNullOrEmpty(columnCharLength);
        }

        public override bool IsSupportChangeColumnUnique => false;
        
        public override bool IsColumnSupportRequired(string columnType, Hashtable props)
        {
            // This is an exact, case-sensitive comparison, so only "enum" loses support for
            // required.
            return columnType != "enum";
        }
    }
}
