/*
 * Supplies the identifier, parameter and capability settings that the Forguncy database API uses
 * when it builds SQL for an ODBC connection, all through one lazily created shared instance.
 * Object names are wrapped in double quotes, while the bracket pair and the "@p" prefix give the
 * identifier and parameter name forms. Parameter types for executed SQL are drawn from the
 * OdbcType enumeration, with VarChar as the default.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Data.Odbc;

namespace OdbcDbWrapper
{
    public class OdbcDButilities : DBUtilities
    {
        private static OdbcDButilities _instance;
        /// <summary>
        /// The instance is created on the first read and returned on every later read.
        /// </summary>
        public static OdbcDButilities Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new OdbcDButilities();
                }
                return _instance;
            }
        }

        public override string TableAliasKeyWord => string.Empty;
        public override string PreIdentifier => "[";
        public override string EndIdentifier => "]";

        public override string ParameterSymbol => "@";


        public override string DbParameterNamePrefix => "@p";

        public override bool DbParameterNameWithSymbol => true;


        public override string GetObjectNameWithSeparator(string objectName)
        {
            return "\"" + FixDoubleQuotation(objectName) + "\"";
        }

        /// <summary>
        /// A null or empty name gives an empty string. A name with a schema becomes "schema"."name"
        /// and one without becomes "name", with each part passed through FixDoubleQuotation before
        /// it is wrapped.
        /// </summary>
        public override string GetWrapperFullName(string objectName, string schema = null)
        {
            if (string.IsNullOrEmpty(objectName))
            {
                return string.Empty;
            }
            // Any name that already holds two or more double quotes anywhere, such as
            // "dbo"."Orders", is taken as already wrapped and returned unchanged.
            if (Regex.IsMatch(objectName, @".*"".*"""))
            {
                return objectName;
            }

            objectName = FixDoubleQuotation(objectName);

            if (string.IsNullOrEmpty(schema))
            {
                return @"""" + objectName + @"""";
            }

            schema = FixDoubleQuotation(schema);
            return $@"""{schema}"".""{objectName}""";
        }

        public override bool IsSupportCreateProcess => false;
        public override bool IsRowVersionSupportTimeStamp => false;

        public override bool IsNeedSetRowVersionInDesigner => false;

        public override bool IsTopQueryDisabled => true;
        public override bool IsUserSetColumnPrimaryKey => true;

        public override bool IsDatabaseConnectedByOdbcDriver => true;
        public override bool IsSupportCreateListViewStatusCacheTable => false;

        public override int GetExecuteSqlDefaultParamType()
        {
            return (int)OdbcType.VarChar;
        }

        public override Dictionary<string, int> GetExecuteSqlParamTypes()
        {
            return LoadDbTypes<OdbcType>(Enum.GetValues<OdbcType>());
        }
    }
}
