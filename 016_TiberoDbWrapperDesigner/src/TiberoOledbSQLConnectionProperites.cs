using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text.RegularExpressions;
using Forguncy.DatabaseWrapper.Design;

namespace TiberoDbWrapperDesigner
{
    /// <summary>
    ///    Provides a way to set, get, and test <see cref="OleDbConnection"/> properties.
    /// </summary>
    public class TiberoOledbSQLConnectionProperites : AdoDotNetConnectionProperties
    {
        /// <summary>
        /// Registers the OLE DB factory once per process so the base constructor can resolve the
        /// "System.Data.OleDb" invariant name; without it the provider lookup fails on .NET 6.
        /// </summary>
        static TiberoOledbSQLConnectionProperites()
        {
            DbProviderFactories.RegisterFactory(
                "System.Data.OleDb",
                OleDbFactory.Instance);
        }

        /// <summary>
        /// Connection-string keys; they must match the property names used by the UI control, which
        /// writes "DataSource", "User ID", "Password" and "Schema".
        /// </summary>
        readonly string Username = "User ID";
        readonly string Password = "Password";
        readonly string Server = "DataSource";
        readonly string Schema = "Schema";
        /// <summary>
        ///    Initializes a new instance of the <see cref="TiberoOledbSQLConnectionProperites"/> class.
        /// </summary>
        public TiberoOledbSQLConnectionProperites()
            : base("System.Data.OleDb")
        {
            LocalReset();
        }

        /// <summary>
        ///    Resets this instance of the <see cref="TiberoOledbSQLConnectionProperites"/> class.
        /// </summary>
        /// <remarks>
        ///    Calls the base class version and then sets the provider back to
        ///    its default value.
        /// </remarks>
        public override void Reset()
        {
            base.Reset();
            LocalReset();
        }

        public override string ToString()
        {
            string connect = base.ToString();
            // Reparses through an OLE DB builder so the result uses OLE DB key normalisation
            // rather than the base builder's formatting.
            return GetDbConnectionStringBuilder(connect).ConnectionString;
        }

        /// <summary>
        ///    Gets a value indicating whether this instance of the 
        ///    <see cref="TiberoOledbSQLConnectionProperites"/> class is complete, meaning that 
        ///    enough information has been provided to open a connection on an Ole DB
        ///    database.
        /// </summary>
        /// <value>true if this instance is complete; otherwise, false.</value>
        /// <remarks>
        ///    Determines what information has been entered into the connections 
        ///    properties.  It requires the <see cref="Server"/>, <see cref="Username"/>
        ///    and <see cref="Schema"/> properties to be set to something.
        /// </remarks>
        public override bool IsComplete
        {
            get
            {
                if (!ConnectionStringBuilder.ContainsKey(Server) ||
                    !(ConnectionStringBuilder[Server] is string) ||
                    (ConnectionStringBuilder[Server] as string).Length == 0)
                {
                    return false;
                }

                if (!ConnectionStringBuilder.ContainsKey(Username) ||
                    !(ConnectionStringBuilder[Username] is string) ||
                    (ConnectionStringBuilder[Username] as string).Length == 0)
                {
                    return false;
                }

                // Password is not required; an empty password still counts as complete.
                if (!ConnectionStringBuilder.ContainsKey(Schema) ||
                    !(ConnectionStringBuilder[Schema] is string) ||
                    (ConnectionStringBuilder[Schema] as string).Length == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        ///    Returns a string based on the current ConnectionString property.
        /// </summary>
        /// <returns>
        ///    A string containing the connection string without the schema, with the
        ///    server given as the data source.
        /// </returns>
        protected override string ToTestString()
        {
            return ToBasicConnection();
        }

        public OleDbConnection GetConnection()
        {
            return new OleDbConnection(ToTestString());
        }
        public OleDbConnection GetBasicConnection()
        {
            return new OleDbConnection(ToBasicConnection());
        }

        private string ToBasicConnection()
        {
            // Works on a copy so removing keys does not alter the stored properties.
            var db = GetDbConnectionStringBuilder(ConnectionStringBuilder.ConnectionString);

            // Server is read before it is removed, then appended under the provider's "Data
            // Source" key; Schema is dropped because it only selects a user in the schema list,
            // not a connection option.
            object server = db[Server];
            db.Remove(Server);
            db.Remove(Schema);
            return db.ConnectionString + $@";Data Source = {server}";
        }

        private void LocalReset()
        {
            // Provider is restored after every base reset, so a reset instance still targets the
            // Tibero OLE DB provider.
            this["Provider"] = "tbprov.Tbprov.6";
        }

        public override string ToDisplayString()
        {
            string password = null;
            // The password is taken out only for the duration of the base display call, then put
            // back, so the shown string omits it while the stored value stays unchanged.
            if (ConnectionStringBuilder.ContainsKey(Password) &&
                ConnectionStringBuilder.ShouldSerialize(Password))
            {
                password = ConnectionStringBuilder[Password] as string;
                ConnectionStringBuilder.Remove(Password);
            }

            string returnValue = base.ToDisplayString();

            // A null password means none was removed, so nothing is restored.
            if (password != null)
            {
                ConnectionStringBuilder[Password] = password;
            }

            return returnValue;
        }

        private DbConnectionStringBuilder GetDbConnectionStringBuilder(string connectionStr)
        {
            return new OleDbConnectionStringBuilder(connectionStr);
        }

        public void ValidateInput()
        {
            var db = GetDbConnectionStringBuilder(ConnectionStringBuilder.ConnectionString);

            var provider = db["Provider"]?.ToString();
            // The format check applies only to the Tibero provider; other providers skip straight
            // to the base test.
            if (!string.IsNullOrEmpty(provider) && provider.ToLower().Contains("tbprov"))
            {
                // Requires three comma-separated parts with a numeric middle, e.g. "host,8629,db"
                // passes while "host" or "host,abc,db" fails.
                var pattern = @"^.{1,},\d{1,},.{1,}$";
                // A null server passes null to Regex.Match, which throws instead of reporting the
                // format error.
                var match = Regex.Match(db[Server]?.ToString(), pattern);
                if (!match.Success)
                {
                    throw new Exception(global::Microsoft.Data.ConnectionUI.Resources.Strings.DataSource_Format_Error);
                }
            }
            base.Test();
        }

        public override void Test()
        {
            //test connection
            ValidateInput();
            // Schemas are listed only when no cached list exists, so repeated tests reuse the
            // first result.
            if (SchemaList == null || SchemaList.Count == 0)
                EnumerateDataSchemas();
            if (SchemaList == null)
                SchemaList = new List<string>();
            var schema = ConnectionStringBuilder[Schema];
            // An exact match keeps the user's text; otherwise the stored schema is replaced by the
            // listed spelling, e.g. "scott" becomes "SCOTT".
            if (!SchemaList.Contains(schema.ToString()))
            {
                var s_schema = SchemaList.FirstOrDefault(a => a.ToLower() == schema.ToString().ToLower());
                if(s_schema != null)
                {
                    ConnectionStringBuilder[Schema] = s_schema;
                }
            }

            schema = ConnectionStringBuilder[Schema];
            // Compares case-insensitively again, so the error is raised only when no listed schema
            // matches in any case.
            if (!SchemaList.Any(a => a.ToLower() == schema.ToString().ToLower()))
            {
                throw new InvalidOperationException(string.Format(Microsoft.Data.ConnectionUI.Resources.Strings.DataConnectionDialog_TableSchemaError, ConnectionStringBuilder[Schema]));
            }
        }
    }
}
