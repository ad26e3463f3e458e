/*
 * Builds the full CREATE TRIGGER text: the shared CREATE prefix, then timing, event, target table,
 * an optional FOR EACH ROW and a BEGIN...END body. All parts are joined with spaces, and several
 * start on a new line.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OracleWrapper.SqlBuilder
{
    class CreateTriggerSqlBuilder : CreateSqlBuilder
    {
        #region 字段

        private TriggerType _whenTrigType;
        private OperatingType _operatingType;
        private bool _isForEachRow;
        private string _tableName = "";
        private string _trigMethodStmt = "";

        #endregion 字段

        #region 构造方法

        public CreateTriggerSqlBuilder(string tableSchema, string triggerName, TriggerType whenTrigType, OperatingType operatingType,
            string tableName, bool isForEachRow = false, string trigMethodStmt = "",
            CreateObjectOption coOption = CreateObjectOption.OrReplace) : base(tableSchema, coOption, ObjectType.Trigger, triggerName)
        {
            _whenTrigType = whenTrigType;
            _operatingType = operatingType;
            _tableName = tableName;
            _isForEachRow = isForEachRow;
            // Trailing semicolons are stripped so that exactly one is appended after the body
            // inside BEGIN.
            _trigMethodStmt = trigMethodStmt.TrimEnd(';');
        }

        #endregion 构造方法

        /// <summary>
        /// 创建 Trigger 的 SQL
        /// </summary>
        /// <returns></returns>
        public string GetTriggerSql()
        {
            List<string> stringList = GetBaseStringList();
            stringList.Add(getWhenTrigString());
            // The event keyword is the enum name of OperatingType, placed on a new line.
            stringList.Add("\r\n" + _operatingType.ToString());
            stringList.Add("ON");
            // The table name is qualified with the schema, like the trigger name.
            stringList.Add(OracleDBUtilities.Instance.GetWrapperFullName(_tableName, _tableSchema));

            if (_isForEachRow)
            {
                stringList.Add("\r\nFOR EACH ROW");
            }

            stringList.Add("\r\nBEGIN");

            // An empty body leaves BEGIN directly followed by END.
            if (!string.IsNullOrEmpty(_trigMethodStmt))
            {
                stringList.Add("\r\n" + _trigMethodStmt + ";");
            }

            stringList.Add("\r\nEND");
            // The final semicolon closes the PL/SQL block after END.
            return string.Join(" ", stringList) + ";";
        }

        #region 内部辅助 Method

        private string getWhenTrigString()
        {
            switch (_whenTrigType)
            {
                case TriggerType.Before:
                    return "BEFORE";
                case TriggerType.After:
                    return "AFTER";
                case TriggerType.InsteadOf:
                    return "INSTEAD OF";
                default:
                    // Any other trigger type yields an empty timing token.
                    return "";
            }
        }

        #endregion 内部辅助 Method
    }
}
