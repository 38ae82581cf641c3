/*
 * Drives the dialog for writing to the developer from end to end. Outlook cannot be created, so
 * the mail dialog opens instead. The test attaches files through the file dialog, removes one,
 * edits the text with the context menu and sends to an SMTP server on localhost. Send finds the
 * new Maildir file and decodes its encoded headers and base64 parts, so the checks can search
 * plain text. A last send, to a host that cannot resolve, must end in an error box.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PDFApplication.Properties;
using Xunit;

namespace PDFApplication.Tests
{
    /// <summary>Sends to the SMTP stand-in (stubs/smtp_server.py), which stores each message in a Maildir.</summary>
    public class MailTests
    {
        /// <summary>
        /// Each delivered message appears as a new file here; Send compares the listings before and
        /// after a send to find the file it produced.
        /// </summary>
        const string Maildir = "/tmp/PDFApplication-mail/new";

        /// <summary>Написать письмо разработчику: the Outlook attempt fails, and the mail dialog opens.</summary>
        static Form OpenDialog(Ui ui)
        {
            ui.Click("написатьПисьмоРазработчикуToolStripMenuItem");
            return Ui.WaitForForm(f => f.Text == "Написать письмо разрабочтику", "the mail dialog");
        }

        static T Find<T>(Form form, string name) where T : Control { return (T)form.Controls.Find(name, true)[0]; }

        static string Send(Form form)
        {
            // The listing is taken before the click, so files from earlier sends are not mistaken
            // for this message; a directory that does not exist counts as empty.
            string[] before = Directory.Exists(Maildir) ? Directory.GetFiles(Maildir) : new string[0];
            // Invoke runs the click on the form's thread; Send then keeps the test thread busy
            // while it looks for the file.
            form.Invoke(new Action(() => Ui.All(form).OfType<Button>().First(b => b.Text == "Отправить").PerformClick()));
            string file = null;
            // file is assigned inside the condition, so once the wait ends it holds the first name
            // that was not in before.
            Ui.WaitFor(() => Directory.Exists(Maildir) && (file = Directory.GetFiles(Maildir).Except(before).FirstOrDefault()) != null, "the message at the SMTP stand-in");
            // Encoded words in the headers and the base64 parts are decoded.
            string raw = File.ReadAllText(file).Replace("\r", "");
            // For each part whose header ends in base64, the lines after any further headers and a
            // blank line, up to the next blank line, are joined, decoded as UTF-8 and appended, so
            // attachment text such as "second attachment" becomes searchable; \r was removed
            // first, so the pattern needs only \n.
            raw += string.Concat(Regex.Matches(raw, @"base64\n(?:[^\n]+\n)*\n([A-Za-z0-9+/=\n]+?)\n\n").Cast<Match>()
                .Select(m => Encoding.UTF8.GetString(Convert.FromBase64String(m.Groups[1].Value.Replace("\n", "")))));
            // Encoded words =?utf-8?B?...?= and =?utf-8?Q?...?= are replaced in any letter case by
            // their decoded text; for example =?utf-8?B?VGVzdA==?= becomes Test.
            return Regex.Replace(raw, @"=\?utf-8\?([BQ])\?([^?]*)\?=", m => Encoding.UTF8.GetString(
                m.Groups[1].Value == "B" ? Convert.FromBase64String(m.Groups[2].Value) : Q(m.Groups[2].Value)), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Decodes the Q form: =XX gives the byte with hex value XX, an underscore gives a space,
        /// and any other character gives its own byte, so Hi_=41 yields the bytes of "Hi A"; an '='
        /// with fewer than two characters after it makes Substring throw.
        /// </summary>
        static byte[] Q(string text)
        {
            var bytes = new System.Collections.Generic.List<byte>();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '=') { bytes.Add(Convert.ToByte(text.Substring(i + 1, 2), 16)); i += 2; }
                else { bytes.Add((byte)(text[i] == '_' ? ' ' : text[i])); }
            }
            return bytes.ToArray();
        }

        [Fact]
        public void MailDialogSendsSubjectTextAndAttachments()
        {
            string dir = Ui.Dir(), a = Path.Combine(dir, "first.txt"), b = Path.Combine(dir, "second.txt"), c = Path.Combine(dir, "third.txt");
            File.WriteAllText(a, "first attachment");
            File.WriteAllText(b, "second attachment");
            File.WriteAllText(c, "removed attachment");
            // The saved server is restored in finally, so the change does not carry over into
            // other tests.
            object server = Settings.Default["SmtpServer"];
            Settings.Default["SmtpServer"] = "localhost";
            try
            {
                using (var ui = new Ui())
                {
                    Form form = OpenDialog(ui);
                    try
                    {
                        // Controls are touched only through Invoke, which runs the lambda on the
                        // form's thread and returns its result to the test thread.
                        ListView list = (ListView)form.Invoke(new Func<ListView>(() => Find<ListView>(form, "attachview")));
                        foreach (string file in new[] { a, b, c })
                        {
                            int count = (int)form.Invoke(new Func<int>(() => list.Items.Count));
                            // BeginInvoke rather than Invoke, because the attach button opens a
                            // modal file dialog; the test thread stays free to answer that dialog
                            // on the next line.
                            form.BeginInvoke(new Action(() => ((Button)form.Controls.Find("btn_attach0", true)[0]).PerformClick()));
                            Ui.FileDialog(file);
                            // Each add is awaited through the item count rising above the count
                            // taken before the click, so the three adds do not overlap.
                            Ui.WaitFor(() => (int)form.Invoke(new Func<int>(() => list.Items.Count)) > count, "the attachment");
                        }
                        form.Invoke(new Action(() =>
                        {
                            Assert.Equal(new[] { "first.txt", "second.txt", "third.txt" }, list.Items.Cast<ListViewItem>().Select(x => x.Text));
                            // third.txt is selected and btn_attach1 is pressed; the sent message
                            // must then lack it, so that button removes the selected attachment.
                            list.Items[2].Selected = true;
                            ((Button)form.Controls.Find("btn_attach1", true)[0]).PerformClick();
                            Find<TextBox>(form, "textbox").Text = "Test subject";
                            RichTextBox text = Find<RichTextBox>(form, "richtextbox");
                            text.Text = "Hello from the test";
                            ContextMenuStrip menu = text.ContextMenuStrip;
                            Assert.Equal(new[] { "Вырезать", "Копировать", "Вставить", "Шрифт" }, menu.Items.Cast<ToolStripItem>().Select(x => x.Text));
                            // As a right-click does: the menu opens on the text, Копировать copies it and
                            // Вставить at its end doubles it.
                            text.SelectAll();
                            menu.Show(text, System.Drawing.Point.Empty);
                            // The menu must open at the text box's own top-left corner in screen
                            // terms, where Show with Point.Empty on that control places it.
                            Assert.Equal(text.PointToScreen(System.Drawing.Point.Empty), menu.Location);
                            menu.Items[1].PerformClick();
                            // The caret moves to the end with no selection, so Вставить appends
                            // the copied text instead of replacing the selected text.
                            text.Select(text.TextLength, 0);
                            menu.Show(text, System.Drawing.Point.Empty);
                            menu.Items[2].PerformClick();
                        }));

                        string message = Send(form);
                        Assert.Contains("Subject: Test subject", message);
                        Assert.Contains("To: " + Resources.Email_Develop, message);
                        // The text appears twice only if the copy and paste both went through the
                        // menu items.
                        Assert.Contains("Hello from the testHello from the test", message);
                        // The test never types DivideByZeroException, yet the message must contain
                        // it.
                        Assert.Contains("DivideByZeroException", message);
                        Assert.Contains("first.txt", message);
                        Assert.Contains("second.txt", message);
                        Assert.DoesNotContain("third.txt", message);
                        // The base64 part for second.txt is found through its decoded content.
                        Assert.Contains("second attachment", message);

                        form.Invoke(new Action(() => Find<TextBox>(form, "textbox").Text = ""));
                        // An empty subject must become Заголовок followed by the first 6
                        // characters of DateTime.Now.ToString(), which the test builds at the time
                        // it checks.
                        Assert.Contains("Subject: Заголовок" + DateTime.Now.ToString().Substring(0, 6), Send(form));

                        // A send that fails, here to a host that is not there, is shown to the user.
                        Settings.Default["SmtpServer"] = "nohost.invalid";
                        // BeginInvoke leaves the test thread free to close the error box that the
                        // failed send shows.
                        form.BeginInvoke(new Action(() => Ui.All(form).OfType<Button>().First(x => x.Text == "Отправить").PerformClick()));
                        Ui.Close(Ui.WaitForForm(f => f.Text == Resources.MBox_Title_Error, "the error box"));
                    }
                    finally { Ui.Close(form); }
                }
            }
            finally { Settings.Default["SmtpServer"] = server; }
        }
    }
}
