/*
 * Builds a CREATE statement from the shared base tokens, optionally followed by a start with
 * clause.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System.Collections.Generic;
using System.Linq;

namespace OracleWrapper.SqlBuilder
{
    class CreateSequenceSqlBuilder : CreateSqlBuilder
    {
        /// <summary>
        /// 起始值
        /// </summary>
        int? _startWith = 0;

        public CreateSequenceSqlBuilder(string tableSchema, CreateObjectOption coOption, ObjectType objectType, string objectName, int? startWith = null) : base(tableSchema, coOption, objectType, objectName)
        {
            // The constructor always overwrites the field's initial 0, so leaving startWith out
            // means no start with clause; startWith 5 appends start with 5.
            _startWith = startWith;
        }

        /// <summary>
        /// 创建 SEQUENCE 的 SQL
        /// </summary>
        /// <returns></returns>
        public string GetCreateSequenceSql()
        {
            List<string> stringList = GetBaseStringList();
            if (_startWith != null)
            {
                stringList.Add("start");
                stringList.Add("with");
                stringList.Add(_startWith.ToString());
            }
            return string.Join(" ", stringList);
        }
    }
}
