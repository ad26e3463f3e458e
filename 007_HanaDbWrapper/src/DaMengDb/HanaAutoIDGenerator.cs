/*
 * Supplies the SQL that finds a reusable auto-increment ID by plugging its own method into the
 * generator context given to the constructor. InitAutoIDGenerator must run before the context can
 * call GetReusingModeSqlString.
 */
using GrapeCity.Forguncy.DataBaseApi.Context;
using System.Collections.Generic;
using System.Data.Common;
using ForguncyDataAccess;

namespace DaMengDb
{
    /// <summary>
    /// 自增ID重用方法示例
    /// </summary>
    public class HanaAutoIDGenerator
    {
        /// <summary>
        /// 获取自增ID重用方法的上下文
        /// </summary>
        private IAutoIDGeneratorContext _context { get; set; }

        /// <summary>
        /// 创建自增ID重用方法的对象
        /// </summary>
        /// <param name="context"></param>
        public HanaAutoIDGenerator(IAutoIDGeneratorContext context)
        {
            _context = context;
        }

        /// <summary>
        /// 初始化自增ID重用方法
        /// </summary>
        public void InitAutoIDGenerator()
        {
            _context.GetReusingModeSqlString = GetReusingModeSqlString;
        }

        /// <summary>
        /// 获取合适的自增ID的SQL语句
        /// </summary>
        /// <param name="idColumnStr">ID列名称</param>
        /// <param name="tableName">表名</param>
        /// <param name="fieldName">列名</param>
        /// <param name="info">设置信息</param>
        /// <param name="parameters">参数</param>
        /// <param name="columnInfo">当前操作的列信息</param>
        /// <returns></returns>
        public string GetReusingModeSqlString(string idColumnStr, string tableName, string fieldName, FgcAutoGenreatedIDInfo info, ICollection<DbParameter> parameters, ColumnInfo columnInfo)
        {
            // Both subqueries get the same WHERE part from the context, which also receives the
            // parameters collection. Subquery a lists each existing id plus one and subquery b
            // lists each id unchanged. The left join keeps only candidates that are not existing
            // ids, and min picks the smallest. Example: ids 1, 2, 4 give candidates 2, 3, 5, of
            // which 3 and 5 are unused, so the result is 3.
            string sqlStr = _context.GetWherePartToMatchID(fieldName,info, parameters, columnInfo);
            string sqlStr_End = _context.GetWherePartToMatchID(fieldName, info, parameters, columnInfo);
            string middleSqlString_1 = "select " + idColumnStr + "+1 as af from " + tableName + " " + sqlStr;
            string middleSqlString_2 = "select " + idColumnStr + "+1-1 as bf from " + tableName + " " + sqlStr_End;
            return string.Format("select min(a.af) from ({0}) {2} a left join ({1}) {2} b on a.af = b.bf where b.bf is null",
                middleSqlString_1, middleSqlString_2, _context.DatabaseHelper.TableAliasKeyWord);
        }
    }
}
