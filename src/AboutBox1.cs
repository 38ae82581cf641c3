/*
 * Builds an About dialog entirely in code: a label with the assembly's product name and version
 * sits above an OK button in a two-row table that sizes the form. When the form closes, it calls
 * trueAboutWin on the MainWindow passed to the constructor.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace PDFApplication
{
    /// <summary>
    /// Окно "О программе". При закрытии сообщает главному окну через trueAboutWin.
    /// </summary>
    class AboutBox1 : Form
    {
        MainWindow mainWindow;
        public AboutBox1(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            Assembly assembly = Assembly.GetExecutingAssembly();
            Text = "О программе";
            Icon = Properties.Resources.nitro;
            MinimizeBox = MaximizeBox = false;
            AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink;

            // The product name comes from AssemblyProductAttribute and the version from the
            // assembly name, on two lines split by \n.
            Label label = new Label { Name = "label", AutoSize = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Padding = new Padding(10),
                Text = String.Format("{0}\nВерсия {1}", ((AssemblyProductAttribute)assembly.GetCustomAttribute(typeof(AssemblyProductAttribute))).Product, assembly.GetName().Version) };
            Button button = new Button { Name = "btn_ok", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Fill };
            // DialogResult closes the form only when it is shown modally, so Close here also ends
            // a form opened with Show.
            button.Click += (object obj, EventArgs args) => { Close(); };
            // Enter presses OK.
            AcceptButton = button;

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, RowCount = 2, ColumnCount = 1 };
            table.Controls.Add(label, 0, 0);
            table.Controls.Add(button, 0, 1);
            Controls.Add(table);

            // FormClosed fires however the form is closed (OK, Enter or the title bar), so
            // trueAboutWin runs once for each closing.
            FormClosed += (object obj, FormClosedEventArgs args) => { mainWindow.trueAboutWin(); };
        }
    }
}
