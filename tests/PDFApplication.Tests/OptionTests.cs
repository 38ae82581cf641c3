/*
 * Tests MainWindow's settings dialogs and the menu item that flips ClosePrintEndPage. The DPI
 * dialog and the thumbnail size dialog are each checked for saving, for refusing or confirming odd
 * input through message boxes, and for the effect on rendering, thumbnails and menu texts. The
 * fields capture the settings when the instance is built, and Dispose writes them back and saves.
 * xUnit creates a new instance for each test and disposes it afterwards, so each test starts from
 * the values found before it ran.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PDFApplication.Properties;
using Xunit;

namespace PDFApplication.Tests
{
    public class OptionTests : IDisposable
    {
        readonly int dpi = Settings.Default.DPI_read_pdf;
        readonly Size size = Settings.Default.ImageListSize;
        readonly bool close = Settings.Default.ClosePrintEndPage;

        public void Dispose()
        {
            Settings.Default.DPI_read_pdf = dpi;
            Settings.Default.ImageListSize = size;
            Settings.Default.ClosePrintEndPage = close;
            // The dialogs save to disk, as the Reload checks show, so the old values must be saved
            // back too, not only set in memory.
            Settings.Default.Save();
        }

        static TextBox Field(Form form) { return (TextBox)form.Controls.Find("textbox", true)[0]; }

        /// <summary>Types into the dialog's field and presses its save button, without waiting for the boxes they show.</summary>
        static void Enter(Form form, string text, bool save = true)
        {
            // BeginInvoke returns at once, so a message box that the save opens cannot block the
            // test thread.
            form.BeginInvoke(new Action(() =>
            {
                Field(form).Text = text;
                if (save) { ((Button)form.Controls.Find("btn_save", true)[0]).PerformClick(); }
            }));
            // The 300 ms pause gives the dialog time to act before the test looks for a box or for
            // the dialog's state.
            Thread.Sleep(300);
        }

        static Form Box(string title) { return Ui.WaitForForm(f => f.Text == title, title); }

        /// <summary>
        /// OpenForms is copied with ToArray before the search, because the UI thread may open or
        /// close forms meanwhile.
        /// </summary>
        static bool IsOpen(Form form) { return Application.OpenForms.Cast<Form>().ToArray().Contains(form); }

        [Fact]
        public void DpiDialogSavesShowsAndRendersAtTheNewValue()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Click("пикселейНаДюймToolStripMenuItem");
                Form form = Box("DPI Настройка");
                // The field starts out holding the saved DPI.
                Assert.Equal(dpi.ToString(), form.Invoke(new Func<string>(() => Field(form).Text)));
                Enter(form, "100");
                Ui.WaitFor(() => !IsOpen(form), "the dialog to close");
                Ui.WaitFor(() => ui.Do(() => ui.Get<ToolStripMenuItem>("пикселейНаДюймToolStripMenuItem").Text) == "Пикселей на дюйм 100", "the menu text");

                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Color.Red));
                // An A4 page is 595 pt wide.
                Assert.Equal(595 * 100 / 72, ui.Get<System.Collections.Generic.List<Image>>("imagelistoriginal")[0].Width);
                Settings.Default.Reload();
                Assert.Equal(100, Settings.Default.DPI_read_pdf);
                // FormatSaveDragDrop must still read back as .jpg after the save, which the
                // Settings constructor secures by setting each value before saving.
                Assert.Equal(".jpg", Settings.Default.FormatSaveDragDrop);
            }
        }

        [Fact]
        public void DpiDialogChecksItsInput()
        {
            using (var ui = new Ui())
            {
                ui.Click("пикселейНаДюймToolStripMenuItem");
                Form form = Box("DPI Настройка");
                Func<string> text = () => (string)form.Invoke(new Func<string>(() => Field(form).Text));

                // 0 is refused with a warning, and the dialog stays open.
                Enter(form, "0");
                Ui.Close(Box(Resources.MBox_Title_Предупреждение));
                // 7x brings a warning and a cleared field without save being pressed, so the field
                // is checked while the text is typed.
                Enter(form, "7x", false);
                Ui.Close(Box(Resources.MBox_Title_Предупреждение));
                Ui.WaitFor(() => text() == "", "the field to be cleared");
                // Saving an empty field shows no box and leaves the dialog open.
                Enter(form, "");
                Assert.True(IsOpen(form));

                // 50 and 400 ask for confirmation, unlike 100. Cancel keeps the text, No clears it
                // and leaves the setting alone, and Yes saves and closes the dialog.
                Enter(form, "50");
                Ui.Close(Box(Resources.MBox_Title_Вопрос), DialogResult.Cancel);
                Assert.Equal("50", text());
                Enter(form, "400");
                Ui.Close(Box(Resources.MBox_Title_Вопрос), DialogResult.No);
                Ui.WaitFor(() => text() == "", "the field to be cleared");
                Assert.Equal(dpi, Settings.Default.DPI_read_pdf);
                Enter(form, "50");
                Ui.Close(Box(Resources.MBox_Title_Вопрос), DialogResult.Yes);
                Ui.WaitFor(() => !IsOpen(form), "the dialog to close");
                Assert.Equal(50, Settings.Default.DPI_read_pdf);
            }
        }

        [Fact]
        public void ThumbnailSizeDialogSavesAndRebuildsThumbnails()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                // Two PDF pages and one image give three thumbnails, keyed d_1, d_2 and e.
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Color.Red, Color.Blue), Ui.Png(Path.Combine(dir, "e.png"), Color.Lime));
                ui.Click("размерПревьюToolStripMenuItem");
                Form form = Box("Установка размера мини-изображений");
                Assert.Equal(size.Width.ToString(), form.Invoke(new Func<string>(() => Field(form).Text)));
                Enter(form, "64");
                Ui.WaitFor(() => !IsOpen(form), "the dialog to close");
                Ui.WaitFor(() => ui.Do(() => ui.Get<ToolStripMenuItem>("размерПревьюToolStripMenuItem").Text) == "Размер превью 64x64", "the menu text");

                ImageList images = ui.Get<ImageList>("imageList1");
                // After the change, the ImageList must hold images 64 pixels wide under the same
                // three keys, in the same order.
                Ui.WaitFor(() => ui.Do(() => images.ImageSize.Width == 64 && images.Images.Count == 3), "the thumbnails to be rebuilt");
                Assert.Equal(new[] { "d_1", "d_2", "e" }, ui.Do(() => images.Images.Keys.Cast<string>().ToArray()));
                // Row height in listView1 follows the new size, at least 64 and below double it.
                Assert.InRange(ui.Do(() => ui.Get<ListView>("listView1").Items[1].Bounds.Height), 64, 127);
                // Blue in d_2's preview shows that the rebuilt thumbnails still belong to their
                // pages.
                Assert.True(Ui.Near(Color.Blue, ui.Preview("d_2")));
                Settings.Default.Reload();
                Assert.Equal(new Size(64, 64), Settings.Default.ImageListSize);

                // A size past 256, confirmed, is saved as entered, and the thumbnails take the largest size there is.
                ui.Click("размерПревьюToolStripMenuItem");
                form = Box("Установка размера мини-изображений");
                Enter(form, "300");
                // Yes confirms 300; an information box then comes before the rebuild.
                Ui.Close(Box(Resources.MBox_Title_Вопрос), DialogResult.Yes);
                Ui.Close(Box(Resources.MBox_Title_Информация));
                Ui.WaitFor(() => ui.Do(() => images.ImageSize.Width == 256 && images.Images.Count == 3), "the largest thumbnails");
                // The setting keeps 300 while the thumbnails stop at 256, the largest size an
                // ImageList accepts.
                Assert.Equal(new Size(300, 300), Settings.Default.ImageListSize);
            }
        }

        [Fact]
        public void ThumbnailSizeDialogChecksItsInput()
        {
            using (var ui = new Ui())
            {
                ui.Click("размерПревьюToolStripMenuItem");
                Form form = Box("Установка размера мини-изображений");

                // An empty entry brings an information box with this text and keeps the dialog
                // open.
                Enter(form, "");
                Form box = Box(Resources.MBox_Title_Информация);
                Assert.Equal("Вы ничего не ввели", Ui.Message(box));
                Ui.Close(box);
                Enter(form, "300");
                // Answering No to 300 leaves the dialog open and the setting unchanged.
                Ui.Close(Box(Resources.MBox_Title_Вопрос), DialogResult.No);
                Assert.True(IsOpen(form));
                Assert.Equal(size, Settings.Default.ImageListSize);

                // -48 is taken as 48: an information box follows, the dialog closes, and 48 by 48
                // is saved.
                Enter(form, "-48");
                Ui.Close(Box(Resources.MBox_Title_Информация));
                Ui.WaitFor(() => !IsOpen(form), "the dialog to close");
                Assert.Equal(new Size(48, 48), Settings.Default.ImageListSize);
            }
        }

        [Fact]
        public void ClosePrintWindowItemTurnsTheSettingOver()
        {
            using (var ui = new Ui())
            {
                var item = ui.Get<ToolStripMenuItem>("закрытьОкноПечатиПослеПечатиToolStripMenuItem");
                // Each click flips ClosePrintEndPage at once, and the item text then names the new
                // state: Закрывать when the setting is true, Не закрывать when it is false.
                ui.Do(() => item.PerformClick());
                Assert.Equal(!close, Settings.Default.ClosePrintEndPage);
                Ui.WaitFor(() => ui.Do(() => item.Text) == (close ? "Не закрывать" : "Закрывать") + " окно печати после операции печати", "the menu text");
                // A second click returns both the setting and the text to how they started.
                ui.Do(() => item.PerformClick());
                Assert.Equal(close, Settings.Default.ClosePrintEndPage);
                Ui.WaitFor(() => ui.Do(() => item.Text) == (close ? "Закрывать" : "Не закрывать") + " окно печати после операции печати", "the menu text");
            }
        }
    }
}
