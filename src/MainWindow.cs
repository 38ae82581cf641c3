/*
 * Main form of a page viewer. Worker threads turn PDF pages (through ABCpdf, at the DPI from the
 * settings) and image files into bitmaps; the user reorders them as thumbnails, previews one, and
 * writes them out as a PDF, as numbered image files or to a printer. Each loaded page gets one
 * key, used as the item text and image key in listView1 and as the thumbnail key in imageList1.
 * Its full-size bitmap is appended to imagelistoriginal at the same index as its thumbnail, so
 * every later lookup goes key, then imageList1.Images.IndexOfKey, then imagelistoriginal. Drag and
 * drop and the W/A/S/D keys move only ListViewItems, within a list or between listView1 and
 * listView2, and export and printing read listView1. Background threads reach controls through
 * Invoke, and shared flags (selectindexno, dragdroplistviewnow, the list Tags set to "Perenos")
 * coordinate the drag, drop and selection handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Printing;
using Outlook = Microsoft.Office.Interop.Outlook;

using PdfSharp.Drawing;
using PdfSharp.Pdf;
using WebSupergoo.ABCpdf10;

using PDFApplication.Properties;

namespace PDFApplication
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Set while code changes selections in bulk, during a drop or a W/A/S/D move;
        /// listView_SelectedIndexChanged skips its counter refresh while it is true.
        /// </summary>
        private bool selectindexno = false;
        /// <summary>
        /// будем описовывать иконки листаемые из приватного списка
        /// </summary>
        private List<Image> imagelistoriginal = new List<Image>();
        /// <summary>
        /// True for the whole run of listView_DragDrop, including its await. A second drop arriving
        /// meanwhile is ignored, and the drag thread started in listView_MouseDown leaves the list
        /// Tag for the drop to clear.
        /// </summary>
        private bool dragdroplistviewnow = false;
        /// <summary>
        /// ImageKey of the item last pressed in a list, kept so a drop on pictureBox1 knows which
        /// page to show. An empty string means none; a click, a list drop or a preview drop resets
        /// it.
        /// </summary>
        private string imagekey_listview_mousedown_to_picturebox = "";
        /// <summary>
        /// Guard in listView_MouseClick; it is false only while a click is updating the preview.
        /// </summary>
        private bool mouseclick_picturebox = true;
        /// <summary>
        /// Temp file paths offered as FileDrop data when a drag starts from a list.
        /// MainWindow_DragLeave writes the selected originals to these paths, in the same order as
        /// SelectedItems.
        /// </summary>
        private string[] keys_dragdrop_listview;

        /// <summary>
        /// Flags that let only one call of each settings or help dialog run at a time; each handler
        /// sets its flag before the call and clears it when the call returns.
        /// </summary>
        bool showDPI_edit = false;
        /// <summary>
        /// Unlike the flags beside it, this starts true and means the about window may open.
        /// оПрограммеToolStripMenuItem_Click clears it, and trueAboutWin sets it again.
        /// </summary>
        bool aboutwin = true;
        bool helpwin = false;
        bool imagelist1SizeWin = false;

        public MainWindow()
        {
            // The saved thumbnail width is checked before InitializeComponent, which copies
            // ImageListSize into imageList1.ImageSize. A width of 0 or 300, for example, resets
            // the whole size to 128x128. The height is not checked here; updateImageList1Size
            // clamps both sides when it rebuilds.
            if (Properties.Settings.Default.ImageListSize.Width > 256 | Properties.Settings.Default.ImageListSize.Width < 1)
            { Properties.Settings.Default.ImageListSize = new Size(128, 128); }

            InitializeComponent();
            // PictureBox hides AllowDrop from the designer, so the preview takes drops from here.
            pictureBox1.AllowDrop = true;
        }

        #region Инициализация окна
        private void Form1_Load(object sender, EventArgs e)
        {
            // Startup pushes every setting into the menu captions and rebuilds the thumbnails,
            // using the same path that runs after a single setting changes.
            loadSettings(Settings_Names.All);
        }

        /// <summary>
        /// Refreshes the menu captions that show a setting's current value, and for the thumbnail
        /// size also rebuilds imageList1. The work runs on a background thread that posts each
        /// caption change to the UI thread with Invoke, so the caller returns at once and only
        /// chooses which setting changed.
        /// </summary>
        internal void loadSettings(Settings_Names setting)
        {
            Thread st = new Thread(new ThreadStart(() =>
            {
                switch (setting)
                {
                    case Settings_Names.All:
                        var propsall = Properties.Settings.Default;
                        this.Invoke(new MethodInvoker(() =>
                        {
                            пикселейНаДюймToolStripMenuItem.Text = String.Format("Пикселей на дюйм {0}", propsall.DPI_read_pdf);
                            размерПревьюToolStripMenuItem.Text = String.Format(
                                "Размер превью {0}x{1}", propsall.ImageListSize.Width, propsall.ImageListSize.Height);
                            закрытьОкноПечатиПослеПечатиToolStripMenuItem.Text = String.Format("{0} окно печати после операции печати", propsall.ClosePrintEndPage ? "Закрывать" : "Не закрывать");
                        }));
                        // updateImageList1Size checks InvokeRequired and re-enters itself on the
                        // UI thread, so calling it from this worker thread is allowed.
                        updateImageList1Size();
                        break;
                    case Settings_Names.DPI:
                        this.Invoke(new MethodInvoker(() =>
                        {
                            пикселейНаДюймToolStripMenuItem.Text = String.Format("Пикселей на дюйм {0}", Properties.Settings.Default.DPI_read_pdf);
                        }));
                        break;
                    case Settings_Names.ImageListSize:
                        this.Invoke(new MethodInvoker(() =>
                        {
                            размерПревьюToolStripMenuItem.Text = String.Format(
                                "Размер превью {0}x{1}", Properties.Settings.Default.ImageListSize.Width, Properties.Settings.Default.ImageListSize.Height);
                        }));
                        updateImageList1Size();
                        break;
                    case Settings_Names.ClosePrintEndPage:
                        this.Invoke(new MethodInvoker(() =>
                        {
                            закрытьОкноПечатиПослеПечатиToolStripMenuItem.Text = String.Format("{0} окно печати после операции печати", Properties.Settings.Default.ClosePrintEndPage ? "Закрывать" : "Не закрывать");
                        }));
                        break;
                }
            }));
            // The thread name only reflects the chosen setting for debugging; it does not change
            // what the thread runs.
            switch (setting)
            {
                case Settings_Names.All:
                    st.Name = "Загрузка всех настроек"; break;
                case Settings_Names.DPI:
                    st.Name = "Загрузка настроек DPI"; break;
                case Settings_Names.ImageListSize:
                    st.Name = "Загрузка настроек ImageListSize"; break;
                case Settings_Names.ClosePrintEndPage:
                    st.Name = "Загрузка настроек закрытия окна печати"; break;
            }
            // A background thread does not keep the process alive once the main window has closed.
            st.IsBackground = true;
            st.Start();
        }
        #endregion


        /// <summary>
        /// Выбор файлов для обработки
        /// </summary>
        private void открытьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The open dialog accepts several PDFs or JPEGs at once. Their full paths and bare
            // names go as parallel arrays to openFirstFileCommand, which replaces whatever is
            // loaded.
            OpenFileDialog win = new OpenFileDialog();

            #region Подготовка win для использования
            win.Filter = @"PDF файлы (*.pdf)|*.pdf|JPEG Файлы (*.jpg)|*.jpg|Все файлы (*.*)|*.*";
            win.Multiselect = true;

            if (win.ShowDialog() == DialogResult.OK)
            {
                openFirstFileCommand(win.FileNames, win.SafeFileNames);
            }
            #endregion

        }

        /// <summary>
        /// Основная функция. Получает данные об группе файлов указанных и запускает процесс.
        /// </summary>
        private async void openFirstFileCommand(string[] fullnames, string[] safefilenames)
        {

            // This is an async void method, so the caller returns at the first await. Only
            // exceptions thrown on this path reach the catch; the loader thread started below runs
            // outside it.
            try
            {
                #region получение картинок из PDF
                // Starts the loader thread and returns immediately. That thread clears both lists
                // and both image stores before it loads anything.
                getFirstFileElementPages(fullnames, safefilenames);

                bool enab = false;

                // Polls every 500 ms, 60 times, for about 30 seconds in all. It stops once at
                // least one original exists and the progress bar is hidden, which the loader does
                // only at its very end after a one-second pause. enab stays false if the load
                // takes longer or adds nothing.
                await Task.Run(() =>
                {
                    for (int i = 0, n = 6 * 10; i < n; i++)
                    {
                        if (imagelistoriginal.Count > 0 && !toolStripProgressBar1LoadFile.Visible)
                        {
                            enab = true;
                            return;
                        }
                        Thread.Sleep(500);
                    }
                });


                // The extra menu items are switched on only after the first successful load; once
                // добавитьКТекущемуToolStripMenuItem is enabled, this block is skipped. A load
                // slower than the poll leaves them disabled until a later open succeeds.
                if (!добавитьКТекущемуToolStripMenuItem.Enabled && enab)
                {
                    // Index 0 of файлToolStripMenuItem's drop-down is открытьToolStripMenuItem,
                    // which is already enabled, so x starts at 1 and covers the add, save and
                    // print items. The two entries under сохранитьToolStripMenuItem are enabled
                    // from index 0.
                    int i = файлToolStripMenuItem.DropDownItems.Count;
                    int j = сохранитьToolStripMenuItem.DropDownItems.Count;
                    this.Invoke(new MethodInvoker(() =>
               {
                   for (int x = 1; x < i; x++) { файлToolStripMenuItem.DropDownItems[x].Enabled = true; }
                   for (int w = 0; w < j; w++) { сохранитьToolStripMenuItem.DropDownItems[w].Enabled = true; }
                   toolStripStatusLabel1Выбор.Visible = true;
               }));

                }
                #endregion
            }
            catch (Exception er)
            {
                MessageBox.Show(er.ToString(), PDFApplication.Properties.Resources.MBox_Title_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                Console.WriteLine(er.ToString());
            }
        }

        /// <summary>
        /// Overload for dropped paths, where only full names are known; each bare name comes from
        /// Path.GetFileName. Each parallel iteration writes only its own array slot, so no locking
        /// is needed, and an empty drop returns before any loading starts.
        /// </summary>
        private void openFirstFileCommand(string[] fullnames)
        {
            string[] safefilenames = new string[fullnames.Length];
            Parallel.For(0, fullnames.Length, i =>
            {
                safefilenames[i] = Path.GetFileName(fullnames[i]);
            });
            if (safefilenames.Length == 0) { return; }
            openFirstFileCommand(fullnames, safefilenames);
        }

        /// <summary>
        /// Loads a fresh set of files on a background thread, one after another in the given order:
        /// PDFs page by page, other files as one image each. It clears everything first, so this is
        /// the replace path; openSecondPlusFileCommand is the append path.
        /// </summary>
        private void getFirstFileElementPages(string[] fullnames, string[] safefilenames)
        {
            Thread th = new Thread(new ThreadStart(() =>
            {
                #region Анализ и разработка PDF файла
                // With null names nothing is loaded, but the progress bar is still hidden at the
                // end.
                if (fullnames != null)
                {
                    //начало.
                    this.Invoke(new MethodInvoker(() =>
                    {

                        toolStripProgressBar1LoadFile.Visible = true;
                        toolStripProgressBar1LoadFile.Value = 1;
                        // All four stores are cleared in one UI call, so the index pairing between
                        // imagelistoriginal and imageList1 restarts from zero for both at once.
                        imagelistoriginal.Clear();
                        listView1.Items.Clear();
                        listView2.Items.Clear();
                        imageList1.Images.Clear();
                    }));

                    //первоочередной файл
                    ToolStripStatusLabel label = new ToolStripStatusLabel(fullnames.Length == 1 ? "Загрузка файла - " : "Загрузка 1 из " + fullnames.Length + " файлов - ");
                    label.TextAlign = ContentAlignment.MiddleCenter;
                    label.TextImageRelation = TextImageRelation.ImageBeforeText;
                    this.Invoke(new MethodInvoker(() =>
                      {
                          statusStrip1.Items.Insert(0, label);
                          // The status label shows the icon associated with the file. If the icon
                          // cannot be read, the failure is only logged and loading goes on.
                          try { label.Image = (Image)(Icon.ExtractAssociatedIcon(fullnames[0]).ToBitmap().Clone()); }
                          catch (Exception e) { Console.WriteLine("Не удалось загрузить иконку файла. " + e.ToString()); }
                      }));
                    // Only a name ending in ".pdf", in any case, goes to the PDF reader. Everything
                    // else goes through Image.FromFile.
                    if (fullnames[0].EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)) { getImageFromPdf_File(fullnames[0], safefilenames[0]); }
                    else { getImageFromImageFile(fullnames[0], safefilenames[0]); }

                    //остальные
                    for (int i = 1; i < fullnames.Length; i++)
                    {
                        // Invoke blocks until the UI call has finished, so the captured loop
                        // variable i still holds this iteration's value when the label text is
                        // built; for i = 1 of 3 files it shows file 2 of 3.
                        this.Invoke(new MethodInvoker(() =>
                        {
                            try
                            {
                                label.Text = "Загрузка " + (i + 1) + " из " + fullnames.Length + " файлов -";
                                label.Image = (Image)(Icon.ExtractAssociatedIcon(fullnames[i]).ToBitmap().Clone());
                            }
                            catch (Exception e) { Console.WriteLine("Не удалось загрузить иконку файла. " + e.ToString()); }
                        }));
                        if (fullnames[i].EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)) { getImageFromPdf_File(fullnames[i], safefilenames[i]); }
                        else { getImageFromImageFile(fullnames[i], safefilenames[i]); }
                    }
                    // The bar is set to 100 and the label removed before the pause, so the full
                    // bar stays visible for a second before it is hidden. The poll in
                    // openFirstFileCommand waits for that hiding.
                    this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Value = 100; statusStrip1.Items.Remove(label); label.Dispose(); }));
                    Thread.Sleep(1000);
                    //конец.
                }

                this.Invoke(new MethodInvoker(() =>
                    {
                        toolStripProgressBar1LoadFile.Visible = false;
                    }));
                #endregion
            }));

            th.IsBackground = true;
            th.Name = "Загрузка нового файла";
            th.Start();

        }

        /// <summary>
        /// Получает картинки из графического файла. По результату работы - добавляет полученные картинки/картинку в массив и в listview
        /// </summary>
        private void getImageFromImageFile(string filename, string name)
        {
            // The extension is cut off the bare name before the key is formed, so photo.jpg
            // becomes photo.
            name = delРасширение(name);

            try
            {
                // An unreadable file makes Image.FromFile throw before anything is added, so both
                // stores stay aligned and the catch only reports the failure.
                Image image = Image.FromFile(filename);
                // The original is appended before its key is resolved. provNameСовпадение returns
                // a name unchanged only when imagelistoriginal is empty, so from this point it
                // always checks the lists.
                imagelistoriginal.Add(image);
                name = provNameСовпадение(name);
                int i = 1;
                // A colliding name comes back with a trailing underscore, and the loop then tries
                // name1, name2 and so on until one comes back without a trailing underscore.
                // Example: with an existing key photo, a second photo.jpg becomes photo_ and then
                // photo_1. A name that already ends in an underscore also enters this loop and
                // gets a number.
                while (name.EndsWith("_"))
                {
                    string str = name + i.ToString();
                    i++;
                    str = provNameСовпадение(str);
                    if (!str.EndsWith("_"))
                    {
                        name = str;
                    }
                }

                // The thumbnail and the list item are added in one UI call right after the
                // original, so the thumbnail lands at the original's index. The bar moves to 80
                // and then 100 within that single call.
                this.Invoke(new MethodInvoker(() =>
                    {
                        toolStripProgressBar1LoadFile.Value = 80;
                        imageList1.Images.Add(name, image);
                        listView1.Items.Add(name, name);
                        toolStripProgressBar1LoadFile.Value = 100;
                        pravkaLabelStatus(listView1);
                    }));
            }
            catch (Exception e)
            {
                // The failure is logged and shown in a message box from the loader thread; the
                // remaining files of the batch still load.
                Console.WriteLine(e.ToString());
                System.Windows.Forms.MessageBox.Show("Возникла ошибка при попытке чтения изображения. Файл открыть нельзя.", PDFApplication.Properties.Resources.MBox_Title_Предупреждение,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        #region Апочатие печати
        /// <summary>
        /// Writes the pages in listView1's current order to a PDF, one image per page, on a
        /// background thread. Items parked in listView2 are not written.
        /// </summary>
        private void pDFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog winsave = new SaveFileDialog();
            winsave.Filter = @"PDF файлы (*.pdf)|*.pdf|Все файлы (*.*)|*.*";
            winsave.DefaultExt = ".pdf";

            if (winsave.ShowDialog() != DialogResult.OK) { return; }

            // The items are copied on the UI thread before the thread starts, which fixes the page
            // order at the moment of saving.
            ListViewItem[] items = listView1.Items.Cast<ListViewItem>().ToArray();

            Thread th = new Thread(new ThreadStart(() =>
            {
                int n = listView1.Items.Count;
                this.Invoke(new MethodInvoker(() =>
                {
                    toolStripProgressBar1LoadFile.Visible = true;
                    toolStripProgressBar1LoadFile.Value = 0;
                }));

                ToolStripLabel label = new ToolStripLabel("Сохранение документа - ");
                label.TextImageRelation = TextImageRelation.ImageBeforeText;
                label.TextAlign = ContentAlignment.MiddleCenter;
                string filename = winsave.FileName;
                FileStream wr = null;
                try
                {
                    // FileMode.Create overwrites an existing file. The icon is read from the file
                    // just created, so the label shows its type.
                    wr = new FileStream(filename, FileMode.Create);
                    label.Image = (Image)(Icon.ExtractAssociatedIcon(filename).ToBitmap().Clone());
                    statusStrip1.Invoke(new MethodInvoker(() => { statusStrip1.Items.Insert(0, label); }));

                    PdfDocument document = new PdfDocument();
                    for (int i = 0; i < n; i++)
                    {
                        // Each image gets its own page of the document's default size and is
                        // stretched edge to edge from (0,0). The drawn aspect ratio therefore
                        // follows the page, not the image.
                        PdfPage page = document.AddPage();
                        XGraphics gfx = XGraphics.FromPdfPage(page);
                        MemoryStream png = new MemoryStream();
                        // The full-size original is found through its thumbnail's index and
                        // re-encoded as PNG in memory for PdfSharp to read.
                        imagelistoriginal[imageList1.Images.IndexOfKey(items[i].ImageKey)].Save(png, ImageFormat.Png);
                        XImage ximage = XImage.FromStream(png);
                        gfx.DrawImage(ximage, 0d, 0d, page.Width.Point, page.Height.Point);
                        // Integer percentage: with 4 pages the bar shows 25, 50, 75 and 100.
                        int val = (i + 1) * 100 / n;
                        this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Value = val; }));
                    }
                    // The document is written to the stream only after every page has been drawn.
                    // The 2.5-second pause keeps the finished bar and label on screen.
                    document.Save(wr);
                    wr.Close();

                    Thread.Sleep(2500);
                    this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Visible = false; }));
                    statusStrip1.Items.Remove(label);
                    label.Dispose();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), PDFApplication.Properties.Resources.MBox_Title_Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    // On any failure the stream is closed and the partly written file is deleted.
                    if (wr != null) { wr.Close(); }
                    File.Delete(filename);
                }
            }))
            { IsBackground = true, Name = "Сохранение документа" };
            th.Start();
        }

        /// <summary>
        /// Saves every page of listView1 as a separate image file, named after the chosen path plus
        /// a running number. The image format comes from the chosen filter.
        /// </summary>
        private async void jPGToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog winsave = new SaveFileDialog();
            //фильтры сохранения
            winsave.AddExtension = false;
            List<string> filt_list = new List<string>();
            // The filter string and the matching extension list are built from ImageFormat's
            // properties on a pool thread. After the await, the handler continues on the UI thread
            // and only then shows the dialog.
            await Task.Run(() =>
            {
                Object[] obj = (Object[])getImageFormats(true);
                winsave.Filter = (string)obj[0];
                filt_list = (List<string>)obj[1];
            });

            // FileOk runs while the dialog is still open, so the save thread is started from here.
            // FilterIndex is 1-based, hence the -1 into filt_list, whose entries line up with the
            // filter entries.
            winsave.FileOk += (object sender1, CancelEventArgs args) =>
            {
                // в фильтрах есть расширения? В ответ и сохранение.
                string extension = filt_list[((SaveFileDialog)sender1).FilterIndex - 1];

                toolStripProgressBar1LoadFile.Visible = true;
                toolStripProgressBar1LoadFile.Value = 0;


                Thread th = new Thread(new ThreadStart(() =>
                    {


                        // The chosen path loses its extension and serves as a mask: with
                        // C:\out\scan and the PNG filter, the files are C:\out\scan (1).png,
                        // C:\out\scan (2).png and so on.
                        string newmaskname = delРасширение(((SaveFileDialog)sender1).FileName);
                        List<Image> saveimages = new List<Image>();
                        int n = listView1.Items.Count;

                        // Images are collected through Invoke because listView1 and imageList1
                        // belong to the UI thread. This pass fills the first half of the bar.
                        for (int i = 0; i < n; i++)
                        {
                            this.Invoke(new MethodInvoker(() =>
                            {
                                saveimages.Add(imagelistoriginal[imageList1.Images.IndexOfKey(listView1.Items[i].ImageKey)]);
                            }));
                            // With n = 4 this pass shows 12, 25, 37 and 50; the writing pass adds
                            // 50 to the same steps and ends at 100.
                            int val = (i + 1) * 100 / n / 2;
                            this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Value = val; }));
                        }
                        int newn = saveimages.Count;
                        // The content follows the extension: ".png" is written as PNG. The "all
                        // files" entry's ".jpg" is no ImageFormat name, and stays JPEG.
                        PropertyInfo formatname = typeof(ImageFormat).GetProperty(extension.Substring(1), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                        ImageFormat format = formatname == null ? ImageFormat.Jpeg : (ImageFormat)formatname.GetValue(null);
                        // One try covers the whole loop, so the first file that fails stops the
                        // remaining ones, and the message shows that exception.
                        try
                        {
                            for (int i = 0; i < newn; i++)
                            {
                                // FileMode.Create overwrites files of the same name, and the
                                // finally closes each stream even when encoding fails.
                                FileStream wr = new FileStream(String.Format(@"{0} ({1}){2}", newmaskname, (i + 1), extension), FileMode.Create);
                                try { saveimages[i].Save(wr, format); }
                                finally { wr.Close(); }
                                int val = (i + 1) * 100 / newn / 2 + 50;
                                this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Value = val; }));
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.ToString(), PDFApplication.Properties.Resources.MBox_Title_Error,
                                MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        }
                        this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Value = 100; }));

                        // The bar is held at 100 for 1.5 seconds; hideProgressBar then hides it
                        // and resets its value to 0.
                        Thread.Sleep(1500);

                        this.Invoke(new MethodInvoker(hideProgressBar));

                    }));
                th.IsBackground = true;
                th.Name = "Сохраненеи массива картинок";
                th.Start();


            };
            winsave.ShowDialog();
        }
        #endregion

        #region Получение изображения из файлов
        /// <summary>
        /// With filter true it returns an object[] of two parts: the dialog filter string and a
        /// List&lt;string&gt; of extensions, entry for entry. The first entry is the all-files
        /// filter paired with .jpg. Each further entry comes from a public property of ImageFormat
        /// other than Guid and MemoryBmp.
        /// </summary>
        private object getImageFormats(bool filter)
        {
            #region Фильтр формата

            System.Reflection.PropertyInfo[] p = typeof(System.Drawing.Imaging.ImageFormat).GetProperties();

            // Names are compared case-insensitively, so guid matches the Guid property.
            string[] ignor_names = new string[] { "guid", "MemoryBmp" };
            if (filter)
            {
                List<string> res1 = new List<string>();
                List<string> res2 = new List<string>();
                res1.Add(@"Все файлы (*.*)|*.*");
                res2.Add(@".jpg");

                p.Where(x => ignor_names.All(ig => !string.Equals(ig, x.Name, StringComparison.OrdinalIgnoreCase)))
                    .ToList().ForEach(x =>
                {
                    string name = x.Name.ToLower();
                    // For the Png property this adds the filter entry with pattern *.png and the
                    // extension .png, which keeps both lists index-aligned.
                    res1.Add(String.Format("{0} файлы(*.{1})|*.{1}", x.Name.ToUpper(), name));
                    res2.Add(String.Format(".{0}", name));
                });
                // Each filter entry already holds its description|pattern pair, so joining the
                // entries with | gives a valid Filter string.
                string result = String.Join("|", res1.ToArray());
                return new object[] { result, res2 };
            }

            // Without the filter flag, only the property names are returned.
            List<string> res = new List<string>();
            p.AsParallel().AsOrdered().Where(x => ignor_names.All(ig => !string.Equals(ig, x.Name, StringComparison.OrdinalIgnoreCase))).ForAll(
                 x => { res.Add(x.Name); });
            return res;
            #endregion
        }



        /// <summary>
        /// Получает картинки из pdf-файла. По результату работы - добавляет полученные картинки в массив и в listview
        /// </summary>
        private void getImageFromPdf_File(string filepath, string filename)
        {
            // The bare name is stripped and de-duplicated once for the whole file; each page then
            // gets the key name_page, for example report_1 and report_2 for a two-page report.pdf.
            filename = delРасширение(filename);
            filename = provNameСовпадение(filename);
            // Only ABCpdf's PDFException is caught here. It is reported and the file is skipped
            // without adding anything.
            Doc theDoc = new Doc();
            try { theDoc.Read(filepath); }
            catch (WebSupergoo.ABCpdf10.Internal.PDFException e)
            {
                Console.WriteLine(e.ToString());
                System.Windows.Forms.MessageBox.Show("Возникла ошибка при попытке чтения документа. Документ открыть нельзя.", PDFApplication.Properties.Resources.MBox_Title_Предупреждение,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                return;
            }

            // Pages are rasterized at the DPI from the settings, with annotations drawn and images
            // anti-aliased.
            theDoc.Rendering.DotsPerInch = Properties.Settings.Default.DPI_read_pdf;
            theDoc.Rendering.DrawAnnotations = true;
            theDoc.Rendering.AntiAliasImages = true;

            // Setting the drawing rectangle to the crop box makes each bitmap cover the page's
            // visible area.
            theDoc.Rect.String = theDoc.CropBox.String;

            // ABCpdf page numbers are 1-based, so i runs from 1 to PageCount.
            for (int i = 1, n = theDoc.PageCount; i <= n; i++)
            {
                theDoc.PageNumber = i;
                Image image = theDoc.Rendering.GetBitmap();
                imagelistoriginal.Add(image);
                string key = filename + "_" + i.ToString();
                // Progress is per file: page 3 of 4 gives 75, and in a batch each PDF starts the
                // bar again from a low value.
                int val = (i * 100 / n);
                // The thumbnail is added before the next page is rendered, so imageList1 keeps the
                // order of imagelistoriginal.
                this.Invoke(new MethodInvoker(() =>
                {
                      imageList1.Images.Add(key, image);
                      listView1.Items.Add(key, key);

                      toolStripProgressBar1LoadFile.Value = val;
                      pravkaLabelStatus(listView1);
                }));
            }
            // The bar ends at 100 even for a document with no pages, where the loop never runs.
            this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Value = 100; }));
        }
        #endregion

        #region Вспомогательные функции
        /// <summary>
        /// Является результатом изменения размера превью
        /// </summary>
        public Size ImageList1Size { get { return imageList1.ImageSize; } }

        /// <summary>
        /// Функция пересоздает ImageList1 из оригинальных данных. Содержимое ImageList1 должно быть одинаковым и по порядку.
        /// </summary>
        public void updateImageList1Size()
        {
            // May be called from the settings thread. The rebuild runs on the thread that owns
            // imageList1 and the lists.
            if (InvokeRequired)
            {
                this.Invoke(new MethodInvoker(updateImageList1Size));
                return;
            }

            // Before any file is loaded, there is nothing to rebuild.
            int n = imageList1.Images.Count;
            if (n == 0) { return; }
            // keys[k] receives the key stored at index k, so the array keeps imageList1's order,
            // which is also imagelistoriginal's order.
            string[] keys = new string[n];
            for (int i = 0; i < n; i++)
            { keys[imageList1.Images.IndexOfKey(imageList1.Images.Keys[i])] = imageList1.Images.Keys[i]; }
            // ImageList takes 1 to 256, so a size confirmed outside that range is brought to the
            // nearest end. The setting keeps the value as entered.
            Size size = Properties.Settings.Default.ImageListSize;
            size = new Size(Math.Min(Math.Max(size.Width, 1), 256), Math.Min(Math.Max(size.Height, 1), 256));

            // The list is emptied before the size changes, and the originals are re-added at the
            // new size in index order, so thumbnail k again pairs with imagelistoriginal[k]. A
            // saved size of 300x40 reaches this point as 256x40.
            imageList1.Images.Clear();
            imageList1.ImageSize = size;
            for (int i = 0; i < n; i++)
            { imageList1.Images.Add(keys[i], imagelistoriginal[i]); }
            // Setting it again lays the lists out at the new size, because Mono's
            // ListView does not follow a change inside its ImageList.
            listView1.LargeImageList = listView2.LargeImageList = imageList1;
        }

        /// <summary>
        /// Parameterless form for callers that only need listView1's counter refreshed.
        /// </summary>
        public void pravkaLabelStatus()
        {
            pravkaLabelStatus(listView1);
        }

        /// <summary>
        /// Обновляет счетчик выбранных элементов в строке состояния
        /// </summary>
        internal void pravkaLabelStatus(ListView list)
        {
            // Only listView1 drives the counter; a selection change in listView2 leaves it
            // unchanged.
            if (Equals(list, listView1))
            {
                // Loader threads call this as well, so a caller off the UI thread is marshalled
                // through Invoke and the text is built on the UI thread.
                if (InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        toolStripStatusLabel1Выбор.Text = String.Format("Выбрано {0} из {1}. ", list.SelectedItems.Count, list.Items.Count);
                    }));
                    return;
                }
                toolStripStatusLabel1Выбор.Text = String.Format("Выбрано {0} из {1}. ", list.SelectedItems.Count, list.Items.Count);
            }
        }

        #endregion
        #region Mетоды обращения
        /// <summary>
        /// Корректирует название
        /// </summary>
        private string provNameСовпадение(string name)
        {

            // With no originals loaded there is nothing to collide with, so the name comes back as
            // given.
            if (imagelistoriginal.Count == 0) { return name; }
            List<ListViewItem> nowimagelist1 = new List<ListViewItem>();
            // Items of both lists are read on the UI thread into one list, so keys parked in
            // listView2 count as taken too.
            this.Invoke(new MethodInvoker(() =>
            {
                nowimagelist1.AddRange(listView1.Items.Cast<ListViewItem>());
                nowimagelist1.AddRange(listView2.Items.Cast<ListViewItem>());
            }));

            // A prefix test: while any key starts with the name, an underscore is appended. With
            // keys report_1 and report_2, report becomes report_ and then report__, which no key
            // starts with.
            while (!nowimagelist1.AsParallel().All(x => !x.ImageKey.StartsWith(name))) { name = name + "_"; }

            return name;
        }

        /// <summary>
        /// Убирает расширение
        /// </summary>
        private string delРасширение(string filename)
        {
            // Scans back from the last character to the last dot, and index 0 is never tested. A
            // name with no dot, or whose only dot is the first character such as .pdf, therefore
            // comes back whole, while scan.v2.pdf gives scan.v2.
            int n = filename.Length - 1;
            for (; n > 0; n--)
            {
                if (filename[n] == '.')
                {
                    break;
                }
            }
            string ret = filename.Remove(n);
            if (ret.Length == 0) { return filename; }
            return ret;
        }
        #region PicturesListViewCommands(.pdf?)
        //version 2.0 - 2016.07.18

        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView list = (ListView)sender;
            // Skipped while a drop or a W/A/S/D move has set selectindexno; listView_DragDrop
            // refreshes the counter itself at the end.
            if (!selectindexno)
            {
                selectindexno = true;
                //status label update
                pravkaLabelStatus(list);
                selectindexno = false;
            }
        }
        private void listView_DragEnter(object sender, DragEventArgs e)
        {
            // pictureBox1 shares this handler and accepts any effect; its own drop handler decides
            // what to show.
            if (Equals(sender, pictureBox1))
            {
                //만약 pictureBox1에 반출될 경우.
                e.Effect = DragDropEffects.All;
                return;
            }
            // A Tag on either list means a drag started inside the window, because
            // listView_MouseDown marks the source with Perenos, so the drop shows as a move.
            // Anything else, such as files from outside, shows as a copy.
            if ((listView1.Tag != null || listView2.Tag != null))
            {
                e.Effect = DragDropEffects.Move;
                return;
            }
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Эвристика: EventArgs не показываают какой SourceListView запускал. Надо анализировать
        /// </summary>
        private ListView getListViewNotKnow(ListView list1, DragEventArgs e)
        {

            // An internal drag is recognised by the source list's Perenos mark; the drop handler
            // clears the mark only after this method has returned.
            if (listView1.Tag != null && listView1.Tag.ToString() == "Perenos") { return listView1; }
            if (listView2.Tag != null && listView2.Tag.ToString() == "Perenos") { return listView2; }

            ListView list2 = null;

            string mylistview = typeof(ListView).FullName;
            string[] datastream = e.Data.GetFormats();
            for (int i = 0, n = datastream.Length; i < n; i++)
            {
                // Data carrying a ListView under its type name gives the source list directly.
                if (datastream[i] == mylistview)
                {
                    list2 = (ListView)e.Data.GetData(typeof(ListView));
                    break;
                }

                if (datastream[i] == DataFormats.FileDrop)
                {
                    //Предполагается, что внешний способ - FileDrop
                    try
                    {
                        //копируемые файлы
                        datastream = (string[])e.Data.GetData(DataFormats.FileDrop);

                        //индекс последнего элемента list1.1
                        int stopIndex = (list1 == listView2) ? listView1.Items.Count : -1;

                        //считаем список файлов.
                        if (datastream.Any())
                        {
                            // With no originals loaded, the dropped files go through the replace
                            // path; otherwise they are appended to the current set.
                            if (!imagelistoriginal.Any()) //нет полученных изображений(но могут быть графы)
                            { openFirstFileCommand(datastream); }
                            else //уже есть картинки
                            { openSecondPlusFileCommand(datastream); }
                        }

                        //финалочка-самурай.
                        if (stopIndex != -1) //нужно - listView2 -> listView1
                        {
                            // Blocks this pool thread until the loader adds the first new item,
                            // for about 30 s at most, as openFirstFileCommand waits. Files that add
                            // no item end the drop there. Only items present when j is read get
                            // selected.
                            for (int t = 0; t < 30 && listView1.Items.Count == stopIndex; t++) { Thread.Sleep(1000); }
                            if (listView1.Items.Count == stopIndex) { return null; }
                            // Selecting the new items in listView1 and returning that list as the
                            // source makes the caller move them into listView2. Example: listView1
                            // holds 5 items and a two-page PDF is dropped on listView2; stopIndex
                            // is 5, and the items from index 5 that exist when j is read are
                            // selected and moved.
                            this.Invoke(new MethodInvoker(() => { listView1.SelectedItems.Clear(); }));
                            int j = listView1.Items.Count;
                            for (int k = stopIndex; k < j; k++)
                            {
                                this.Invoke(new MethodInvoker(() => { listView1.Items[k].Selected = true; }));
                            }
                            list2 = listView1;
                        }
                    }
                    catch (Exception exe) { Console.WriteLine(exe.ToString()); return null; }
                    break;
                }

            }
            // Null when the drop names no source: a FileDrop onto listView1, an unknown format, or
            // a failure while loading.
            return list2;
        }

        /// <summary>
        /// Функция нуждается на первичной подготовки листа.
        /// </summary>
        private async void listView_DragDrop(object sender, DragEventArgs e)
        {
            // Drop coordinates are taken before the await, because the event args are read after
            // control returns. They come in screen coordinates and are turned into the list's own.
            Point mouse = ((Control)sender).PointToClient(new Point(e.X, e.Y));
            int mouse_x = mouse.X, mouse_y = mouse.Y;
            // The check comes after the coordinates are read but before any state changes, so a
            // drop that arrives while another is still awaiting its source does nothing.
            if (dragdroplistviewnow) { return; }
            dragdroplistviewnow = true;
            // Suppresses per-item counter refreshes while items are removed, re-added and
            // reselected below.
            selectindexno = true;

            // A drop onto a list ends any pending preview drag and discards the prepared temp
            // paths, so a later DragLeave writes no files.
            imagekey_listview_mousedown_to_picturebox = "";
            keys_dragdrop_listview = null;

            ListView list1 = (ListView)sender;
            // The lookup may sleep for up to 30 seconds while a file loads, so it runs on a pool
            // thread; the handler then resumes on the UI thread.
            ListView list2 = await Task.Run(() => { return getListViewNotKnow(list1, e); });

            // The Perenos marks are cleared only now, after the lookup has read them.
            listView1.Tag = listView2.Tag = null;

            //Есть ли чего такого - что можно типо дропнуть? Иначе пошел вон.
            if (list2 == null || list2.SelectedItems.Count == 0) { selectindexno = false; dragdroplistviewnow = false; return; }

            //Подготовка посохранию элеметнов
            int sc = list2.SelectedItems.Count;
            // The selection is copied first, because removing or clearing items changes
            // SelectedItems.
            ListViewItem[] tmp = new ListViewItem[sc];
            for (int i = 0; i < sc; i++) { tmp[i] = list2.SelectedItems[i]; }

            //КУДА ПРОИСХОДИТ ДРОП?

            if (list1.Items.Count == 0)  //Ты чего, пустой чтоли? Иди ко мнечо покажу. (Случай из pdf)
            {
                //Логика: сортировка list2
                for (int i = 0; i < sc; i++) { list2.Items.Remove(tmp[i]); }
                //заливка list2 в list1.
                list1.Items.AddRange(tmp);
            }
            else //В нет в какой-то записи(мнечо имя вроде) надо бы вставить после неё.
            {
                //Коммандочки смотрим куда дропнули.
                ListViewItem item_tmp = list1.GetItemAt(mouse_x, mouse_y);

                // Dropping onto an item places the moved items beside that item.
                if (item_tmp != null)
                {
                    DragDropMoveListView(list1, list2, item_tmp, tmp);
                }
                else //Позиция соответствует пустому пространству
                {
                    int c = list1.Items.Count; //элементов

                    //цыферки-схватыватели
                    int deltaX = list1.Location.X - mouse_x;
                    // With no item under the cursor, the nearest item is searched. The lists sit
                    // at (0,0) in their panels, so Position plus delta is the offset from the drop
                    // point, and a candidate replaces the best so far only when it is closer on
                    // both axes. Example: a drop at (300,50) with item 0 at (10,10) gives 290 and
                    // 40; an item at (250,10) gives 50 and 40 and does not win, because its Y
                    // offset is not smaller.
                    int deltaY = list1.Location.Y - mouse_y;
                    int item1_index = 0;
                    int dx_item1 = Math.Abs(list1.Items[item1_index].Position.X + deltaX), dy_item1 = Math.Abs(list1.Items[item1_index].Position.Y + deltaY);
                    //считай все
                    for (int i = 1; i < c; i++)
                    {
                        int dx_itemi = Math.Abs(list1.Items[i].Position.X + deltaX), dy_itemi = Math.Abs(list1.Items[i].Position.Y + deltaY);
                        if (dx_itemi < dx_item1 && dy_itemi < dy_item1)
                        { dx_item1 = dx_itemi; dy_item1 = dy_itemi; item1_index = i; }
                    }

                    //после подсчетов - удаления и добавления
                    DragDropMoveListView(list1, list2, list1.Items[item1_index], tmp);
                }
            }

            //восстанавливаем выделение элементов
            for (int i = 0; i < sc; i++) { tmp[i].Selected = true; }

            // The flags are lowered only after every item is back in place and reselected, and the
            // counter is then refreshed once.
            selectindexno = false;
            pravkaLabelStatus();
            dragdroplistviewnow = false;
        }

        /// <summary>
        /// special for listView_DragDrop
        /// </summary>
        private void DragDropMoveListView(ListView list1, ListView list2, ListViewItem item_tmp, ListViewItem[] tmp)
        {
            // Items are removed and the whole list is rebuilt with one AddRange, because a
            // ListViewItem can belong to only one ListView at a time.
            int item_index = item_tmp.Index;

            int c1 = list1.Items.Count; //1 элементов

            if (list1 == list2)
            {
                // Dropping a selection onto one of its own items changes nothing.
                if (tmp.All(x => x.Index != item_index))
                {
                    bool addBottom = false;
                    // When every moved item lies at or before the target, the items go after it:
                    // in A B C D E, A dropped on C gives B C A D E. Otherwise they go before it: D
                    // dropped on B gives A D B C E.
                    if (tmp.All(x => x.Index <= item_index)) //меньше или равны индексу
                    {
                        //Удаляем мы их в предчувствии перемещения в зад
                        for (int i = 0; i < tmp.Length; i++) { list1.Items.Remove(tmp[i]); }
                        //по-другому добавление не реализуется, так что обозначаемся.
                        item_index = list1.Items.IndexOf(item_tmp);
                        if (item_index < c1 - 1) { item_index++; } else { addBottom = true; }
                    }
                    else //хотя бы ОДИН мимо. Ну значит хоть один меньше.
                    {
                        //Удаляем все равно.
                        for (int i = 0; i < tmp.Length; i++) { list1.Items.Remove(tmp[i]); }
                        //обозначение item_index
                        item_index = list1.Items.IndexOf(item_tmp);
                    }


                    // vp is sized to the original count, which equals the remaining items plus the
                    // moved ones.
                    ListViewItem[] vp = new ListViewItem[c1];
                    int j = item_index;

                    c1 = list1.Items.Count;

                    //заливка
                    for (int i = 0; i < item_index; i++) { vp[i] = list1.Items[i]; }


                    for (int i = 0; i < tmp.Length; i++, j++) { vp[j] = tmp[i]; }

                    for (int i = item_index; i < c1; i++, j++) { vp[j] = list1.Items[i]; }

                    // The list is emptied before AddRange, so each item in vp is free to be added
                    // exactly once.
                    list1.Items.Clear();
                    //перестановка элементов
                    if (addBottom)
                    {
                        c1 = vp.Length;
                        for (int i = 0; i < c1; i++)
                        {
                            if (vp[i] == item_tmp)
                            {
                                j = 0;
                                for (; j < c1; j++)
                                {
                                    if (vp[j] == tmp[0])
                                    {
                                        //Отработка замены StupidSort
                                        ListViewItem part = cloneItem(vp[j]);

                                        vp[j] = cloneItem(vp[i]);
                                        vp[i] = part;
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    list1.Items.AddRange(vp);
                    return;
                }
            }
            else  //разные листы
            {
                // Between lists the moved items go before the target: a target list X Y Z with P
                // dropped on Y becomes X P Y Z.
                ListViewItem[] vp = new ListViewItem[c1 + tmp.Length];

                int h = 0;

                //фундамент   
                for (int i = 0; i < item_index; i++, h++) { vp[h] = list1.Items[i]; }
                //добавлка из list2
                for (int i = 0; i < tmp.Length; i++, h++) { vp[h] = tmp[i]; }
                //не та часть, что над list2. Под list2
                for (int i = item_index; i < c1; i++, h++) { vp[h] = list1.Items[i]; }

                // Both removals come before AddRange. list1's own items and the items still owned
                // by list2 must be detached first, because WinForms throws when an item that
                // already belongs to a list is added again.
                list1.Items.Clear();
                for (int i = 0; i < tmp.Length; i++) { list2.Items.Remove(tmp[i]); } //тяп-ляп. Вставили, что мешалось.

                list1.Items.AddRange(vp);
            }
        }



        /// <summary>
        /// Эвристика только-допускающая перемещение и копирование
        /// </summary>
        private void listView_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a plain left press starts the drag check and the preview bookkeeping.
            if (e.Button == MouseButtons.Left && (Control.ModifierKeys == Keys.None))
            {
                ListViewItem curItem;
                ListView list = (ListView)sender;
                curItem = list.GetItemAt(e.X, e.Y);
                // A press on empty space clears the preview, its status text and the prepared drag
                // paths. The Tag becomes an empty string, so the next click on any item counts as
                // a change.
                if (curItem == null)
                {
                    imagekey_listview_mousedown_to_picturebox = "";
                    //для украшения
                    keys_dragdrop_listview = null;
                    pictureBox1.Image = null;
                    pictureBox1.Tag = ""; toolStripStatusLabel2Отображен.Visible = false;
                    return;
                }

                (new Thread(new ThreadStart(() =>
                {
                    // After 100 ms on a separate thread the press is checked again: a drag starts
                    // only if the left button is still down and the cursor position differs from
                    // the press point on both coordinates.
                    Thread.Sleep(100);

                    if (Control.MouseButtons == MouseButtons.Left)
                    {
                        if (Cursor.Position.X != e.X)
                        {
                            if (Cursor.Position.Y != e.Y)
                            {
                                // The drag itself starts on the UI thread through Invoke.
                                this.Invoke(new MethodInvoker(() =>
                                {
                                    //считаем что ключи одинаковы везде. иначе проблема. может быть реализована и проверка на ключи - но берегите нервы. сойдет и так.
                                    int n = list.SelectedItems.Count;
                                    // There is one temp path per selected item, built from the
                                    // temp folder, the item text and the FormatSaveDragDrop
                                    // setting. The files are written only when the drag leaves the
                                    // window.
                                    keys_dragdrop_listview = new string[n];
                                    for (int i = 0; i < n; i++)
                                    { keys_dragdrop_listview[i] = Path.GetTempPath() + list.SelectedItems[i].Text + Properties.Settings.Default.FormatSaveDragDrop; }

                                    // Marks this list as the drag source for DragEnter,
                                    // getListViewNotKnow and DragLeave while the drag lasts.
                                    list.Tag = "Perenos";
                                    // DoDragDrop blocks this UI call until the drag ends by drop
                                    // or cancel.
                                    list.DoDragDrop(new DataObject(DataFormats.FileDrop, keys_dragdrop_listview), DragDropEffects.Move | DragDropEffects.Copy);
                                    // A drop on a list clears the mark after its lookup has read
                                    // it. A drag that ends anywhere else clears it here.
                                    if (!dragdroplistviewnow) { list.Tag = null; }
                                }));
                            }
                        }
                    }
                }))
                { Name = "Проверка на переносимость", IsBackground = true }).Start();
                // Runs right after the thread starts, well before its 100 ms wait ends, so a drop
                // on pictureBox1 already knows the pressed key.
                imagekey_listview_mousedown_to_picturebox = curItem.ImageKey;
            }
        }

        /// <summary>
        /// поиск предка (очень печально - иначе бага) и валюем в комментарий
        /// </summary>
        private void listView_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // A left click with no modifier, with Ctrl or with Shift shows the clicked page in
                // the preview. Only listView1 subscribes to MouseClick, so clicks in listView2
                // leave the preview as it is.
                if ((Control.ModifierKeys == Keys.None || Control.ModifierKeys == Keys.Control || Control.ModifierKeys == Keys.Shift))
                {
                    ListView list = (ListView)sender;
                    ListViewItem listviewitem = list.GetItemAt(e.X, e.Y);
                    // Mono also raises MouseClick when a drag cancelled with Esc is released off
                    // the thumbnails.
                    if (listviewitem == null) { return; }
                    string key = listviewitem.ImageKey;
                    if (mouseclick_picturebox)
                    {
                        mouseclick_picturebox = false;
                        // The preview changes only when the key differs from the one in
                        // pictureBox1.Tag, which starts as + and then holds the shown key.
                        if (key != pictureBox1.Tag.ToString())
                        {
                            // The preview shows the full-size original, not the thumbnail, and the
                            // PictureBox's Zoom mode fits it to the panel.
                            pictureBox1.Image = imagelistoriginal[imageList1.Images.IndexOfKey(key)];
                            if (pictureBox1.Image != null)
                            {
                                toolStripStatusLabel2Отображен.Visible = true;
                                toolStripStatusLabel2Отображен.Text = String.Format("Отображен фрагмент: \"{0}\". ", key);
                                pictureBox1.Tag = key;
                            }
                            else { toolStripStatusLabel2Отображен.Visible = false; }
                        }
                        // The pressed key is cleared, so a later drop on pictureBox1 does not
                        // repeat this choice.
                        imagekey_listview_mousedown_to_picturebox = "";
                        mouseclick_picturebox = true;
                    }
                }
            }
        }

        ///<summary>
        ///DO NOT USE FOR MULTIPLY THREAD, КРАЙНЕ ТОРМОЗЛИВО!
        ///</summary>
        private string getElementClickKey(int mouse_x, int mouse_y)
        {
            string key = ""; this.Invoke(new MethodInvoker(() =>
            {
                Control cntr = this.GetChildAtPoint(new Point(mouse_x, mouse_y), GetChildAtPointSkip.Invisible);
                if (cntr is ListView)
                {
                    ListView list = (ListView)cntr;
                    ListViewItem listviewitem = list.GetItemAt(mouse_x, mouse_y);
                    key = listviewitem.ImageKey;
                }
            })); return key;
        }
        ///<summary>
        ///DO NOT USE FOR MULTIPLY THREAD, КРАЙНЕ ТОРМОЗЛИВО!
        ///</summary>
        private string getElementClickKey(ListView listview, int mouse_x, int mouse_y)
        {
            string key = ""; this.Invoke(new MethodInvoker(() =>
            {
                ListViewItem listviewitem = listview.GetItemAt(mouse_x, mouse_y);
                key = listviewitem.ImageKey;
            })); return key;
        }


        /// <summary>
        /// Не треоватется: mouseclick_picturebox = false;
        /// </summary>
        private void listView_KeyUp(object sender, KeyEventArgs e)
        {
            // W and S swap the item with the nearest item above or below it in the same column; A
            // and D move it one place left or right. A single selected item and a block of several
            // take different paths.
            if (e.KeyCode == Keys.A || e.KeyCode == Keys.D || e.KeyCode == Keys.W || e.KeyCode == Keys.S) //фиксированные кнопки
            {
                selectindexno = true;
                ListView listview = (ListView)sender;
                if (listview.SelectedItems.Count == 1) { listViewОдин(listview, e); }
                else if (listview.SelectedItems.Count >= 2) { listViewБольшеОдиного(listview, e); }
                selectindexno = false;
            }

        }

        /// <summary>
        /// Clones an item with its ImageKey. Mono's ListViewItem.Clone leaves the key out, and
        /// the thumbnail and the original are found by it.
        /// </summary>
        private static ListViewItem cloneItem(ListViewItem item)
        {
            ListViewItem clone = (ListViewItem)item.Clone();
            clone.ImageKey = item.ImageKey;
            return clone;
        }

        private void listViewОдин(ListView listview, KeyEventArgs e)
        {
            // The item is cloned before any change so that it survives removal; the clone, not the
            // old item, is selected at the end.
            int index = listview.SelectedItems[0].Index;
            ListViewItem item = cloneItem(listview.Items[index]);

            switch (e.KeyCode)
            {
                // W gathers the items with the same X and a smaller Y, which are those above in
                // the same column, and picks the one with the least vertical distance. On a tie,
                // the first one found is kept.
                case Keys.W:
                    List<ListViewItem> list = new List<ListViewItem>();
                    for (int i = 0, n = listview.Items.Count; i < n; i++)
                    {
                        Point a = listview.Items[index].Position, b = listview.Items[i].Position;
                        if (a.X == b.X && a.Y > b.Y)
                        {
                            list.Add(listview.Items[i]);
                        }
                    }
                    if (list.Count == 0) { return; }
                    int[] res = new int[list.Count];

                    for (int i = 0; i < list.Count; i++)
                    { res[i] = Math.Abs(list[i].Position.Y - listview.Items[index].Position.Y); }

                    int minimal = res[0];
                    ListViewItem stole = list[0];
                    for (int i = 1; i < res.Length; i++)
                    {
                        if (minimal > res[i]) { minimal = res[i]; stole = list[i]; }
                    }

                    // Swap: the slot at index gets a clone of the nearest item, then that item's
                    // slot gets the saved clone. stole.Index is still valid here because stole
                    // itself was not replaced.
                    listview.Items[index] = cloneItem(stole);
                    listview.Items[stole.Index] = item;

                    break;
                // D does nothing on the last item. Otherwise the item and its right neighbour are
                // removed and the list is rebuilt from clones with the two swapped: A B C D with B
                // selected becomes A C B D.
                case Keys.D:
                    if (index >= listview.Items.Count - 1) { return; }
                    //готовимся
                    ListViewItem right = cloneItem(listview.Items[index + 1]);
                    // Both RemoveAt calls use index, because the first removal shifts the
                    // neighbour into that slot.
                    listview.Items.RemoveAt(index);
                    listview.Items.RemoveAt(index);
                    List<ListViewItem> lst = new List<ListViewItem>();

                    //скелет
                    for (int i = 0, n = listview.Items.Count; i < n; i++)
                        lst.Add(cloneItem(listview.Items[i]));

                    listview.Items.Clear();

                    //перестановка компонетов скелета
                    for (int i = 0; i < index; i++)
                        listview.Items.Add(lst[i]);
                    listview.Items.Add(right);
                    listview.Items.Add(item);
                    for (int i = index; i < lst.Count; i++)
                        listview.Items.Add(lst[i]);

                    break;
                case Keys.S:
                    list = new List<ListViewItem>();
                    for (int i = 0, n = listview.Items.Count; i < n; i++)
                    {
                        Point a = listview.Items[index].Position, b = listview.Items[i].Position;
                        if (a.X == b.X && a.Y < b.Y)
                        {
                            list.Add(listview.Items[i]);
                        }
                    }
                    if (list.Count == 0) { return; }
                    res = new int[list.Count];

                    for (int i = 0; i < list.Count; i++)
                    { res[i] = Math.Abs(list[i].Position.Y - listview.Items[index].Position.Y); }

                    minimal = res[0];
                    stole = list[0];
                    for (int i = 1; i < res.Length; i++)
                    {
                        if (minimal > res[i]) { minimal = res[i]; stole = list[i]; }
                    }

                    listview.Items[index] = cloneItem(stole);
                    listview.Items[stole.Index] = item;

                    break;
                // A mirrors D one slot earlier and does nothing on the first item: A B C D with C
                // selected becomes A C B D.
                case Keys.A:
                    if (index == 0) { return; }
                    //готовимся
                    ListViewItem left = cloneItem(listview.Items[index - 1]);
                    index--;
                    listview.Items.RemoveAt(index);
                    listview.Items.RemoveAt(index);
                    lst = new List<ListViewItem>();

                    //скелет
                    for (int i = 0, n = listview.Items.Count; i < n; i++)
                        lst.Add(cloneItem(listview.Items[i]));

                    listview.Items.Clear();

                    //перестановка компонетов скелета
                    for (int i = 0; i < index; i++)
                        listview.Items.Add(lst[i]);
                    listview.Items.Add(item);
                    listview.Items.Add(left);
                    for (int i = index; i < lst.Count; i++)
                        listview.Items.Add(lst[i]);
                    break;
            }
            item.Selected = true;
        }

        private void listViewБольшеОдиного(ListView listview, KeyEventArgs e)
        {
            // Several selected items move only as an unbroken run; a gap between the indices of
            // consecutive selected items ends the call.
            for (int i = 0; i < listview.SelectedItems.Count - 1; i++)
            {
                if (listview.SelectedItems[i + 1].Index - listview.SelectedItems[i].Index != 1) { return; }
            }

            List<ListViewItem> up = new List<ListViewItem>(), move = new List<ListViewItem>(), down = new List<ListViewItem>();

            switch (e.KeyCode)
            {
                // D shifts the run one place right by moving the item after the run into the part
                // before it: A B [C D] E F becomes A B E C D F. Nothing happens when the run
                // already ends the list.
                case Keys.D:
                    if (listview.SelectedItems[listview.SelectedItems.Count - 1].Index >= (listview.Items.Count - 1)) { return; }
                    {
                        int i = 0;
                        for (; i < listview.Items.Count && !listview.Items[i].Selected; i++) { up.Add(cloneItem(listview.Items[i])); }
                        for (; i < listview.Items.Count && listview.Items[i].Selected; i++) { move.Add(cloneItem(listview.Items[i])); }
                        up.Add(cloneItem(listview.Items[i])); i++;
                        for (; i < listview.Items.Count && !listview.Items[i].Selected; i++) { down.Add(cloneItem(listview.Items[i])); }
                    }
                    break;
                // A takes the item just before the run and puts it after the run: A B [C D] E
                // becomes A C D B E. A run that starts at index 0 stays where it is.
                case Keys.A:
                    if (listview.SelectedItems[0].Index < 1) { return; }
                    {
                        int i = 0;
                        for (; i < listview.Items.Count && !listview.Items[i].Selected; i++) { up.Add(cloneItem(listview.Items[i])); }
                        for (; i < listview.Items.Count && listview.Items[i].Selected; i++) { move.Add(cloneItem(listview.Items[i])); }
                        down.Add(cloneItem(up.Last())); up.RemoveAt(up.Count - 1);
                        for (; i < listview.Items.Count && !listview.Items[i].Selected; i++) { down.Add(cloneItem(listview.Items[i])); }
                    }
                    break;
                // W and S leave all three parts empty, so the list is not rebuilt.
                case Keys.S:
                    break;
                case Keys.W:
                    break;
            }



            // The list is rebuilt from clones in the order up, move, down, and the moved clones
            // are selected again.
            if (up.Count != 0 || move.Count != 0 || down.Count != 0)
            {
                listview.Items.Clear();

                listview.Items.AddRange(up.ToArray());
                listview.Items.AddRange(move.ToArray());
                listview.Items.AddRange(down.ToArray());

                move.ForEach(x => { x.Selected = true; });
            }


        }

        #endregion

        #endregion

        #region Операции добавления файлов
        /// <summary>
        /// Same dialog as открытьToolStripMenuItem_Click, but the chosen files are appended to the
        /// current set instead of replacing it.
        /// </summary>
        private void добавитьКТекущемуToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog win = new OpenFileDialog();

            win.Filter = @"PDF файлы (*.pdf)|*.pdf|JPEG Файлы (*.jpg)|*.jpg|Все файлы (*.*)|*.*";
            win.Multiselect = true;

            if (win.ShowDialog() != DialogResult.OK) { return; }

            openSecondPlusFileCommand(win.FileNames, win.SafeFileNames);
        }
        /// <summary>
        /// Overload for dropped paths: bare names come from Path.GetFileName, one slot per parallel
        /// iteration, and an empty set returns without starting a thread.
        /// </summary>
        private void openSecondPlusFileCommand(string[] fullnames)
        {
            string[] safefilenames = new string[fullnames.Length];
            Parallel.For(0, fullnames.Length, i =>
            {
                safefilenames[i] = Path.GetFileName(fullnames[i]);
            });
            if (safefilenames == null || safefilenames.Length == 0) { return; }

            openSecondPlusFileCommand(fullnames, safefilenames);
        }

        /// <summary>
        /// Appends files on a background thread without clearing anything. Files load one after
        /// another in the given order, and each new name is de-duplicated against the keys in both
        /// lists.
        /// </summary>
        private void openSecondPlusFileCommand(string[] fullnames, string[] safefilenames)
        {
            (new Thread(new ThreadStart(() =>
            {
                #region Анализ и разработка PDF файла
                if (fullnames != null)
                {
                    //первоочередной файл
                    ToolStripLabel label = new ToolStripLabel(fullnames.Length == 1 ? "Добавление файла к текущему документу - "
                        : "Добавление 1 из " + fullnames.Length + " файлов к текущему документу");
                    label.TextAlign = ContentAlignment.MiddleCenter;
                    label.TextImageRelation = TextImageRelation.ImageBeforeText;
                    try { label.Image = (Image)(Icon.ExtractAssociatedIcon(fullnames[0]).ToBitmap().Clone()); }
                    catch (Exception e) { Console.WriteLine("Не удалется загрузить иконку картинки" + e.ToString()); }

                    this.Invoke(new MethodInvoker(() =>
                       {
                           statusStrip1.Items.Insert(0, label);
                           toolStripProgressBar1LoadFile.Visible = true;
                           toolStripProgressBar1LoadFile.Value = 1;
                       }));
                    // Each loader restarts the bar, so with several files it runs up to 100 once
                    // per file.
                    if (fullnames[0].EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)) { getImageFromPdf_File(fullnames[0], safefilenames[0]); }
                    else { getImageFromImageFile(fullnames[0], safefilenames[0]); }

                    //остальные файлы

                    for (int i = 1; i < fullnames.Length; i++)
                    {
                        // Invoke is synchronous, so the captured i still holds this iteration's
                        // value when the label text is built.
                        this.Invoke(new MethodInvoker(() =>
                            {
                                try { label.Image = (Image)(Icon.ExtractAssociatedIcon(fullnames[i]).ToBitmap().Clone()); }
                                catch (Exception e) { Console.WriteLine("Не удалется загрузить иконку картинки" + e.ToString()); }
                                label.Text = "Добавление " + (i + 1) + " из " + fullnames.Length + " файлов к текущему документу";
                            }));
                        if (fullnames[i].EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)) { getImageFromPdf_File(fullnames[i], safefilenames[i]); }
                        else { getImageFromImageFile(fullnames[i], safefilenames[i]); }
                    }
                    // The label stays for three seconds after the last file, then the bar is
                    // hidden and the label removed.
                    Thread.Sleep(3000);
                    this.Invoke(new MethodInvoker(() => { toolStripProgressBar1LoadFile.Visible = false; }));
                    statusStrip1.Items.Remove(label);
                    label.Dispose();
                }

                #endregion
            }))
            {
                IsBackground = true,
                Name = "Добавление нового файла"
            }).Start();
        }

        #endregion

        #region Попытка вызова "паспорта программы";
        /// <summary>
        /// Lets the about window open again. On a background thread it also swaps the status label
        /// that оПрограммеToolStripMenuItem_Click added on opening for a short closing notice,
        /// which disappears after 1.5 seconds.
        /// </summary>
        public void trueAboutWin()
        {
            Thread th = new Thread(new ThreadStart(() =>
            {
                aboutwin = true;
                // The bound checks both the starting count and the current count, because labels
                // removed inside the loop shrink the collection.
                for (int i_stop = statusStrip1.Items.Count, j = 0; j < i_stop && j < statusStrip1.Items.Count; j++)
                {
                    if (statusStrip1.Items[j].GetType() == typeof(ToolStripStatusLabel))
                    {
                        ToolStripStatusLabel label = (ToolStripStatusLabel)statusStrip1.Items[j];
                        // The label is found by its exact text, which must match the text set when
                        // the window is opened.
                        if (label.Text == "Открыто окно свойств. ")
                        {
                            statusStrip1.Invoke(new MethodInvoker(() => { label.Visible = false; }));
                            Thread.Sleep(3);
                            statusStrip1.Invoke(new MethodInvoker(() =>
                            {
                                label.Text = "Окно свойств закрыто. ";
                                label.Image = (Image)(SystemIcons.Information.ToBitmap().Clone());
                                label.Visible = true;
                            }));
                            Thread.Sleep(1500);
                            statusStrip1.Invoke(new MethodInvoker(() => { statusStrip1.Items.Remove(label); }));
                            label.Dispose();
                        }
                    }
                }
            }))
            { IsBackground = true, Name = "Сброс счетчика окна свойств" };
            th.Start();
        }
        #endregion

        /// <summary>
        ///для агитации использования программы
        /// </summary>
        private void оПрограммеToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripStatusLabel label = new ToolStripStatusLabel();
            label.TextImageRelation = TextImageRelation.ImageBeforeText;
            label.TextAlign = ContentAlignment.MiddleCenter;

            // aboutwin allows one about window at a time. The first click opens it without
            // blocking and adds a status label; a later click while it is open only shows a
            // warning.
            if (aboutwin)
            {
                aboutwin = false;

                AboutBox1 window = new AboutBox1(this);
                window.Show();

                label.Text = "Открыто окно свойств. ";
                label.Image = (Image)(SystemIcons.Information.ToBitmap().Clone());
                statusStrip1.Items.Add(label);
                return;
            }


            Thread th = new Thread(new ThreadStart(() =>
                {
                    label.Text = "Окно свойств уже открыто. ";
                    label.Image = (Image)(SystemIcons.Warning.ToBitmap().Clone());
                    label.ForeColor = Color.DarkRed;
                    statusStrip1.Invoke(new MethodInvoker(() => { statusStrip1.Items.Add(label); }));

                    // Five toggles 600 ms apart make the warning blink for three seconds; it then
                    // stays for 1.5 seconds and is removed.
                    for (int i = 0; i < 5; i++)
                    {
                        label.Visible = !label.Visible;
                        Thread.Sleep(600);
                    }

                    label.Visible = true;
                    Thread.Sleep(1500);
                    statusStrip1.Invoke(new MethodInvoker(() => { statusStrip1.Items.Remove(label); }));
                    label.Dispose();
                }))
            { IsBackground = true, Name = "Окно свойств уже открыто. Предупреждение в трее" };
            th.Start();
        }




        /// <summary>
        /// The flag is cleared as soon as WindowEnterDPI returns, so it blocks a second call only
        /// while that call is still running.
        /// </summary>
        private void пикселейНаДюймToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!showDPI_edit)
            {
                showDPI_edit = true;
                OtherWindow window = new OtherWindow(this);
                window.WindowEnterDPI();

                showDPI_edit = false;
            }
        }

        /// <summary>
        /// Same one-at-a-time pattern as the DPI item, applied to the help window.
        /// </summary>
        private void справкаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!helpwin)
            {
                helpwin = true;
                OtherWindow window = new OtherWindow(this);
                window.windowHelpInformation();
                helpwin = false;
            }
        }

        /// <summary>
        /// Same one-at-a-time pattern, applied to the thumbnail-size window.
        /// </summary>
        private void размерПревьюToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!imagelist1SizeWin)
            {
                imagelist1SizeWin = true;
                OtherWindow window = new OtherWindow(this);
                window.windowImageSize();
                imagelist1SizeWin = false;
            }
        }

        private void вебсайтРазработчикаToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Mono's shell execute gives up on an address before it tries xdg-open, so on Unix the
            // address goes to xdg-open itself.
            if (Environment.OSVersion.Platform == PlatformID.Unix) { System.Diagnostics.Process.Start("xdg-open", Properties.Resources.Site_Galvotra); return; }
            // On other platforms the address is handed to the shell's default handler.
            System.Diagnostics.Process.Start(Properties.Resources.Site_Galvotra);
        }

        /// <summary>
        /// The thread is a foreground thread, so the process keeps running until its body has
        /// finished.
        /// </summary>
        private void написатьПисьмоРазработчикуToolStripMenuItem_Click(object sender, EventArgs e)
        {
            (new Thread(new ThreadStart(() =>
            {
                try
                {
                    int i = -1, j = -1;
                    this.Invoke(new MethodInvoker(() => { i = 1; j = 0; }));
                    i /= j;

                    Outlook.Application app = new Outlook.Application();
                    Outlook.MailItem mail = (Outlook.MailItem)app.CreateItem(Outlook.OlItemType.olMailItem);
                    mail.Recipients.Add(Properties.Resources.Email_Develop);
                    mail.Display(false);
                }
                catch (Exception e1)
                {
                    Console.WriteLine(e1.ToString());
                    try
                    {
                        // When the mail path fails, the DevelopConnect window receives the
                        // developer address and the exception. If that fails too, a message box
                        // gives the address and both exception texts so the message can be sent by
                        // hand.
                        DevelopConnect window = new DevelopConnect(this);
                        window.windowSendMailDevelop(Properties.Resources.Email_Develop, e1);
                    }
                    catch (Exception e2)
                    {
                        MessageBox.Show("Возникла ошибка при попытке написания сообщения разработчику. Пожалуйста перешлите вручную данное сообщение на почтовый адрес - \""
                              + Properties.Resources.Email_Develop + "\". Сообщение об ошибке: " + e1.ToString() + "\n" + e2.ToString());
                    }
                }
            }))
            { IsBackground = false, Name = "Загрузка окна outlook для отправки письма разработчику" }).Start();
        }


        /// <summary>
        /// Prints pages of listView1 through a print dialog and a print preview. BeginPrint decides
        /// which pages from the range chosen in the dialog.
        /// </summary>
        private void печатьToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PrintDocument pd = new PrintDocument();
            // The dialog's page numbers are 1-based positions in listView1: with 6 items, the
            // range offered is 1 to 6.
            pd.PrinterSettings.FromPage = pd.PrinterSettings.MinimumPage = 1;
            pd.PrinterSettings.ToPage = pd.PrinterSettings.MaximumPage = listView1.Items.Count;
            int i = 0, n = 1;
            // PaperSize is measured in hundredths of an inch. PrintPage draws into a rectangle of
            // that size at the origin, so each image is stretched over the whole sheet.
            int width = pd.PrinterSettings.DefaultPageSettings.PaperSize.Width;
            int height = pd.PrinterSettings.DefaultPageSettings.PaperSize.Height;
            //пр-цесс - выбор элементов. По умолчанию - все.
            string[] keys = new string[0];

            // BeginPrint runs at the start of each print job, including the job that draws the
            // preview, so keys and i are rebuilt every time.
            pd.BeginPrint += (object obj, PrintEventArgs args) =>
            {
                switch (pd.PrinterSettings.PrintRange)
                {
                    case PrintRange.AllPages:
                        {
                            n = listView1.Items.Count; keys = new string[n];
                            for (i = 0; i < n; i++) { keys[i] = listView1.Items[i].ImageKey; }
                            break;
                        }
                    case PrintRange.SomePages:
                        {
                            // SomePages maps the 1-based range onto indices and clips it to the
                            // list: From 2 and To 5 with 4 items give i = 1, n = 4 and three keys.
                            i = pd.PrinterSettings.FromPage - 1; if (i < 0) { i = 0; }
                            n = pd.PrinterSettings.ToPage; if (n > listView1.Items.Count) { n = listView1.Items.Count; }
                            keys = new string[n - i];
                            for (int j = 0; i < n; i++, j++) { keys[j] = listView1.Items[i].ImageKey; }
                            break;
                        }
                    case PrintRange.Selection:
                        {
                            // With no selection, keys keeps its earlier value, which is the empty
                            // array on the first job.
                            n = listView1.SelectedItems.Count;
                            if (n > 0)
                            {
                                keys = new string[n];
                                for (i = 0; i < n; i++) { keys[i] = listView1.SelectedItems[i].ImageKey; }
                            }
                            break;
                        }
                    case PrintRange.CurrentPage:
                        {
                            // The current page is the one shown in the preview box; it is printed
                            // only if its key is still in listView1.
                            string name = pictureBox1.Tag.ToString();
                            if (listView1.Items.Cast<ListViewItem>().Any(x => x.ImageKey == name))
                            { keys = new string[] { name }; }
                            break;
                        }
                }
                // i is reused as the index of the next key to print.
                i = 0;
            };

            pd.PrintPage += (object sender1, PrintPageEventArgs args) =>
            {
                try
                {
                    // Each page draws the original for keys[i], and HasMorePages stays set while
                    // keys remain. With no keys, keys[0] throws, the catch logs it and the job
                    // ends after one blank page.
                    Image im = imagelistoriginal[imageList1.Images.IndexOfKey(keys[i])];
                    args.Graphics.DrawImage(im, new Rectangle(0, 0, width, height));
                    if (++i < keys.Length) { args.HasMorePages = true; }
                }
                catch (Exception ple) { Console.WriteLine(ple.ToString()); }
            };
            // The current-page choice is offered only while a page is shown in the preview box,
            // which is when toolStripStatusLabel2Отображен is visible.
            PrintDialog dialog = new PrintDialog
            {
                Document = pd,
                AllowCurrentPage = toolStripStatusLabel2Отображен.Visible,
                AllowSomePages = true,
                AllowSelection = true
            };
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // OK in the print dialog only opens the preview; printing starts from the preview
                // window's print button.
                PrintPreviewDialog printpreview = new PrintPreviewDialog();

                printpreview.FindForm().Icon = SystemIcons.Asterisk;

                pd.EndPrint += (object obj, PrintEventArgs args) =>
                {
                    // The ClosePrintEndPage setting closes the preview after printing. Otherwise
                    // the user is asked. Drawing the preview pages ends a print too, and is skipped.
                    if (pd.PrintController.IsPreview) { return; }
                    if (Properties.Settings.Default.ClosePrintEndPage) { printpreview.Close(); return; }
                    if (DialogResult.Yes == (MessageBox.Show("Закрыть окно предварительного просмотра", PDFApplication.Properties.Resources.MBox_Title_Вопрос,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))) { printpreview.Close();
                    }
                };


                printpreview.Document = pd;
                // ShowDialog blocks until the preview closes; the preview, the dialog and the
                // document are then disposed in that order.
                printpreview.ShowDialog();
                printpreview.Dispose();
            }
            dialog.Dispose();
            pd.Dispose();
        }

        private void закрытьОкноПечатиПослеПечатиToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OtherWindow window = new OtherWindow(this);
            window.closePrintEndPage();
        }

        //ДРАГНДРОП ДЛЯ PictureBox1
        private void pictureBox1_DragDrop(object sender, DragEventArgs e)
        {
            // A drop on the preview box shows the page last pressed in a list, if that page is not
            // already shown and at least one list has items.
            if (imagekey_listview_mousedown_to_picturebox != "" && pictureBox1.Tag.ToString() != imagekey_listview_mousedown_to_picturebox)
            {
                if (listView1.Items.Count != 0 || listView2.Items.Count != 0)
                {
                    // Type.GetType of a format name yields typeof(ListView) only for a ListView
                    // type name. A list drag carries FileDrop, so it passes this test.
                    bool b = e.Data.GetFormats().AsParallel().All(x => { return Type.GetType(x) != typeof(ListView); });

                    if (b)
                    {
                        toolStripStatusLabel2Отображен.Visible = true;
                        toolStripStatusLabel2Отображен.Text = String.Format("Отображен фрагмент: \"{0}\". ", imagekey_listview_mousedown_to_picturebox);
                        pictureBox1.Image = imagelistoriginal[imageList1.Images.IndexOfKey(imagekey_listview_mousedown_to_picturebox)];
                        pictureBox1.Tag = imagekey_listview_mousedown_to_picturebox;
                    }
                }
                // The pressed key is used once and then cleared.
                imagekey_listview_mousedown_to_picturebox = "";
            }

        }


        /// <summary>
        /// When a list drag leaves the form, the selected originals are written to the temp paths
        /// announced in the FileDrop data, so a target outside the window finds real files on drop.
        /// </summary>
        private void MainWindow_DragLeave(object sender, EventArgs e)
        {
            if (keys_dragdrop_listview != null && keys_dragdrop_listview.Length != 0)
            {
                if ((listView1.Tag != null && listView1.Tag.ToString() == "Perenos") ||
                    (listView2.Tag != null && listView2.Tag.ToString() == "Perenos"))
                {
                    //смотрим какой их листов должен был вызвать
                    int n = keys_dragdrop_listview.Length;
                    // The source is the list marked Perenos, with listView1 checked before
                    // listView2.
                    ListView sls = listView1.Tag != null && listView1.Tag.ToString() == "Perenos" ? listView1 : listView2;
                    for (int i = 0; i < n; i++)
                    {
                        string name = Path.GetFileName(keys_dragdrop_listview[i]);
                        FileStream wr = new FileStream(keys_dragdrop_listview[i], FileMode.Create);
                        // Path i pairs with SelectedItems[i], the same order used when the paths
                        // were built. The content is always JPEG, whatever extension the setting
                        // gives, and FileMode.Create above overwrites a file left by an earlier
                        // drag.
                        imagelistoriginal[imageList1.Images.IndexOfKey(sls.SelectedItems[i].ImageKey)].Save(wr, ImageFormat.Jpeg);
                        wr.Close();
                    }
                }
            }


        }
    }
}
