/*
 * Base for the CREATE statement builders: it holds the option, object type, name and schema, and
 * turns them into the leading tokens that subclasses extend.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;

namespace OracleWrapper.SqlBuilder
{
    class CreateSqlBuilder
    {
        #region 字段

        public const string commandStr = "CREATE";
        protected CreateObjectOption _coOption = CreateObjectOption.OrReplace;
        protected string _objectName = "";
        protected string _tableSchema = "";
        protected ObjectType _objectType;
        protected bool _isHaveIfNotExist = false;

        #endregion 字段

        #region 构造方法

        /// <summary>
        /// Protected, so only subclasses construct it.
        /// </summary>
        protected CreateSqlBuilder(string tableSchema, CreateObjectOption coOption, ObjectType objectType, string objectName)
        {
            this._coOption = coOption;
            this._objectType = objectType;
            this._objectName = objectName;
            this._tableSchema = tableSchema;
        }

        #endregion 构造方法

        #region 方法

        public List<string> GetBaseStringList()
        {
            // Four tokens, later joined with spaces: CREATE, the option text, the enum name of the
            // object type and the schema-qualified object name.
            return new List<string>() { commandStr, OracleDBUtilities.Instance.GetCreateObjectOptionString(this._coOption),
            this._objectType.ToString(), OracleDBUtilities.Instance.GetWrapperFullName(_objectName, _tableSchema)};
        }

        #endregion 方法
    }
}
