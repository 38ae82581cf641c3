/*
 * xUnit tests for MainWindow's help menu. The About item must open one AboutBox1 at a time, and
 * the status strip must report its opening, a repeated click and its closing. The developer
 * website item must hand the site link to xdg-open, and the help item must show an information
 * message box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PDFApplication.Properties;
using Xunit;

namespace PDFApplication.Tests
{
    public class HelpTests
    {
        /// <summary>
        /// Collects the text of each item in statusStrip1; the tests poll this to see labels appear
        /// and go away.
        /// </summary>
        static string[] Status(Ui ui)
        {
            return ui.Do(() => ui.Get<StatusStrip>("statusStrip1").Items.Cast<ToolStripItem>().Select(x => x.Text).ToArray());
        }

        [Fact]
        public void AboutWindowOpensOnceAndAgainAfterClosing()
        {
            using (var ui = new Ui())
            {
                ui.Click("оПрограммеToolStripMenuItem1");
                Form about = Ui.WaitForForm(f => f is AboutBox1, "the about window");
                Ui.WaitFor(() => Status(ui).Contains("Открыто окно свойств. "), "the open label");

                ui.Click("оПрограммеToolStripMenuItem1");
                Ui.WaitFor(() => Status(ui).Contains("Окно свойств уже открыто. "), "the warning");
                // A second click only warns, so exactly one AboutBox1 stays open.
                Assert.Single(Application.OpenForms.OfType<AboutBox1>());

                Ui.Close(about);
                Ui.WaitFor(() => Status(ui).Contains("Окно свойств закрыто. "), "the closed label");
                // After closing, the labels about the window must vanish on their own, and a
                // further click must open the box again.
                Ui.WaitFor(() => !Status(ui).Any(x => x.StartsWith("Окно свойств")), "the labels to go");
                ui.Click("оПрограммеToolStripMenuItem1");
                Ui.Close(Ui.WaitForForm(f => f is AboutBox1, "the about window again"));
                Ui.WaitFor(() => !Status(ui).Any(x => x.StartsWith("Окно свойств") || x.StartsWith("Открыто")), "the labels to go");
            }
        }

        [Fact]
        public void WebsiteGoesToTheUrlHandler()
        {
            string dir = Ui.Dir(), log = Path.Combine(dir, "opened");
            // A shell script named xdg-open, put first on PATH, writes its arguments to the log
            // file instead of opening a browser, so the test can read the link the window passed.
            File.WriteAllText(Path.Combine(dir, "xdg-open"), "#!/bin/sh\necho \"$@\" > " + log + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // ':' is the Unix PATH separator; finally restores the old PATH so later tests find
            // the real tools.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                using (var ui = new Ui())
                {
                    ui.Do(() => ui.Get<ToolStripMenuItem>("вебсайтРазработчикаToolStripMenuItem").PerformClick());
                    // echo ends its output with a newline, hence the Trim before the comparison
                    // with Resources.Site_Galvotra.
                    Ui.WaitFor(() => File.Exists(log) && File.ReadAllText(log).Trim() == Resources.Site_Galvotra, "xdg-open");
                }
            }
            finally { Environment.SetEnvironmentVariable("PATH", path); }
        }

        [Fact]
        public void HelpShowsTheInformationBox()
        {
            using (var ui = new Ui())
            {
                ui.Click("справкаToolStripMenuItem1");
                // The box is found by its caption from Resources.
                Form box = Ui.WaitForForm(f => f.Text == Resources.MBox_Title_Информация, "the information box");
                Assert.Equal("Справка находится в разработке", Ui.Message(box));
                Ui.Close(box);
            }
        }
    }
}
