// Stand-in for the HANA ADO.NET driver (Sap.Data.Hana), which no registry serves: the types and
// members the HANA wrapper calls, on the System.Data.Common base classes. There is no HANA server
// here, so opening a connection says so plainly; commands, parameters and builders work as plain
// ADO.NET objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Sap.Data.Hana
{
    /// <summary>
    /// Commit and Rollback in this stub have empty bodies, so nothing is sent anywhere, while the
    /// real driver commits or rolls back the transaction on the HANA server. ExecuteNonQuery,
    /// ExecuteScalar, ExecuteReader and GetSchema all throw a HanaException here, where the real
    /// driver runs the command or schema query against the server. ServerVersion is fixed to an
    /// empty string, while a real open connection reports the server's version.
    /// </summary>
    public enum HanaDbType
    {
        BigInt,
        Binary,
        Boolean,
        Date,
        Decimal,
        Double,
        Int,
        Integer,
        NChar,
        NVarChar,
        Real,
        SmallDecimal,
        SmallInt,
        Time,
        TimeStamp,
        TinyInt,
        VarBinary,
        VarChar,
    }

    /// <summary>HANA's decimal value as the driver reads it.</summary>
    public readonly struct HanaDecimal
    {
        private readonly decimal _value;
        public HanaDecimal(decimal value) { _value = value; }
        public decimal ToDecimal() => _value;
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public static class HanaMetaDataCollectionNames
    {
        public const string ForeignKeys = "ForeignKeys";
    }

    public class HanaException : DbException
    {
        public HanaException(string message) : base(message) { }
    }

    public class HanaConnectionStringBuilder : DbConnectionStringBuilder
    {
        public HanaConnectionStringBuilder() { }
        public HanaConnectionStringBuilder(string connectionString) { ConnectionString = connectionString; }
    }

    public class HanaConnection : DbConnection
    {
        private ConnectionState _state = ConnectionState.Closed;

        public HanaConnection() { }
        public HanaConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString { get; set; }
        public override string Database => new HanaConnectionStringBuilder(ConnectionString ?? "").TryGetValue("Current Schema", out var schema) ? schema?.ToString() : "";
        public override string DataSource => new HanaConnectionStringBuilder(ConnectionString ?? "").TryGetValue("Server", out var server) ? server?.ToString() : "";
        public override string ServerVersion => "";
        public override ConnectionState State => _state;

        /// <summary>No HANA server is here to connect to.</summary>
        public override void Open() =>
            throw new HanaException($"No HANA server can be reached at '{DataSource}': the HANA driver here is a stand-in without a server.");

        public override void Close() => _state = ConnectionState.Closed;
        public override void ChangeDatabase(string databaseName) { }
        public new HanaCommand CreateCommand() => new HanaCommand { Connection = this };
        protected override DbCommand CreateDbCommand() => CreateCommand();
        public new HanaTransaction BeginTransaction() => new HanaTransaction(this, IsolationLevel.ReadCommitted);
        public new HanaTransaction BeginTransaction(IsolationLevel isolationLevel) => new HanaTransaction(this, isolationLevel);
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => BeginTransaction(isolationLevel);
        public override DataTable GetSchema(string collectionName) => throw new HanaException("Not connected to a HANA server.");
    }

    public class HanaTransaction : DbTransaction
    {
        private readonly HanaConnection _connection;
        public HanaTransaction(HanaConnection connection, IsolationLevel isolationLevel) { _connection = connection; IsolationLevel = isolationLevel; }
        public override IsolationLevel IsolationLevel { get; }
        protected override DbConnection DbConnection => _connection;
        public override void Commit() { }
        public override void Rollback() { }
    }

    public class HanaParameter : DbParameter
    {
        public HanaParameter() { }
        public HanaParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }
        public HanaParameter(string parameterName, HanaDbType dbType) { ParameterName = parameterName; HanaDbType = dbType; }

        public HanaDbType HanaDbType { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public class HanaParameterCollection : DbParameterCollection
    {
        private readonly List<HanaParameter> _items = new List<HanaParameter>();

        public override int Count => _items.Count;
        public override object SyncRoot => _items;
        public HanaParameter Add(HanaParameter parameter) { _items.Add(parameter); return parameter; }
        public override int Add(object value) { _items.Add((HanaParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (var value in values) Add(value); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => _items.Contains(value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => _items.GetEnumerator();
        public override int IndexOf(object value) => _items.IndexOf((HanaParameter)value);
        public override int IndexOf(string parameterName) => _items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => _items.Insert(index, (HanaParameter)value);
        public override void Remove(object value) => _items.Remove((HanaParameter)value);
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
        protected override void SetParameter(int index, DbParameter value) => _items[index] = (HanaParameter)value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = (HanaParameter)value;
    }

    public class HanaCommand : DbCommand
    {
        private readonly HanaParameterCollection _parameters = new HanaParameterCollection();

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new HanaConnection Connection { get; set; }
        public new HanaTransaction Transaction { get; set; }
        public new HanaParameterCollection Parameters => _parameters;
        protected override DbConnection DbConnection { get => Connection; set => Connection = (HanaConnection)value; }
        protected override DbParameterCollection DbParameterCollection => _parameters;
        protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (HanaTransaction)value; }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => new HanaParameter();

        private static HanaException NotConnected() => new HanaException("Not connected to a HANA server.");
        public override int ExecuteNonQuery() => throw NotConnected();
        public override object ExecuteScalar() => throw NotConnected();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => throw NotConnected();
    }

    public class HanaDataAdapter : DbDataAdapter
    {
        public HanaDataAdapter(HanaCommand selectCommand) { SelectCommand = selectCommand; }
    }
}
