/*
 * Lists two constraint kinds, primary key and unique, with fixed numeric values.
 */
using ForguncyCoreUtilities;
using GrapeCity.Forguncy.DataBaseApi;

namespace HanaDbWrapper
{
    public enum HanaConstraintType
    {
        PrimaryKey = 0,
        Unique = 1
    }
}
