/*
 * Checks saving as PDF and as images. Each test builds input files in a new temporary folder,
 * opens them through Ui, starts the save from the menu and fills Mono's file dialog. It then waits
 * for the output and for the progress bar to hide before reading the files. A target inside a
 * folder that does not exist must bring up the error box and write nothing.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PdfSharp.Pdf.IO;
using Xunit;

namespace PDFApplication.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SaveAsPdfWritesListView1PagesInOrder()
        {
            string dir = Ui.Dir(), saved = Path.Combine(dir, "saved.pdf");
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Color.Red, Color.Blue, Color.Lime, Color.Yellow));
                ui.Do(() =>
                {
                    // d_4 is set aside in listView2, and d_1 moves right.
                    ListView list1 = ui.Get<ListView>("listView1");
                    // Items[3] is the fourth page, yellow, which is the one left out of the save.
                    ListViewItem last = list1.Items[3];
                    list1.Items.Remove(last);
                    ui.Get<ListView>("listView2").Items.Add(last);
                    list1.Items[0].Selected = true;
                    ui.Call("listView_KeyUp", list1, new KeyEventArgs(Keys.D));
                });
                ui.Click("pDFToolStripMenuItem");
                Ui.FileDialog(saved);
                Ui.WaitFor(() => File.Exists(saved), "the PDF");
                ui.Done();
                // Three pages, because the yellow page now sits in listView2 and is not saved.
                Assert.Equal(3, PdfReader.Open(saved, PdfDocumentOpenMode.Import).PageCount);

                ui.Open(saved);
                // Each thumbnail's preview colour is matched to the first near candidate; blue,
                // red, lime shows the first two pages swapped. First throws if no candidate is
                // near.
                Assert.Equal(new[] { Color.Blue, Color.Red, Color.Lime }, ui.Keys().Select(k => new[] { Color.Red, Color.Blue, Color.Lime }.First(x => Ui.Near(x, ui.Preview(k)))));
            }
        }

        [Fact]
        public void SaveAsPdfThatCannotBeWrittenShowsErrorAndLeavesNoFile()
        {
            // The "missing" subfolder is never created, so the write fails.
            string dir = Ui.Dir(), saved = Path.Combine(dir, "missing", "saved.pdf");
            using (var ui = new Ui())
            {
                ui.Open(Ui.Png(Path.Combine(dir, "a.png"), Color.Red));
                ui.Click("pDFToolStripMenuItem");
                Ui.FileDialog(saved);
                Ui.Close(Ui.WaitForForm(f => f.Text == Properties.Resources.MBox_Title_Error, "the error box"));
                Assert.False(File.Exists(saved));
                // The only file left is a.png.
                Assert.Single(Directory.GetFiles(dir));
            }
        }

        [Fact]
        public void SaveAsImagesWritesEveryPageWithTheChosenExtension()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                // Two PDF pages and one PNG give three images, numbered from "page (1).png".
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Color.Red, Color.Blue), Ui.Png(Path.Combine(dir, "e.png"), Color.Lime));
                ui.Click("jPGToolStripMenuItem");
                // Choosing the PNG filter makes the files end in .png although .jpg was typed.
                Ui.FileDialog(Path.Combine(dir, "page.jpg"), "PNG");
                Ui.WaitFor(() => File.Exists(Path.Combine(dir, "page (1).png")), "the first image");
                ui.Done();
                Color[] colours = { Color.Red, Color.Blue, Color.Lime };
                for (int k = 1; k <= 3; k++)
                    using (var image = new Bitmap(Path.Combine(dir, "page (" + k + ").png")))
                    {
                        // The format is checked by its Guid, so the file must really be PNG and
                        // not just named so.
                        Assert.Equal(System.Drawing.Imaging.ImageFormat.Png.Guid, image.RawFormat.Guid);
                        Assert.True(Ui.Near(colours[k - 1], Ui.Middle(image)));
                    }

                // A folder that is not there is reported, and the job ends.
                ui.Click("jPGToolStripMenuItem");
                Ui.FileDialog(Path.Combine(dir, "missing", "page.jpg"), "PNG");
                Ui.Close(Ui.WaitForForm(f => f.Text == Properties.Resources.MBox_Title_Error, "the error box"));
                ui.Done();
            }
        }
    }
}
