/*
 * Quotes SQL identifiers for an ODBC data source using the quote characters that the driver
 * reports through OdbcCommandBuilder. The first call for a connection string opens a connection to
 * learn those characters. It then stores just the opening and closing quotes in a static cache
 * shared by all instances. Later calls wrap names from that cache without connecting.
 */
using GrapeCity.Forguncy.DataBaseApi;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Odbc;

namespace OdbcWrapper
{
    public class OdbcQuoteIdentifier : IQuoteIdentifier
    {
        private string _connectionString;

        public OdbcQuoteIdentifier(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// With no connection string there is nothing to ask, so backticks are used.
        /// </summary>
        public virtual string QuoteIdentifier(string originalString)
        {
            if (String.IsNullOrEmpty(_connectionString))
            {
                return $"`{originalString}`";
            }
            string quoteIdentifier;
            // The key leaves the name empty, so there is one cache entry per connection string,
            // not per identifier.
            var cachedKey = new CachedKey(_connectionString, "");

            if (_cachedQuoteIdentifier.TryGetValue(cachedKey, out quoteIdentifier))
            {
                if (String.IsNullOrEmpty(quoteIdentifier))
                {
                    return originalString;
                }

                // The cached value is the opening quote followed by the closing quote, split at
                // its midpoint. For example, "[]" gives "[" + name + "]".
                return quoteIdentifier.Substring(0, quoteIdentifier.Length / 2) + originalString + quoteIdentifier.Substring(quoteIdentifier.Length / 2);
            }

            try
            {
                using (var conn = new OdbcConnection(_connectionString))
                {
                    conn.Open();

                    OdbcCommandBuilder builder = new OdbcCommandBuilder();

                    quoteIdentifier = builder.QuoteIdentifier(originalString, conn);

                    if (quoteIdentifier.Length > originalString.Length)
                    {
                        // The extra length is split evenly between the two sides. For name a
                        // quoted as "a", (3 − 1) / 2 = 1, so the opening quote is one character
                        // and the closing quote starts at index 2.
                        string startQuote = quoteIdentifier.Substring(0, (quoteIdentifier.Length - originalString.Length) / 2);
                        string endQuote = quoteIdentifier.Substring(originalString.Length + ((quoteIdentifier.Length - originalString.Length) / 2));

                        // TryAdd keeps whichever entry a concurrent caller stored first.
                        _cachedQuoteIdentifier.TryAdd(cachedKey, startQuote + endQuote);
                    }
                    else
                    {
                        // An empty entry records that this driver adds no quotes, and cache hits
                        // then return the name unchanged.
                        _cachedQuoteIdentifier.TryAdd(cachedKey, "");
                    }
                    return quoteIdentifier;
                }
            }
            catch (Exception ex)
            {
                throw ex;                
            }
        }

        static ConcurrentDictionary<CachedKey, string> _cachedQuoteIdentifier = new ConcurrentDictionary<CachedKey, string>();

        /// <summary>
        /// The struct does not override Equals, so dictionary lookups compare both string fields by
        /// value through ValueType equality.
        /// </summary>
        struct CachedKey
        {
            private string _connectionString;
            
            private string _originalString;

            public CachedKey(string connectionString, string originalString)
            {
                _connectionString = connectionString;
                _originalString = originalString;
            }

            public string ConnectionString { get => _connectionString; }
            public string OriginalString { get => _originalString; }
        }
    }
}
