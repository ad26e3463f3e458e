// Stand-in for the host's database-connection dialog (design side), for .NET Framework 4.8 under
// Mono: the connection properties base class over an ADO.NET provider's connection string builder,
// the interfaces the dialog and its connection controls talk through, the layout helpers and the
// dialog's strings. Written from what the Tibero connection control calls.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;

namespace Forguncy.DatabaseWrapper.Design
{
    public interface IDataConnectionProperties
    {
        object this[string propertyName] { get; set; }
        Action EnumerateDataSchemas { get; set; }
        List<string> SchemaList { get; set; }
        bool IsComplete { get; }
        void Reset();
        void Test();
        string ToDisplayString();
    }

    /// <summary>A connection control that the dialog hosts for one data provider.</summary>
    public interface IDataConnectionUIControl
    {
        void Initialize(IDataConnectionProperties connectionProperties, GrapeCity.Forguncy.DataBaseApi.DataBasePluginConfig config);
        void LoadProperties();
    }

    /// <summary>The connection's properties, kept in the ADO.NET provider's connection string builder.</summary>
    public class AdoDotNetConnectionProperties : IDataConnectionProperties
    {
        private readonly string _providerName;

        public AdoDotNetConnectionProperties(string providerName)
        {
            _providerName = providerName;
            // Mono has no OLE DB: its factory instance is null, and a plain builder keeps the keys.
            ConnectionStringBuilder = ProviderFactories.GetFactory(providerName)?.CreateConnectionStringBuilder() ?? new DbConnectionStringBuilder();
        }

        public DbConnectionStringBuilder ConnectionStringBuilder { get; }

        public Action EnumerateDataSchemas { get; set; }

        public List<string> SchemaList { get; set; }

        /// <summary>A value of the connection string; setting null removes it.</summary>
        public object this[string propertyName]
        {
            get => ConnectionStringBuilder.TryGetValue(propertyName, out var value) ? value : null;
            set
            {
                if (value == null) ConnectionStringBuilder.Remove(propertyName);
                else ConnectionStringBuilder[propertyName] = value;
            }
        }

        public virtual void Reset() => ConnectionStringBuilder.Clear();

        public virtual bool IsComplete => ConnectionStringBuilder.Count > 0;

        public override string ToString() => ConnectionStringBuilder.ConnectionString;

        /// <summary>The connection string used to test the connection.</summary>
        protected virtual string ToTestString() => ConnectionStringBuilder.ConnectionString;

        /// <summary>The connection string as the dialog shows it.</summary>
        public virtual string ToDisplayString() => ConnectionStringBuilder.ConnectionString;

        /// <summary>Opens and closes a connection, so that the provider reports what is wrong.</summary>
        public virtual void Test()
        {
            using (var connection = ProviderFactories.GetFactory(_providerName).CreateConnection())
            {
                connection.ConnectionString = ToTestString();
                connection.Open();
            }
        }
    }

    /// <summary>
    /// The provider registry that newer frameworks have and .NET Framework does not: a provider
    /// registered here is found before the machine's configured ones.
    /// </summary>
    public static class ProviderFactories
    {
        private static readonly Dictionary<string, DbProviderFactory> Registered = new Dictionary<string, DbProviderFactory>();

        extension(DbProviderFactories)
        {
            public static void RegisterFactory(string providerInvariantName, DbProviderFactory factory) => Registered[providerInvariantName] = factory;
        }

        public static DbProviderFactory GetFactory(string providerInvariantName) =>
            Registered.TryGetValue(providerInvariantName, out var factory) ? factory : DbProviderFactories.GetFactory(providerInvariantName);
    }

    public static class LayoutUtils
    {
        /// <summary>Lays the label and its control out right to left: the label takes the control's side.</summary>
        public static void MirrorControl(Control label, Control control)
        {
            if (label.Left < control.Left) Swap(label, control);
        }

        /// <summary>Lays them out left to right again.</summary>
        public static void UnmirrorControl(Control label, Control control)
        {
            if (label.Left > control.Left) Swap(label, control);
        }

        private static void Swap(Control label, Control control)
        {
            var labelLeft = label.Left;
            label.Left = control.Right - label.Width;
            control.Left = labelLeft;
        }
    }
}

namespace GrapeCity.Forguncy.DataBaseApi
{
    /// <summary>The plug-in's settings as the host's dialog hands them in.</summary>
    public class DataBasePluginConfig
    {
        public Dictionary<string, string> Settings { get; set; } = new Dictionary<string, string>();
    }
}

namespace Microsoft.Data.ConnectionUI.Resources
{
    /// <summary>The connection dialog's messages.</summary>
    public static class Strings
    {
        public static string DataSource_Format_Error => "The server must be given as host,port,database.";
        public static string DataConnectionDialog_TableSchemaError => "The schema '{0}' is not in the database.";
    }
}
