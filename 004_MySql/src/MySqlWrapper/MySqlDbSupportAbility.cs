/*
 * Answers per-column-type capability checks for MySQL by looking up the lower-cased type name in
 * three fixed lists. A current-timestamp default blocks changing the default, and a link column
 * length of "max" blocks a unique constraint. An empty or missing type counts as invalid data.
 * Length changes and aggregates are allowed for every type, and required is allowed for every type
 * but enum.
 */
using System.Collections;
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;
using MySql;

namespace MySqlWrapper;

public class MySqlDbSupportAbility : DbAbilitySupport
{
    /// <summary>
    /// Entries must stay lower case, because lookups lower-case only the column type.
    /// </summary>
    private List<string> _supportList = new List<string>
    {
        "bigint",
        "binary",
        "char",
        "date",
        "datetime",
        "decimal",
        "double",
        "float",
        "int",
        "integer",
        "numeric",
        "real",
        "set",
        "smallint",
        "time",
        "timestamp",
        "tinyint",
        "varbinary",
        "varchar",
        "year"
    };

    /// <summary>
    /// Also matched against the lower-cased column type, so entries must stay lower case.
    /// </summary>
    private List<string> _unSupportUniqueList = new List<string>
    {
        "blob",
        "geometry",
        "geomcollection",
        "json",
        "linestring",
        "longblob",
        "longtext",
        "mediumblob",
        "mediumtext",
        "multilinestring",
        "multipoint",
        "multipolygon",
        "point",
        "polygon",
        "text",
        "tinyblob",
        "tinytext"
    };

    /// <summary>
    /// Mixed case is fine here, since IsInvalidDataColumnType lowers both sides.
    /// </summary>
    private List<string> _unSupportColumnTypeList = new List<string>
    {
        "json", "GEOMETRY", "POINT", "LINESTRING", "POLYGON",
        "GEOMETRYCOLLECTION", "MULTILINESTRING", "MULTIPOINT", "MULTIPOLYGON", "BINARY"
    };

    /// <summary>
    /// A null default becomes "" and skips the timestamp check. For example, varchar with default
    /// 'abc' returns true, while text returns false.
    /// </summary>
    public override bool IsColumnSupportChangeDefaultValue(string columnType, object defaultValue, Hashtable props)
    {
        string defaultValueStr = defaultValue?.ToString()?.ToLower() ?? "";
        if (!defaultValueStr.IsEmpty() && MySqlDButilities.Instance.IsCurrentTimeStampDefaultValue(defaultValueStr))
        {
            return false;
        }

        if (string.IsNullOrEmpty(columnType))
        {
            return true;
        }

        return _supportList.Contains(columnType.ToLower());
    }

    public override bool IsColumnSupportUnique(string columnType, Hashtable props)
    {
        // Only null returns true here; an empty string goes on to the list and link-length checks.
        if (columnType == null)
        {
            return true;
        }

        return !_unSupportUniqueList.Contains(columnType.ToLower()) &&
               MySqlDButilities.Instance.GetLinkColumnLength(props) != "max";
    }

    public override bool IsInvalidDataColumnType(string columnType)
    {
        if (string.IsNullOrEmpty(columnType))
        {
            return true;
        }

        return _unSupportColumnTypeList.Any(i => i.ToLower() == columnType.ToLower());
    }

    public override bool IsColumnSupportChangeLength(string columnType, string columnCharLength, Hashtable props)
    {
        return true;
    }

    public override bool IsColumnSupportRequired(string columnType, Hashtable props)
    {
        // Compared case-sensitively, so only the exact text enum is refused.
        return columnType != "enum";
    }

    public override bool IsDbTypeSupportAggregate(string dbType)
    {
        return true;
    }
}
