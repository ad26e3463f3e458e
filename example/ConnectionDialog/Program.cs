// The start for 016: hosts the Tibero connection control in a form, the way the host's connection
// dialog does, under Mono and Xvfb.
//   mono ConnectionDialog.exe                                     shows the dialog
//   mono ConnectionDialog.exe --type <server> <user> <password> <schema>   types into the control, prints what
//       the dialog would show, tests the connection and closes
using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.Forguncy.DataBaseApi;
using TiberoDbWrapperDesigner;

public static class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        var properties = new TiberoOledbSQLConnectionProperites();
        var control = new TiberoOledbSQLConnectionUIControl { Dock = DockStyle.Fill };
        control.Initialize(properties, new DataBasePluginConfig());
        control.LoadProperties();

        var display = new TextBox { ReadOnly = true, Dock = DockStyle.Bottom };
        var test = new Button { Text = "Test connection", Dock = DockStyle.Bottom };
        var form = new Form { Text = "Tibero connection", Width = 420, Height = 260 };
        form.Controls.Add(control);
        form.Controls.Add(test);
        form.Controls.Add(display);

        void Show() => display.Text = properties.ToDisplayString();
        foreach (var input in new[] { "serverTextBox", "userNameTextBox", "passwordTextBox", "schemaCombo" }.Select(n => control.Controls.Find(n, true).Single()))
        {
            input.TextChanged += (sender, e) => Show();
        }
        // The dialog tests the connection and shows what the provider says.
        string Test()
        {
            try
            {
                properties.Test();
                return "Test connection succeeded.";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }
        test.Click += (sender, e) => MessageBox.Show(form, Test(), form.Text);

        if (args.Length == 5 && args[0] == "--type")
        {
            form.Shown += (sender, e) =>
            {
                void Type(string name, string text) => control.Controls.Find(name, true).Single().Text = text;
                Type("serverTextBox", args[1]);
                Type("userNameTextBox", args[2]);
                Type("passwordTextBox", args[3]);
                Type("schemaCombo", args[4]);
                Console.WriteLine("Connection: " + display.Text);
                Console.WriteLine("Complete: " + properties.IsComplete);
                Console.WriteLine("Test: " + Test());
                Type("userNameTextBox", "");
                Console.WriteLine("Complete without a user: " + properties.IsComplete);
                form.Close();
            };
        }
        Application.Run(form);
    }
}
