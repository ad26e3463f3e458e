/*
 * Lets the user edit the server, user name, password and schema of a
 * TiberoOledbSQLConnectionProperites instance, and offers a schema list read from the database.
 * Each text box writes its value back through a TextChanged handler, and any credential change
 * empties the schema combo. Schemas are listed by EnumerateDataSchemas, which runs on the UI
 * thread or on a background thread and hands its results back with BeginInvoke. The list is stored
 * in DataBaseList and also in the properties' SchemaList. Initialize must run before
 * LoadProperties or any handler, because every property access goes through the instance it
 * stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Forguncy.DatabaseWrapper.Design;
using GrapeCity.Forguncy.DataBaseApi;
using Microsoft.Data.ConnectionUI;
using Math = System.Math;

namespace TiberoDbWrapperDesigner
{
    /// <summary>
    ///    Provides a user interface for setting connection information for SQL Data Provider.
    /// </summary>
    public class TiberoOledbSQLConnectionUIControl : UserControl, IDataConnectionUIControl
    {
        #region Private Member Variables

        /// <summary>
        /// Set while LoadProperties fills the controls, so the TextChanged handlers fired by those
        /// assignments do not write the values back.
        /// </summary>
        private bool _loading;
        private IDataConnectionProperties _connectionProperties;

        /// <summary>
        /// The thread that built the control, compared against the current thread to decide whether
        /// controls can be touched directly.
        /// </summary>
        private Thread _uiThread;
        /// <summary>
        /// Background schema query started by SetSchema; it is reset to null by
        /// PopulateDatabaseComboBox, and a second one is started only while it is null.
        /// </summary>
        private Thread _databaseEnumerationThread;
        private System.ComponentModel.IContainer components;
        #endregion

        public TiberoOledbSQLConnectionUIControl()
        {
            InitializeComponent();
            RightToLeft = RightToLeft.Inherit;
            schemaCombo.DataSource = DataBaseList;
            // Recorded here because the constructor runs on the thread that owns the control's
            // handle.
            _uiThread = Thread.CurrentThread;
        }

        #region IDataConnectionUI Members

        /// <summary>
        ///    Initialize this UI control instance with the given connection properties.
        /// </summary>
        /// <param name="connectionProperties">
        ///    A <see cref="IDataConnectionProperties"/> instance containing the connection
        ///    properties to be used to initialize the controls which comprise this
        ///    user interface.
        /// </param>
        /// <remarks>
        ///    This method is the first method to be called by the connection dialog, and
        ///    acts as an alternative to the constructor for initialization. Anything that
        ///    would normally be in the constructor (except call InitializeComponents) should
        ///    be in this method.
        /// </remarks>
        public void Initialize(IDataConnectionProperties connectionProperties, DataBasePluginConfig config)
        {
            if (connectionProperties == null)
            {
                throw new ArgumentNullException("connectionProperties");
            }

            _connectionProperties = connectionProperties;
            // Lets the connection properties fill their SchemaList by calling back into this
            // control, as their Test does when the list is empty.
            _connectionProperties.EnumerateDataSchemas = new Action(EnumerateDataSchemas);
        }

        /// <summary>
        ///    Called by the connection dialog when the data in the UI needs to be refreshed
        ///    based on the current connection properties.
        /// </summary>
        public void LoadProperties()
        {
            // The finally block clears the flag even if one of the assignments throws.
            _loading = true;
            try
            {
                serverTextBox.Text = Properties[ServerProperty] as string;
                serverTextBox.Text = (serverTextBox.Text == "127.0.0.1" || serverTextBox.Text == "localhost" ) ? "." : serverTextBox.Text;
                userNameTextBox.Text = Properties[UserNameProperty] as string;
                passwordTextBox.Text = Properties[PasswordProperty] as string;
                schemaCombo.Text = Properties[SchemaProperty] as string;
            }
            finally
            {
                _loading = false;
            }
        }

        #endregion

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            // Mirroring happens only when the parent form uses right-to-left layout and this
            // control is RightToLeft.Yes; in every other case the default layout is restored.
            if (ParentForm == null || !ParentForm.RightToLeftLayout || RightToLeft != RightToLeft.Yes)
            {
                LayoutUtils.UnmirrorControl(serverLabel, serverTextBox);
                return;
            }

            LayoutUtils.MirrorControl(serverLabel, serverTextBox);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            //因为Scale方法根据MinimumSize进行判断，又因为在控件创建过程中获取到的是最小的size，所以导致无论如何该控件都无法达到监视中设定的大小
            //解决方法是对所有子控件的缩放完成后更改MinimumSize，以保证其可以进行任意缩放
            var size = Size;
            MinimumSize = Size.Empty; //更改MinimumSize为Size.Empty，避免生成一个新的size
            base.ScaleControl(factor, specified);
            // The minimum is rebuilt from the size before scaling, e.g. 300x200 with factor
            // 1.25x1.25 becomes 375x250.
            MinimumSize = new Size((int)Math.Round(size.Width * factor.Width) , (int)Math.Round(size.Height * factor.Height));

        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            if (Parent == null)
            {
                OnFontChanged(e);
            }
        }

        private void SetServer(object sender, EventArgs e)
        {
            if (!_loading)
            {
                // Text that is blank or only whitespace is stored as null.
                var server = serverTextBox.Text.Trim().Length > 0 ? serverTextBox.Text.Trim() : null;
                Properties[ServerProperty] = server == "." ? "127.0.0.1" : server;
            }
            // The combo is emptied even during loading, so the next drop-down queries again with
            // the current credentials.
            schemaCombo.Items.Clear();
        }

        private void SetUserName(object sender, EventArgs e)
        {
            if (!_loading)
            {
                Properties[UserNameProperty] = userNameTextBox.Text.Trim().Length > 0 ? userNameTextBox.Text.Trim() : null;
            }
            schemaCombo.Items.Clear();
        }

        private void SetPassword(object sender, EventArgs e)
        {
            if (!_loading)
            {
                // Unlike the other fields, the password is not trimmed, so spaces are kept.
                Properties[PasswordProperty] = passwordTextBox.Text.Length > 0 ? passwordTextBox.Text : null;
                passwordTextBox.Text = passwordTextBox.Text;
            }
            schemaCombo.Items.Clear();
        }

        private void SetSchema(object sender, EventArgs e)
        {
            if (!_loading)
            {
                Properties[SchemaProperty] = schemaCombo.Text;
                // A background query starts only when no schemas are listed and none is already
                // running.
                if (IsDatabaseComboEmpty() && _databaseEnumerationThread == null)
                {
                    _databaseEnumerationThread = new Thread(new ThreadStart(EnumerateDataSchemas));
                    _databaseEnumerationThread.Start();
                }
            }
        }
        /// <summary>
        /// Filled by EnumerateDataSchemas and shared with the properties as SchemaList.
        /// </summary>
        List<string> DataBaseList { set; get; }
        void TrimControlText(object sender, EventArgs e)
        {
            (sender as Control).Text = (sender as Control).Text.Trim();
        }

        #region Private Implementation

        /// <summary>
        /// These keys must match the keys TiberoOledbSQLConnectionProperites reads: "DataSource",
        /// "User ID", "Password" and "Schema".
        /// </summary>
        private string ServerProperty
        {
            get
            {
                return "DataSource";
            }
        }
        private string UserNameProperty
        {
            get { return "User ID"; }
        }
        private string PasswordProperty
        {
            get { return "Password"; }
        }
        private string SchemaProperty
        {
            get { return "Schema"; }
        }
        /// <summary>
        /// Null until Initialize has run.
        /// </summary>
        private IDataConnectionProperties Properties
        {
            get
            {
                return _connectionProperties;
            }
        }

        /// <summary>
        /// Connects without the schema and reads every user name from all_users as a possible
        /// schema. Any failure, including a rejected data source, produces an empty list rather
        /// than an exception.
        /// </summary>
        public void EnumerateDataSchemas()
        {
            DataTable databases = null;
            IDbConnection connection = null;
            IDataReader reader = null;

            try
            {
                // The combo is only cleared here when running on the UI thread; a background call
                // leaves it to PopulateDatabaseComboBox.
                if (Thread.CurrentThread == _uiThread)
                {
                    foreach (object item in new ArrayList(schemaCombo.Items))
                    {
                        schemaCombo.Items.Remove(item);
                    }
                }
                // If the properties are of another type, the cast yields null and the resulting
                // exception falls into the empty-table path.
                TiberoOledbSQLConnectionProperites properites = (Properties as TiberoOledbSQLConnectionProperites);
                // With a tbprov provider, the DataSource must match text,digits,text (for example
                // "host,1234,name") or an exception is thrown.
                properites.ValidateInput();
                connection = properites.GetBasicConnection();

                IDbCommand command = connection.CreateCommand();
                command.CommandText = "select username  from all_users";
                connection.Open();
                reader = command.ExecuteReader();
                databases = new DataTable();
                databases.Locale = CultureInfo.CurrentCulture;
                databases.Load(reader);
            }
            catch
            {
                databases = new DataTable(); // empty table on unexpected error.
                databases.Locale = CultureInfo.InvariantCulture;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
                if (connection != null)
                {
                    connection.Dispose();
                }
            }

            DataBaseList = new List<string>();
            for (int i = 0; i < databases.Rows.Count; i++)
            {
                DataBaseList.Add(databases.Rows[i]["username"] as string);
            }

            // A background call made before the handle exists leaves the combo unfilled, but
            // SchemaList is still set below.
            if (Thread.CurrentThread == _uiThread)
            {
                PopulateDatabaseComboBox();
            }
            else if (IsHandleCreated)
            {
                BeginInvoke(new ThreadStart(PopulateDatabaseComboBox));
            }
            _connectionProperties.SchemaList = DataBaseList;
        }

        /// <summary>
        /// Refills the combo only while it counts as empty. An empty result adds a single "" item,
        /// which still counts as empty, so the next drop-down retries. Clearing the thread field
        /// lets SetSchema start a new query later.
        /// </summary>
        private void PopulateDatabaseComboBox()
        {
            if (IsDatabaseComboEmpty())
            {
                foreach (object item in new ArrayList(schemaCombo.Items))
                {
                    schemaCombo.Items.Remove(item);
                }

                if (DataBaseList.Count > 0)
                {

                    schemaCombo.Items.AddRange(DataBaseList.ToArray());
                }
                else
                {
                    schemaCombo.Items.Add("");
                }
            }
            _databaseEnumerationThread = null;
        }

        /// <summary>
        /// Runs on drop-down or Down key. With no thread, or a stopped one, the query runs
        /// synchronously. A running thread is joined and its list shown. In any other thread state
        /// nothing is done. The wait cursor is restored in finally.
        /// </summary>
        private void EnumerateDatabases(object sender, EventArgs e)
        {
            if (IsDatabaseComboEmpty())
            {
                Cursor current = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // If thread is not running, start database enumeration now
                    if (_databaseEnumerationThread == null || _databaseEnumerationThread.ThreadState == ThreadState.Stopped)
                    {
                        EnumerateDataSchemas();
                    }
                    // else if thread is running, wait for it to finish before enumerating databases
                    else if (_databaseEnumerationThread.ThreadState == ThreadState.Running)
                    {
                        _databaseEnumerationThread.Join();
                        PopulateDatabaseComboBox();
                    }
                }
                finally
                {
                    Cursor.Current = current;
                }
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true for zero items, or for exactly
        /// one item whose text is "".
        /// </summary>
        private bool IsDatabaseComboEmpty()
        {
            return schemaCombo.Items.Count == 0 || schemaCombo.Items.Count == 1
                && schemaCombo.Items[0].ToString() == "";
        }

        private void HandleComboBoxDownKey(object sender, KeyEventArgs e)
        {
            // Only the Down arrow on the schema combo triggers enumeration.
            if (e.KeyCode == Keys.Down && sender == schemaCombo)
            {
                EnumerateDatabases(sender, e);
            }
        }
        #endregion

        #region Protected Implementation

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is never assigned in this class, so this check normally skips it.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Forms Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TiberoOledbSQLConnectionUIControl));
            this.serverLabel = new System.Windows.Forms.Label();
            this.serverTextBox = new System.Windows.Forms.TextBox();
            this.logonGroupBox = new System.Windows.Forms.GroupBox();
            this.loginTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.userNameLabel = new System.Windows.Forms.Label();
            this.userNameTextBox = new System.Windows.Forms.TextBox();
            this.passwordLabel = new System.Windows.Forms.Label();
            this.passwordTextBox = new System.Windows.Forms.TextBox();
            this.schemaLabel = new System.Windows.Forms.Label();
            this.schemaCombo = new System.Windows.Forms.ComboBox();
            this.logonGroupBox.SuspendLayout();
            this.loginTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // serverLabel
            // 
            resources.ApplyResources(this.serverLabel, "serverLabel");
            this.serverLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.serverLabel.Name = "serverLabel";
            // 
            // serverTextBox
            // 
            resources.ApplyResources(this.serverTextBox, "serverTextBox");
            this.serverTextBox.Name = "serverTextBox";
            this.serverTextBox.TextChanged += new System.EventHandler(this.SetServer);
            this.serverTextBox.Leave += new System.EventHandler(this.TrimControlText);
            // 
            // logonGroupBox
            // 
            resources.ApplyResources(this.logonGroupBox, "logonGroupBox");
            this.logonGroupBox.Controls.Add(this.loginTableLayoutPanel);
            this.logonGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.logonGroupBox.Name = "logonGroupBox";
            this.logonGroupBox.TabStop = false;
            // 
            // loginTableLayoutPanel
            // 
            resources.ApplyResources(this.loginTableLayoutPanel, "loginTableLayoutPanel");
            this.loginTableLayoutPanel.Controls.Add(this.userNameLabel, 0, 0);
            this.loginTableLayoutPanel.Controls.Add(this.userNameTextBox, 1, 0);
            this.loginTableLayoutPanel.Controls.Add(this.passwordLabel, 0, 1);
            this.loginTableLayoutPanel.Controls.Add(this.passwordTextBox, 1, 1);
            this.loginTableLayoutPanel.Controls.Add(this.schemaLabel, 0, 2);
            this.loginTableLayoutPanel.Controls.Add(this.schemaCombo, 1, 2);
            this.loginTableLayoutPanel.Name = "loginTableLayoutPanel";
            // 
            // userNameLabel
            // 
            resources.ApplyResources(this.userNameLabel, "userNameLabel");
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // userNameTextBox
            // 
            resources.ApplyResources(this.userNameTextBox, "userNameTextBox");
            this.userNameTextBox.Name = "userNameTextBox";
            this.userNameTextBox.TextChanged += new System.EventHandler(this.SetUserName);
            this.userNameTextBox.Leave += new System.EventHandler(this.TrimControlText);
            // 
            // passwordLabel
            // 
            resources.ApplyResources(this.passwordLabel, "passwordLabel");
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            // 
            // passwordTextBox
            // 
            resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.TextChanged += new System.EventHandler(this.SetPassword);
            // 
            // schemaLabel
            // 
            resources.ApplyResources(this.schemaLabel, "schemaLabel");
            this.schemaLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.schemaLabel.Name = "schemaLabel";
            // 
            // schemaCombo
            // 
            resources.ApplyResources(this.schemaCombo, "schemaCombo");
            this.schemaCombo.FormattingEnabled = true;
            this.schemaCombo.Name = "schemaCombo";
            this.schemaCombo.DropDown += new System.EventHandler(this.EnumerateDatabases);
            this.schemaCombo.TextChanged += new System.EventHandler(this.SetSchema);
            this.schemaCombo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleComboBoxDownKey);
            this.schemaCombo.Leave += new System.EventHandler(this.TrimControlText);
            // 
            // TiberoOledbSQLConnectionUIControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logonGroupBox);
            this.Controls.Add(this.serverTextBox);
            this.Controls.Add(this.serverLabel);
            this.Name = "TiberoOledbSQLConnectionUIControl";
            this.logonGroupBox.ResumeLayout(false);
            this.logonGroupBox.PerformLayout();
            this.loginTableLayoutPanel.ResumeLayout(false);
            this.loginTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Child controls created and wired to the handlers above by InitializeComponent.
        /// </summary>
        System.Windows.Forms.Label serverLabel;
        System.Windows.Forms.TextBox serverTextBox;
        System.Windows.Forms.GroupBox logonGroupBox;
        System.Windows.Forms.TableLayoutPanel loginTableLayoutPanel;
        System.Windows.Forms.Label userNameLabel;
        System.Windows.Forms.TextBox userNameTextBox;
        System.Windows.Forms.Label passwordLabel;
        System.Windows.Forms.TextBox passwordTextBox;
        System.Windows.Forms.Label schemaLabel;
        System.Windows.Forms.ComboBox schemaCombo;
        #endregion
    }
}
