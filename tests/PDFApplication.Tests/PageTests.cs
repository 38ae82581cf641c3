/*
 * Tests how MainWindow loads, orders and moves pages. Opening replaces the thumbnails with the
 * given PDF pages and images, adding appends to them, and unreadable files bring a warning.
 * Dropped files open or are added depending on whether pages are already loaded. Thumbnails move
 * by keys and by drag and drop within and between listView1 and listView2, to the preview and out
 * to files. Most tests call the window's handlers by name with built event arguments, then check
 * the order of the image keys and the colour each page shows.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PDFApplication.Tests
{
    public class PageTests
    {
        /// <summary>
        /// Four distinct colours, one for each page or image in the test files, let each
        /// thumbnail's page be recognised by its colour.
        /// </summary>
        static readonly Color[] Colours = { Color.Red, Color.Blue, Color.Lime, Color.Yellow };

        [Fact]
        public void OpenReplacesWorkWithPdfPagesAndImages()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                // The black image opened first must be gone after the next Open.
                ui.Open(Ui.Png(Path.Combine(dir, "old.png"), Color.Black));
                // The PDF's extension in capitals still goes to the PDF reader.
                ui.Open(Ui.Pdf(Path.Combine(dir, "doc.PDF"), Color.Red, Color.Blue), Ui.Png(Path.Combine(dir, "doc.png"), Color.Lime));

                // "doc" collides with the keys doc_1 and doc_2 by prefix.
                Assert.Equal(new[] { "doc_1", "doc_2", "doc__1" }, ui.Keys());
                // The previews map back to Red, Blue and Lime in key order, so the pages kept
                // their order and the black image left no thumbnail.
                Assert.Equal(Colours.Take(3), ui.Keys().Select(k => ui.Preview(k)).Select(c => Colours.First(x => Ui.Near(x, c))));
                // The status names doc__1, the image opened last.
                Assert.Equal("Отображен фрагмент: \"doc__1\". ", ui.Do(() => ui.Get<ToolStripStatusLabel>("toolStripStatusLabel2Отображен").Text));
                // With pages loaded, the PDF and print menu items are enabled.
                Assert.True(ui.Do(() => ui.Get<ToolStripMenuItem>("pDFToolStripMenuItem").Enabled && ui.Get<ToolStripMenuItem>("печатьToolStripMenuItem").Enabled));
            }
        }

        [Fact]
        public void UnreadablePdfWarnsAndAddsNoPages()
        {
            string dir = Ui.Dir();
            string bad = Path.Combine(dir, "bad.pdf");
            File.WriteAllText(bad, "not a pdf");
            using (var ui = new Ui())
            {
                // openFirstFileCommand takes the array of paths as its single argument; the
                // unreadable PDF brings a warning, and the PNG after it still opens.
                ui.Call("openFirstFileCommand", new object[] { new[] { bad, Ui.Png(Path.Combine(dir, "a.png"), Color.Red) } });
                Ui.Close(Ui.WaitForForm(f => f.Text == Properties.Resources.MBox_Title_Предупреждение, "the warning"));
                Ui.WaitFor(() => ui.Keys().Length == 1, "the image after the bad PDF");
                // Only the PNG's key remains, so the bad PDF added nothing.
                Assert.Equal(new[] { "a" }, ui.Keys());
            }
        }

        [Fact]
        public void AddPutsPagesAfterCurrentOnes()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Png(Path.Combine(dir, "a.png"), Color.Red));
                // openSecondPlusFileCommand appends the PDF's pages after a.png, keyed by the file
                // name and a 1-based page number.
                ui.Call("openSecondPlusFileCommand", new object[] { new[] { Ui.Pdf(Path.Combine(dir, "b.pdf"), Color.Blue, Color.Lime) } });
                Ui.WaitFor(() => ui.Keys().Length == 3, "the added pages");
                Assert.Equal(new[] { "a", "b_1", "b_2" }, ui.Keys());
                Assert.True(Ui.Near(Color.Lime, ui.Preview("b_2")));
            }
        }

        /// <summary>
        /// Builds the DragEventArgs of a drop at a client point of target. The point is converted
        /// to screen coordinates, which DragEventArgs carries. A string array is wrapped as a
        /// FileDrop DataObject, and any other object is cast to IDataObject, so data of another
        /// type throws InvalidCastException. Allowed effects are All and the chosen effect is Move.
        /// </summary>
        static DragEventArgs Drop(object data, ListView target, Point client)
        {
            Point screen = target.PointToScreen(client);
            return new DragEventArgs(data is string[] ? new DataObject(DataFormats.FileDrop, data) : (IDataObject)data, 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.Move);
        }

        [Fact]
        public void DroppedFilesOpenAddOrGoToTheSideTray()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                // The first drop on an empty listView1 opens the file; the drop after it adds to
                // what is open.
                ui.Do(() => ui.Call("listView_DragDrop", ui.Get<ListView>("listView1"), Drop(new[] { Ui.Png(Path.Combine(dir, "a.png"), Color.Red) }, ui.Get<ListView>("listView1"), Point.Empty)));
                Ui.WaitFor(() => ui.Keys().Length == 1, "the dropped file to open");
                ui.Idle();
                ui.Do(() => ui.Call("listView_DragDrop", ui.Get<ListView>("listView1"), Drop(new[] { Ui.Png(Path.Combine(dir, "b.png"), Color.Blue) }, ui.Get<ListView>("listView1"), Point.Empty)));
                Ui.WaitFor(() => ui.Keys().Length == 2, "the dropped file to be added");
                ui.Idle();

                // A file on the side tray that cannot be read is reported, and its drop ends, so the next drop is taken.
                string bad = Path.Combine(dir, "bad.png");
                File.WriteAllText(bad, "not an image");
                // listView2 is the side tray; the unreadable file dropped there brings a warning.
                ui.Do(() => ui.Call("listView_DragDrop", ui.Get<ListView>("listView2"), Drop(new[] { bad }, ui.Get<ListView>("listView2"), Point.Empty)));
                Ui.Close(Ui.WaitForForm(f => f.Text == Properties.Resources.MBox_Title_Предупреждение, "the warning"));
                // The drop counts as ended once the window's field dragdroplistviewnow reads
                // false.
                Ui.WaitFor(() => !ui.Get<bool>("dragdroplistviewnow"), "the drop to end", 45);
                ui.Idle();

                ui.Do(() => ui.Call("listView_DragDrop", ui.Get<ListView>("listView2"), Drop(new[] { Ui.Png(Path.Combine(dir, "c.png"), Color.Lime) }, ui.Get<ListView>("listView2"), Point.Empty)));
                Ui.WaitFor(() => ui.Keys("listView2").Length == 1, "the file dropped on the side tray");
                // The file dropped on the side tray lands in listView2 only; listView1 keeps a and
                // b.
                Assert.Equal(new[] { "a", "b" }, ui.Keys());
                Assert.Equal(new[] { "c" }, ui.Keys("listView2"));
            }
        }

        /// <summary>
        /// Clears the named list's selection, then selects each given index.
        /// </summary>
        static void Select(Ui ui, string list, params int[] indexes)
        {
            ui.Do(() =>
            {
                var view = ui.Get<ListView>(list);
                view.SelectedItems.Clear();
                foreach (int i in indexes) { view.Items[i].Selected = true; }
            });
        }

        [Fact]
        public void SelectionCounterFollowsListView1()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Colours));
                // With four pages and none selected the counter reads 0 of 4; after selecting
                // items 1 and 2 it reads 2 of 4.
                Assert.Equal("Выбрано 0 из 4. ", ui.Do(() => ui.Get<ToolStripStatusLabel>("toolStripStatusLabel1Выбор").Text));
                Select(ui, "listView1", 1, 2);
                Assert.Equal("Выбрано 2 из 4. ", ui.Do(() => ui.Get<ToolStripStatusLabel>("toolStripStatusLabel1Выбор").Text));
            }
        }

        [Fact]
        public void ThumbnailDraggedOntoPreviewShowsItsPage()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Colours));
                ui.Do(() =>
                {
                    var list = ui.Get<ListView>("listView1");
                    // A control that does not allow drops gets no drag events.
                    Assert.True(ui.Get<PictureBox>("pictureBox1").AllowDrop);
                    Rectangle r = list.Items[2].Bounds;
                    // A press 5 pixels inside item 2 marks d_3 as the dragged thumbnail; the drop
                    // on pictureBox1 carries an empty file list, so the page shown must come from
                    // that press and not from the data.
                    ui.Call("listView_MouseDown", list, new MouseEventArgs(MouseButtons.Left, 1, r.X + 5, r.Y + 5, 0));
                    ui.Call("pictureBox1_DragDrop", ui.Get<PictureBox>("pictureBox1"), new DragEventArgs(new DataObject(DataFormats.FileDrop, new string[0]), 0, 0, 0, DragDropEffects.All, DragDropEffects.Move));
                });
                // The middle of the shown image is Lime, the third colour, so d_3 is the page
                // displayed.
                Assert.True(Ui.Near(Color.Lime, ui.Do(() => Ui.Middle(ui.Get<PictureBox>("pictureBox1").Image))));
                Assert.Equal("Отображен фрагмент: \"d_3\". ", ui.Do(() => ui.Get<ToolStripStatusLabel>("toolStripStatusLabel2Отображен").Text));

                // A click off the thumbnails, as Mono sends after a drag cancelled with Esc, keeps the preview.
                ui.Do(() => ui.Call("listView_MouseClick", ui.Get<ListView>("listView1"), new MouseEventArgs(MouseButtons.Left, 1, 300, 300, 0)));
                // pictureBox1's Tag holds the key of the page shown.
                Assert.Equal("d_3", ui.Do(() => ui.Get<PictureBox>("pictureBox1").Tag));
            }
        }

        [Fact]
        public void FilesDroppedAfterADragOntoThePreviewAreAdded()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Color.Red, Color.Blue));
                ListView list = ui.Get<ListView>("listView1");
                PictureBox box = ui.Get<PictureBox>("pictureBox1");
                Rectangle r = ui.Do(() => list.RectangleToScreen(list.Items[1].Bounds));
                // A real mouse drag, in screen coordinates, from the middle of thumbnail d_2 to
                // the middle of the preview.
                Ui.Drag(new Point(r.X + r.Width / 2, r.Y + r.Height / 2), ui.Do(() => box.PointToScreen(new Point(box.Width / 2, box.Height / 2))));
                Ui.WaitFor(() => ui.Do(() => box.Tag.ToString() == "d_2"), "the page dragged onto the preview");

                // The drag has ended, so files dropped from outside are added, not taken for a move.
                Ui.WaitFor(() => ui.Do(() => list.Tag == null), "the drag to end", 5);
                ui.Do(() => ui.Call("listView_DragDrop", list, Drop(new[] { Ui.Png(Path.Combine(dir, "a.png"), Color.Lime) }, list, Point.Empty)));
                Ui.WaitFor(() => ui.Keys().Length == 3, "the dropped file to be added");
                // The PNG is appended after d_1 and d_2.
                Assert.Equal(new[] { "d_1", "d_2", "a" }, ui.Keys());
            }
        }

        /// <summary>
        /// Sends a key-up for key to listView1's handler.
        /// </summary>
        static void Key(Ui ui, Keys key)
        {
            ui.Do(() => ui.Call("listView_KeyUp", ui.Get<ListView>("listView1"), new KeyEventArgs(key)));
        }

        [Fact]
        public void KeysMoveOneThumbnailOrABlock()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Colours));
                Select(ui, "listView1", 1);
                // D moves the selected d_2 one place right, giving d_1 d_3 d_2 d_4; the two As
                // then move it left twice, to the front.
                Key(ui, Keys.D);
                Assert.Equal(new[] { "d_1", "d_3", "d_2", "d_4" }, ui.Keys());
                Key(ui, Keys.A);
                Key(ui, Keys.A);
                Assert.Equal(new[] { "d_2", "d_1", "d_3", "d_4" }, ui.Keys());

                Select(ui, "listView1", 1, 2);
                // Indexes 1 and 2 (d_1 and d_3) move as a block: D swaps it with d_4 after it,
                // giving d_2 d_4 d_1 d_3, and A moves it back.
                Key(ui, Keys.D);
                Assert.Equal(new[] { "d_2", "d_4", "d_1", "d_3" }, ui.Keys());
                Key(ui, Keys.A);
                Assert.Equal(new[] { "d_2", "d_1", "d_3", "d_4" }, ui.Keys());
                Select(ui, "listView1", 0, 2);
                Key(ui, Keys.A);
                Assert.Equal(new[] { "d_2", "d_1", "d_3", "d_4" }, ui.Keys());

                // S swaps with the nearest thumbnail below in the same column, and W swaps back.
                string[] keys = ui.Keys();
                // below is the first item after index 0 with the same X position, the next
                // thumbnail in that column; the index therefore depends on how many thumbnails fit
                // in a row.
                int below = ui.Do(() => ui.Get<ListView>("listView1").Items.Cast<ListViewItem>().First(x => x.Index > 0 && x.Position.X == x.ListView.Items[0].Position.X).Index);
                Select(ui, "listView1", 0);
                Key(ui, Keys.S);
                // Expected order: the keys at 0 and below are swapped and the rest stay in place.
                Assert.Equal(keys.Select((k, i) => i == 0 ? keys[below] : i == below ? keys[0] : k), ui.Keys());
                Key(ui, Keys.W);
                Assert.Equal(keys, ui.Keys());

                // The colours follow the keys, so the moves carried the page images and not only
                // the labels: d_2 Blue, d_1 Red, d_3 Lime, d_4 Yellow.
                Assert.Equal(new[] { Color.Blue, Color.Red, Color.Lime, Color.Yellow }, ui.Keys().Select(k => Colours.First(x => Ui.Near(x, ui.Preview(k)))));
            }
        }

        [Fact]
        public void DragAndDropReordersWithinAndAcrossLists()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "d.pdf"), Colours));
                ListView list1 = ui.Get<ListView>("listView1"), list2 = ui.Get<ListView>("listView2");
                // Imitates a drag that the window started itself. The source list's Tag is set to
                // Perenos, and an empty DataObject is dropped at the centre of item target in the
                // destination list, or at client point 0,0 when that list is empty.
                System.Action<ListView, ListView, int> drag = (from, to, target) => ui.Do(() =>
                {
                    from.Tag = "Perenos";
                    Rectangle r = to.Items.Count == 0 ? Rectangle.Empty : to.Items[target].Bounds;
                    ui.Call("listView_DragDrop", to, Drop(new DataObject(), to, new Point(r.X + r.Width / 2, r.Y + r.Height / 2)));
                });
                // Each move is finished once dragdroplistviewnow reads false.
                System.Func<bool> dropped = () => !ui.Get<bool>("dragdroplistviewnow");

                // d_1 dropped on d_3 goes after it.
                Select(ui, "listView1", 0);
                // Moving d_1 out of d_1 d_2 d_3 d_4 and placing it after d_3 gives d_2 d_3 d_1
                // d_4.
                drag(list1, list1, 2);
                Ui.WaitFor(dropped, "the move within listView1");
                Assert.Equal(new[] { "d_2", "d_3", "d_1", "d_4" }, ui.Keys());

                Select(ui, "listView1", 1, 2);
                // d_3 and d_1, at indexes 1 and 2, go to the empty listView2 in their order,
                // leaving d_2 d_4 behind.
                drag(list1, list2, 0);
                Ui.WaitFor(dropped, "the move to listView2");
                Assert.Equal(new[] { "d_3", "d_1" }, ui.Keys("listView2"));
                Assert.Equal(new[] { "d_2", "d_4" }, ui.Keys());

                // Across lists the block goes before the target.
                Select(ui, "listView2", 1);
                // d_1 dropped on d_4, at index 1, goes before it: d_2 d_1 d_4.
                drag(list2, list1, 1);
                Ui.WaitFor(dropped, "the move back to listView1");
                Assert.Equal(new[] { "d_2", "d_1", "d_4" }, ui.Keys());
                Assert.Equal(new[] { "d_3" }, ui.Keys("listView2"));
                // d_1 still shows red, its page's colour, after two moves.
                Assert.True(Ui.Near(Color.Red, ui.Preview("d_1")));
            }
        }

        [Fact]
        public void ThumbnailsDraggedOutAreWrittenAsJpegFiles()
        {
            string dir = Ui.Dir();
            using (var ui = new Ui())
            {
                ui.Open(Ui.Pdf(Path.Combine(dir, "out.pdf"), Color.Red, Color.Blue));
                Select(ui, "listView1", 1);
                // The expected path is the temp folder, the key out_2 and the extension from
                // FormatSaveDragDrop.
                string file = Path.GetTempPath() + "out_2" + Properties.Settings.Default.FormatSaveDragDrop;
                // Deleting the file first keeps an older one from passing the check.
                File.Delete(file);
                ui.Do(() =>
                {
                    // As listView_MouseDown sets them when a drag starts.
                    typeof(MainWindow).GetField("keys_dragdrop_listview", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ui.Window, new[] { file });
                    ui.Get<ListView>("listView1").Tag = "Perenos";
                    // DragLeave on the window, with listView1's Tag set to Perenos, must write the
                    // dragged thumbnail to each path in keys_dragdrop_listview.
                    ui.Call("MainWindow_DragLeave", ui.Window, System.EventArgs.Empty);
                });
                // Image.FromFile holds the file open until the image is disposed, hence the using.
                using (var image = Image.FromFile(file))
                {
                    // The file must be a JPEG by its RawFormat and show page 2's blue in its
                    // middle.
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                    Assert.True(Ui.Near(Color.Blue, Ui.Middle(new Bitmap(image))));
                }
            }
        }
    }
}
