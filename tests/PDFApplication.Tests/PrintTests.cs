/*
 * Prints through the print dialog to a PDF print queue and counts the pages of the file that queue
 * writes. Print opens the dialog from the menu without waiting, picks a range and presses OK on
 * the dialog's own thread. PrintedPages finds the new file by comparing the output folder with a
 * listing taken before Print, so every caller must take that listing first. The second test turns
 * off closing the preview after printing and checks the question the window then asks.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PDFApplication.Properties;
using PdfSharp.Pdf.IO;
using Xunit;

namespace PDFApplication.Tests
{
    /// <summary>Prints to the cups-pdf queue that stubs/run.sh sets up as the default printer.</summary>
    public class PrintTests
    {
        /// <summary>
        /// The folder in the user's home where printed PDFs appear; only files added since a
        /// listing count as new output.
        /// </summary>
        static readonly string Printed = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");

        /// <summary>Файл → Печать, a range in the print dialog, then OK. Mono prints while it draws the preview.</summary>
        static void Print(Ui ui, string range, int from = 0, int to = 0)
        {
            ui.Click("печатьToolStripMenuItem");
            Form dialog = Ui.WaitForForm(f => f.Text == "Print", "the print dialog");
            dialog.Invoke(new Action(() =>
            {
                // Removing "&" drops the mnemonic marker, so "All" matches a button shown as
                // "&All".
                Ui.All(dialog).OfType<RadioButton>().First(r => r.Text.Replace("&", "") == range).Checked = true;
                if (from > 0)
                {
                    // The from and to boxes are the text boxes inside a group box, taken in
                    // control order: the first gets from, the second gets to.
                    TextBox[] pages = Ui.All(dialog).OfType<TextBox>().Where(t => t.Parent is GroupBox).ToArray();
                    pages[0].Text = from.ToString();
                    pages[1].Text = to.ToString();
                }
                dialog.AcceptButton.PerformClick();
            }));
        }

        static int PrintedPages(string[] before)
        {
            string file = null;
            // The lambda stores the first file absent from the earlier listing, so file is set
            // once WaitFor returns.
            Ui.WaitFor(() => (file = Directory.GetFiles(Printed).Except(before).FirstOrDefault()) != null, "the printed PDF");
            for (int tries = 0; ; tries++)
            {
                // While tries is below 50 a failed open is swallowed and retried after 200 ms; the
                // 50th failure is not caught, so the exception escapes after about ten seconds.
                try { return PdfReader.Open(file, PdfDocumentOpenMode.Import).PageCount; }
                catch (Exception) when (tries < 50) { Thread.Sleep(200); }
            }
        }

        [Fact]
        public void PrintSendsAllPagesOrTheChosenRange()
        {
            Directory.CreateDirectory(Printed);
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Color.Red, Color.Blue, Color.Lime, Color.Yellow));
                // The preview is expected to close after printing only while this setting is true.
                Assert.True(Settings.Default.ClosePrintEndPage);

                string[] before = Directory.GetFiles(Printed);
                Print(ui, "All");
                Assert.Equal(4, PrintedPages(before));
                Ui.WaitFor(() => !Application.OpenForms.OfType<PrintPreviewDialog>().Any(), "the preview to close after printing");

                before = Directory.GetFiles(Printed);
                // Pages 2 to 3 of the four-page document give a two-page file.
                Print(ui, "Pages", 2, 3);
                Assert.Equal(2, PrintedPages(before));
                Ui.WaitFor(() => !Application.OpenForms.OfType<PrintPreviewDialog>().Any(), "the preview to close after printing");
            }
        }

        [Fact]
        public void PreviewAsksAfterPrintingOnlyWhenNotClosedBySetting()
        {
            Directory.CreateDirectory(Printed);
            string dir = Ui.Dir();
            // The finally block sets this back to true, the value the other test asserts.
            Settings.Default.ClosePrintEndPage = false;
            try
            {
                using (var ui = new Ui())
                {
                    ui.Open(Ui.Png(Path.Combine(dir, "a.png"), Color.Red));
                    Print(ui, "All");
                    // Kept as a function so the same wait can run again for the question after the
                    // second print.
                    Func<Form> question = () => Ui.WaitForForm(f => f.Text == Resources.MBox_Title_Вопрос, "the question");
                    Ui.Close(question(), DialogResult.No);
                    // Mono draws the preview by printing, again while a question is open, so each
                    // question is answered until none has come for two seconds.
                    var quiet = System.Diagnostics.Stopwatch.StartNew();
                    while (quiet.Elapsed.TotalSeconds < 2)
                    {
                        foreach (Form again in Application.OpenForms.Cast<Form>().Where(f => f.Text == Resources.MBox_Title_Вопрос).ToArray())
                        { Ui.Close(again, DialogResult.No); quiet.Restart(); }
                        Thread.Sleep(100);
                    }
                    PrintPreviewDialog preview = (PrintPreviewDialog)Ui.WaitForForm(f => f is PrintPreviewDialog, "the preview");

                    // Drawing the preview pages is no print: the preview stays and nothing is asked.
                    preview.Invoke(new Action(() => { preview.Document.PrintController = new PreviewPrintController(); preview.Document.Print(); }));
                    // The pause gives a question time to open before the check that none did.
                    Thread.Sleep(500);
                    Assert.DoesNotContain(Application.OpenForms.Cast<Form>().ToArray(), f => f.Text == Resources.MBox_Title_Вопрос);

                    // BeginInvoke returns at once, so this thread can answer the question the
                    // print raises; Invoke would wait until Print returned.
                    preview.BeginInvoke(new Action(() => { preview.Document.PrintController = new StandardPrintController(); preview.Document.Print(); }));
                    Ui.Close(question(), DialogResult.Yes);
                    Ui.WaitFor(() => !Application.OpenForms.OfType<PrintPreviewDialog>().Any(), "the preview to close");
                }
            }
            finally { Settings.Default.ClosePrintEndPage = true; }
        }
    }
}
