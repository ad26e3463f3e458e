/*
 * Adapts the shared SQL builder for ODBC. The constructor replaces hooks on the builder context so
 * that identifiers are quoted by a provider built from the connection string, parameters are not
 * made distinct, and no TOP clause text is produced.
 */
using System.Collections.Generic;
using System.Data.Common;
using ForguncyDataAccess;
using GrapeCity.Forguncy.DataBaseApi;
using GrapeCity.Forguncy.DataBaseApi.Context;
using OdbcWrapper;

namespace OdbcDbWrapper
{
    public class OdbcSqlStringBuilder : SqlStringBuilderBase
    {
        private ISqlStringBuilderContext _context;

        public OdbcSqlStringBuilder(ISqlStringBuilderContext context) : base(context)
        {
            _context = context;
            _context.QuoteIdentifierProvider = new OdbcQuoteIdentifier(_context.ConnectionString);
            _context.ShouldDistinctParameters = ShouldDistinctParameters;
            _context.BuildTopString = BuildTopString;
        }

        protected string BuildTopString(TopSqlConditionBase topCondition,
                                              OffsetSqlCondition offsetCondition,
                                              List<DbParameter> parameterList)
        {
            // Whatever the top and offset conditions are, this hook adds no row-limit text.
            return string.Empty;
        }

        protected bool ShouldDistinctParameters()
        {
            return false;
        }

    }
}
