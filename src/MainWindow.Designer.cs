namespace PDFApplication
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    partial class MainWindow
    {
        System.ComponentModel.IContainer components;
        TableLayoutPanel tableLayoutPanel1;
        MenuStrip menuStrip1;
        StatusStrip statusStrip1;
        SplitContainer splitContainer1;
        PictureBox pictureBox1;
        ToolStripMenuItem файлToolStripMenuItem;
        ToolStripMenuItem открытьToolStripMenuItem;
        ToolStripMenuItem добавитьКТекущемуToolStripMenuItem;
        ToolStripMenuItem сохранитьToolStripMenuItem;
        ToolStripMenuItem pDFToolStripMenuItem;
        ToolStripMenuItem jPGToolStripMenuItem;
        SplitContainer splitContainer2;
        ListView listView1;
        ListView listView2;
        ImageList imageList1;
        internal ToolStripProgressBar toolStripProgressBar1LoadFile;
        ToolStripStatusLabel toolStripStatusLabel1Выбор;
        ToolStripStatusLabel toolStripStatusLabel2Отображен;
        ToolStripMenuItem настройкиToolStripMenuItem;
        ToolStripMenuItem pDFToolStripMenuItem1;
        ToolStripMenuItem пикселейНаДюймToolStripMenuItem;
        ToolStripMenuItem справкаToolStripMenuItem;
        ToolStripMenuItem оПрограммеToolStripMenuItem1;
        ToolStripMenuItem размерПревьюToolStripMenuItem;
        ToolStripMenuItem справкаToolStripMenuItem1;
        ToolStripMenuItem вебсайтРазработчикаToolStripMenuItem;
        ToolStripMenuItem написатьПисьмоРазработчикуToolStripMenuItem;
        ToolStripMenuItem печатьToolStripMenuItem;
        ToolStripMenuItem печатьToolStripMenuItem1;
        ToolStripMenuItem закрытьОкноПечатиПослеПечатиToolStripMenuItem;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.listView1 = new System.Windows.Forms.ListView();
            this.listView2 = new System.Windows.Forms.ListView();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.файлToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.открытьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.добавитьКТекущемуToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.сохранитьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.jPGToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.печатьToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.настройкиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pDFToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.пикселейНаДюймToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.размерПревьюToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.печатьToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.закрытьОкноПечатиПослеПечатиToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.справкаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.оПрограммеToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.вебсайтРазработчикаToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.справкаToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.написатьПисьмоРазработчикуToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar1LoadFile = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripStatusLabel1Выбор = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel2Отображен = new System.Windows.Forms.ToolStripStatusLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 27);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.pictureBox1);
            this.splitContainer1.Size = new System.Drawing.Size(996, 393);
            this.splitContainer1.SplitterDistance = 332;
            this.splitContainer1.TabIndex = 2;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.listView1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.listView2);
            this.splitContainer2.Size = new System.Drawing.Size(332, 393);
            this.splitContainer2.SplitterDistance = 260;
            this.splitContainer2.TabIndex = 0;
            // 
            // listView1
            // 
            this.listView1.AllowDrop = true;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.LargeImageList = this.imageList1;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(332, 260);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView_DragDrop);
            this.listView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_DragEnter);
            this.listView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView_KeyUp);
            this.listView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.listView_MouseClick);
            this.listView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
            // 
            // listView2
            // 
            this.listView2.AllowDrop = true;
            this.listView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView2.LargeImageList = this.imageList1;
            this.listView2.Location = new System.Drawing.Point(0, 0);
            this.listView2.Name = "listView2";
            this.listView2.Size = new System.Drawing.Size(332, 129);
            this.listView2.TabIndex = 0;
            this.listView2.UseCompatibleStateImageBehavior = false;
            this.listView2.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            this.listView2.DragDrop += new System.Windows.Forms.DragEventHandler(this.listView_DragDrop);
            this.listView2.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_DragEnter);
            this.listView2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView_KeyUp);
            this.listView2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listView_MouseDown);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(660, 393);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Tag = "+";
            this.pictureBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.pictureBox1_DragDrop);
            this.pictureBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.listView_DragEnter);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.menuStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.statusStrip1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(1002, 445);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.файлToolStripMenuItem,
            this.настройкиToolStripMenuItem,
            this.справкаToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1002, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // файлToolStripMenuItem
            // 
            this.файлToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.открытьToolStripMenuItem,
            this.добавитьКТекущемуToolStripMenuItem,
            this.сохранитьToolStripMenuItem,
            this.печатьToolStripMenuItem});
            this.файлToolStripMenuItem.Name = "файлToolStripMenuItem";
            this.файлToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.файлToolStripMenuItem.Text = "Файл";
            // 
            // открытьToolStripMenuItem
            // 
            this.открытьToolStripMenuItem.Name = "открытьToolStripMenuItem";
            this.открытьToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.открытьToolStripMenuItem.Text = "Открыть";
            this.открытьToolStripMenuItem.Click += new System.EventHandler(this.открытьToolStripMenuItem_Click);
            // 
            // добавитьКТекущемуToolStripMenuItem
            // 
            this.добавитьКТекущемуToolStripMenuItem.Enabled = false;
            this.добавитьКТекущемуToolStripMenuItem.Name = "добавитьКТекущемуToolStripMenuItem";
            this.добавитьКТекущемуToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.добавитьКТекущемуToolStripMenuItem.Text = "Добавить к текущему";
            this.добавитьКТекущемуToolStripMenuItem.Click += new System.EventHandler(this.добавитьКТекущемуToolStripMenuItem_Click);
            // 
            // сохранитьToolStripMenuItem
            // 
            this.сохранитьToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pDFToolStripMenuItem,
            this.jPGToolStripMenuItem});
            this.сохранитьToolStripMenuItem.Enabled = false;
            this.сохранитьToolStripMenuItem.Name = "сохранитьToolStripMenuItem";
            this.сохранитьToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.сохранитьToolStripMenuItem.Text = "Сохранить как";
            // 
            // pDFToolStripMenuItem
            // 
            this.pDFToolStripMenuItem.Enabled = false;
            this.pDFToolStripMenuItem.Name = "pDFToolStripMenuItem";
            this.pDFToolStripMenuItem.Size = new System.Drawing.Size(95, 22);
            this.pDFToolStripMenuItem.Text = "PDF";
            this.pDFToolStripMenuItem.Click += new System.EventHandler(this.pDFToolStripMenuItem_Click);
            // 
            // jPGToolStripMenuItem
            // 
            this.jPGToolStripMenuItem.Enabled = false;
            this.jPGToolStripMenuItem.Name = "jPGToolStripMenuItem";
            this.jPGToolStripMenuItem.Size = new System.Drawing.Size(95, 22);
            this.jPGToolStripMenuItem.Text = "JPG";
            this.jPGToolStripMenuItem.Click += new System.EventHandler(this.jPGToolStripMenuItem_Click);
            // 
            // печатьToolStripMenuItem
            // 
            this.печатьToolStripMenuItem.Enabled = false;
            this.печатьToolStripMenuItem.Name = "печатьToolStripMenuItem";
            this.печатьToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.печатьToolStripMenuItem.Text = "Печать";
            this.печатьToolStripMenuItem.Click += new System.EventHandler(this.печатьToolStripMenuItem_Click);
            // 
            // настройкиToolStripMenuItem
            // 
            this.настройкиToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.pDFToolStripMenuItem1,
            this.размерПревьюToolStripMenuItem,
            this.печатьToolStripMenuItem1});
            this.настройкиToolStripMenuItem.Name = "настройкиToolStripMenuItem";
            this.настройкиToolStripMenuItem.Size = new System.Drawing.Size(79, 20);
            this.настройкиToolStripMenuItem.Text = "Настройки";
            // 
            // pDFToolStripMenuItem1
            // 
            this.pDFToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.пикселейНаДюймToolStripMenuItem});
            this.pDFToolStripMenuItem1.Name = "pDFToolStripMenuItem1";
            this.pDFToolStripMenuItem1.Size = new System.Drawing.Size(159, 22);
            this.pDFToolStripMenuItem1.Text = "PDF";
            // 
            // пикселейНаДюймToolStripMenuItem
            // 
            this.пикселейНаДюймToolStripMenuItem.Name = "пикселейНаДюймToolStripMenuItem";
            this.пикселейНаДюймToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.пикселейНаДюймToolStripMenuItem.Text = "Пикселей на дюйм";
            this.пикселейНаДюймToolStripMenuItem.Click += new System.EventHandler(this.пикселейНаДюймToolStripMenuItem_Click);
            // 
            // размерПревьюToolStripMenuItem
            // 
            this.размерПревьюToolStripMenuItem.Name = "размерПревьюToolStripMenuItem";
            this.размерПревьюToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.размерПревьюToolStripMenuItem.Text = "Размер превью";
            this.размерПревьюToolStripMenuItem.Click += new System.EventHandler(this.размерПревьюToolStripMenuItem_Click);
            // 
            // печатьToolStripMenuItem1
            // 
            this.печатьToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.закрытьОкноПечатиПослеПечатиToolStripMenuItem});
            this.печатьToolStripMenuItem1.Name = "печатьToolStripMenuItem1";
            this.печатьToolStripMenuItem1.Size = new System.Drawing.Size(159, 22);
            this.печатьToolStripMenuItem1.Text = "Печать";
            // 
            // закрытьОкноПечатиПослеПечатиToolStripMenuItem
            // 
            this.закрытьОкноПечатиПослеПечатиToolStripMenuItem.Name = "закрытьОкноПечатиПослеПечатиToolStripMenuItem";
            this.закрытьОкноПечатиПослеПечатиToolStripMenuItem.Size = new System.Drawing.Size(268, 22);
            this.закрытьОкноПечатиПослеПечатиToolStripMenuItem.Text = "Закрыть окно печати после печати";
            this.закрытьОкноПечатиПослеПечатиToolStripMenuItem.Click += new System.EventHandler(this.закрытьОкноПечатиПослеПечатиToolStripMenuItem_Click);
            // 
            // справкаToolStripMenuItem
            // 
            this.справкаToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.оПрограммеToolStripMenuItem1,
            this.вебсайтРазработчикаToolStripMenuItem,
            this.справкаToolStripMenuItem1,
            this.написатьПисьмоРазработчикуToolStripMenuItem});
            this.справкаToolStripMenuItem.Name = "справкаToolStripMenuItem";
            this.справкаToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
            this.справкаToolStripMenuItem.Text = "Справка";
            // 
            // оПрограммеToolStripMenuItem1
            // 
            this.оПрограммеToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("оПрограммеToolStripMenuItem1.Image")));
            this.оПрограммеToolStripMenuItem1.Name = "оПрограммеToolStripMenuItem1";
            this.оПрограммеToolStripMenuItem1.Size = new System.Drawing.Size(250, 22);
            this.оПрограммеToolStripMenuItem1.Text = "О программе";
            this.оПрограммеToolStripMenuItem1.Click += new System.EventHandler(this.оПрограммеToolStripMenuItem_Click);
            // 
            // вебсайтРазработчикаToolStripMenuItem
            // 
            this.вебсайтРазработчикаToolStripMenuItem.Image = global::PDFApplication.Properties.Resources.Логотип_вект2р;
            this.вебсайтРазработчикаToolStripMenuItem.Name = "вебсайтРазработчикаToolStripMenuItem";
            this.вебсайтРазработчикаToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.вебсайтРазработчикаToolStripMenuItem.Text = "Веб-сайт разработчика";
            this.вебсайтРазработчикаToolStripMenuItem.Click += new System.EventHandler(this.вебсайтРазработчикаToolStripMenuItem_Click);
            // 
            // справкаToolStripMenuItem1
            // 
            this.справкаToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("справкаToolStripMenuItem1.Image")));
            this.справкаToolStripMenuItem1.Name = "справкаToolStripMenuItem1";
            this.справкаToolStripMenuItem1.Size = new System.Drawing.Size(250, 22);
            this.справкаToolStripMenuItem1.Text = "Справка";
            this.справкаToolStripMenuItem1.Click += new System.EventHandler(this.справкаToolStripMenuItem_Click);
            // 
            // написатьПисьмоРазработчикуToolStripMenuItem
            // 
            this.написатьПисьмоРазработчикуToolStripMenuItem.Name = "написатьПисьмоРазработчикуToolStripMenuItem";
            this.написатьПисьмоРазработчикуToolStripMenuItem.Size = new System.Drawing.Size(250, 22);
            this.написатьПисьмоРазработчикуToolStripMenuItem.Text = "Написать письмо разработчику";
            this.написатьПисьмоРазработчикуToolStripMenuItem.Click += new System.EventHandler(this.написатьПисьмоРазработчикуToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1LoadFile,
            this.toolStripStatusLabel1Выбор,
            this.toolStripStatusLabel2Отображен});
            this.statusStrip1.Location = new System.Drawing.Point(0, 423);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1002, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripProgressBar1LoadFile
            // 
            this.toolStripProgressBar1LoadFile.Name = "toolStripProgressBar1LoadFile";
            this.toolStripProgressBar1LoadFile.Size = new System.Drawing.Size(100, 16);
            // 
            // toolStripStatusLabel1Выбор
            // 
            this.toolStripStatusLabel1Выбор.Name = "toolStripStatusLabel1Выбор";
            this.toolStripStatusLabel1Выбор.Size = new System.Drawing.Size(90, 17);
            this.toolStripStatusLabel1Выбор.Text = "Выбарно 0 из 0";
            this.toolStripStatusLabel1Выбор.Visible = false;
            // 
            // toolStripStatusLabel2Отображен
            // 
            this.toolStripStatusLabel2Отображен.Name = "toolStripStatusLabel2Отображен";
            this.toolStripStatusLabel2Отображен.Size = new System.Drawing.Size(70, 17);
            this.toolStripStatusLabel2Отображен.Text = "Отображен";
            this.toolStripStatusLabel2Отображен.Visible = false;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = global::PDFApplication.Properties.Settings.Default.ImageListSize;
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // MainWindow
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1002, 445);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MainWindow";
            this.Text = "PDF-Galvotra-Application";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.DragLeave += new System.EventHandler(this.MainWindow_DragLeave);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        void hideProgressBar()
        {
            this.toolStripProgressBar1LoadFile.Visible = false;
            this.toolStripProgressBar1LoadFile.Value = 0;
        }
    }
}
