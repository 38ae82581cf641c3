using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PDFApplication.Tests
{
    /// <summary>
    /// Runs each test's MainWindow on one UI thread with its own message loop, as Application.Run
    /// does in Program, and marshals the test's steps to that thread. The thread is shared,
    /// because Mono posts every await continuation to the first UI thread.
    /// </summary>
    public sealed class Ui : IDisposable
    {
        static Control host;
        internal readonly MainWindow Window;

        public Ui()
        {
            if (host == null)
            {
                var ready = new ManualResetEventSlim();
                var thread = new Thread(() =>
                {
                    host = new Control();
                    host.CreateControl();
                    ready.Set();
                    Application.Run(new ApplicationContext());
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                ready.Wait();
            }
            var shown = new ManualResetEventSlim();
            Window = (MainWindow)host.Invoke(new Func<MainWindow>(() =>
            {
                var window = new MainWindow();
                window.Shown += (s, e) => shown.Set();
                window.Show();
                return window;
            }));
            Assert.True(shown.Wait(30000), "the main window did not open");
        }

        public T Do<T>(Func<T> step) { return (T)Window.Invoke(step); }
        public void Do(Action step) { Window.Invoke(step); }

        /// <summary>A private member of MainWindow, read on the UI thread.</summary>
        public T Get<T>(string name)
        {
            return Do(() => (T)(typeof(MainWindow).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Window)));
        }

        /// <summary>A private method of MainWindow, called on the UI thread.</summary>
        public object Call(string name, params object[] args)
        {
            MethodInfo method = typeof(MainWindow).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return Do(() => method.Invoke(Window, args));
        }

        public static void WaitFor(Func<bool> condition, string what, int seconds = 30)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        /// <summary>Waits for an open window of this or another thread, such as a message box.</summary>
        public static Form WaitForForm(Func<Form, bool> which, string what)
        {
            Form form = null;
            WaitFor(() => (form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(which)) != null, what);
            return form;
        }

        public static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>The message of a message box, as Mono's MessageBoxForm holds it.</summary>
        public static string Message(Form box)
        {
            return (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
        }

        /// <summary>Closes a window from the thread that owns it.</summary>
        public static void Close(Form form, DialogResult result = DialogResult.OK)
        {
            form.Invoke(new Action(() => { form.DialogResult = result; form.Close(); }));
            WaitFor(() => !Application.OpenForms.Cast<Form>().ToArray().Contains(form), "the window to close");
        }

        /// <summary>Types a name into Mono's file dialog, chooses a filter entry, and presses Save or Open.</summary>
        public static void FileDialog(string file, string filter = null)
        {
            Form form = WaitForForm(f => f.Visible && f.Controls.OfType<Button>().Any(b => b.Text == "Save" || b.Text == "Open"), "the file dialog");
            form.Invoke(new Action(() =>
            {
                // The name box stands above the filter box.
                var boxes = form.Controls.OfType<ComboBox>().Where(b => b.GetType() == typeof(ComboBox)).OrderBy(b => b.Top).ToList();
                if (filter != null) { boxes[1].SelectedIndex = boxes[1].FindString(filter); }
                boxes[0].Text = file;
                form.Controls.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            }));
            WaitFor(() => !form.Visible, "the file dialog to close");
        }

        /// <summary>Clicks a menu item of the main window without waiting for the dialogs it opens.</summary>
        public void Click(string item)
        {
            Window.BeginInvoke(new Action(() => Get<ToolStripMenuItem>(item).PerformClick()));
        }

        /// <summary>Opens files as Файл → Открыть does, and waits for the menus to be enabled.</summary>
        public void Open(params string[] files)
        {
            var bar = Get<ToolStripProgressBar>("toolStripProgressBar1LoadFile");
            Do(() => { bar.Available = false; });
            Call("openFirstFileCommand", new object[] { files });
            WaitFor(() => Do(() => bar.Available), "the files to load");
            Idle();
            var add = Get<ToolStripMenuItem>("добавитьКТекущемуToolStripMenuItem");
            WaitFor(() => Do(() => add.Enabled), "the files to open");
        }

        public string[] Keys(string list = "listView1")
        {
            return Do(() => Get<ListView>(list).Items.Cast<ListViewItem>().Select(x => x.ImageKey).ToArray());
        }

        /// <summary>Clicks a thumbnail of listView1, and returns the colour in the middle of the preview.</summary>
        public Color Preview(string key)
        {
            return Do(() =>
            {
                var list = Get<ListView>("listView1");
                Rectangle r = list.Items.Cast<ListViewItem>().First(x => x.ImageKey == key).Bounds;
                Call("listView_MouseClick", list, new MouseEventArgs(MouseButtons.Left, 1, r.X + r.Width / 2, r.Y + r.Height / 2, 0));
                return Middle(Get<PictureBox>("pictureBox1").Image);
            });
        }

        public static Color Middle(Image image)
        {
            var bitmap = (Bitmap)image;
            return bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
        }

        public static string Dir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdfapp-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A PDF with one page a colour, each filled with it.</summary>
        public static string Pdf(string path, params Color[] pages)
        {
            var document = new PdfDocument();
            foreach (Color colour in pages)
            {
                PdfPage page = document.AddPage();
                using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    gfx.DrawRectangle(new XSolidBrush(XColor.FromArgb(colour.ToArgb())), 0, 0, page.Width.Point, page.Height.Point);
            }
            document.Save(path);
            return path;
        }

        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr display);
        [DllImport("libXtst.so.6")] static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, UIntPtr delay);
        [DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr display, uint button, int press, UIntPtr delay);

        /// <summary>Drags with the left button through the X server, as a user does, between two screen points.</summary>
        public static void Drag(Point from, Point to)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            XTestFakeMotionEvent(display, -1, from.X, from.Y, UIntPtr.Zero);
            XTestFakeButtonEvent(display, 1, 1, UIntPtr.Zero);
            for (int i = 1; i <= 10; i++)
            {
                XTestFakeMotionEvent(display, -1, from.X + (to.X - from.X) * i / 10, from.Y + (to.Y - from.Y) * i / 10, (UIntPtr)50);
            }
            XTestFakeButtonEvent(display, 1, 0, (UIntPtr)500);
            XCloseDisplay(display);
        }

        public static string Png(string path, Color colour)
        {
            using (var bitmap = new Bitmap(60, 40))
            {
                using (var g = Graphics.FromImage(bitmap)) { g.Clear(colour); }
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        public static bool Near(Color a, Color b)
        {
            return Math.Abs(a.R - b.R) < 16 && Math.Abs(a.G - b.G) < 16 && Math.Abs(a.B - b.B) < 16;
        }

        /// <summary>Loading and saving threads hide the progress bar last, and must not outlive the window.</summary>
        public void Idle()
        {
            var bar = Get<ToolStripProgressBar>("toolStripProgressBar1LoadFile");
            WaitFor(() => Do(() => !bar.Available || bar.Value == 0), "the progress bar to hide");
        }

        /// <summary>Waits for a running job to hide the progress bar.</summary>
        public void Done()
        {
            var bar = Get<ToolStripProgressBar>("toolStripProgressBar1LoadFile");
            WaitFor(() => Do(() => !bar.Available), "the job to end");
        }

        public void Dispose()
        {
            Idle();
            var originals = Get<System.Collections.Generic.List<Image>>("imagelistoriginal");
            var add = Get<ToolStripMenuItem>("добавитьКТекущемуToolStripMenuItem");
            WaitFor(() => Do(() => originals.Count == 0 || add.Enabled), "the open to end");
            Do(() => Window.Close());
        }
    }
}
