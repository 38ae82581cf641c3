/*
 * Checks that the main window opens and that the menu texts show the stored DPI and preview size
 * settings.
 */
using System.Windows.Forms;
using PDFApplication.Properties;
using Xunit;

namespace PDFApplication.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensAndShowsSettingsInMenu()
        {
            using (var ui = new Ui())
            {
                var dpi = ui.Get<ToolStripMenuItem>("пикселейНаДюймToolStripMenuItem");
                // Polled for up to 30 seconds, and each read runs on the UI thread through Do.
                Ui.WaitFor(() => ui.Do(() => dpi.Text) == "Пикселей на дюйм " + Settings.Default.DPI_read_pdf, "the DPI menu text");
                var size = Settings.Default.ImageListSize;
                Assert.Equal(string.Format("Размер превью {0}x{1}", size.Width, size.Height), ui.Do(() => ui.Get<ToolStripMenuItem>("размерПревьюToolStripMenuItem").Text));
                Assert.Equal("PDF-Galvotra-Application", ui.Do(() => ui.Window.Text));
            }
        }
    }
}
