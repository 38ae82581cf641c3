/*
 * Builds and shows a modal dialog in which the user writes a subject, a formatted message and a
 * list of attached files, then mails them with an exception's text over SMTP.
 * windowSendMailDevelop moves itself onto mainWindow's UI thread, gets each control from a helper
 * factory and lays them out in one seven-row column. getAttachPanel returns its outer panel
 * together with the ListView inside it, so the send button's handler can read the attachment
 * paths. The send handler captures the subject box, body box, list view and exception, and reads
 * them only when the button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net.Mail;
using System.Net;

namespace PDFApplication
{
    class DevelopConnect
    {
        /// <summary>
        /// Owner window of the dialog; its thread is the one the dialog is built and shown on.
        /// </summary>
        private MainWindow mainWindow;

        public DevelopConnect(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }

        /// <summary>
        /// The text of ex_outlook ends up at the end of the mail body, after whatever the user
        /// typed.
        /// </summary>
        internal void windowSendMailDevelop(String email_Develop, Exception ex_outlook)
        {
            // The dialog is built on mainWindow's thread too: a context menu built on another
            // thread does not open under Mono.
            if (mainWindow.InvokeRequired)
            {
                // Invoke is synchronous, so this call returns only after the re-entered call on
                // the UI thread has shown and closed the dialog.
                mainWindow.Invoke((MethodInvoker)delegate { windowSendMailDevelop(email_Develop, ex_outlook); });
                return;
            }
            Form form = new Form();
            form.Text = "Написать письмо разрабочтику";
            form.Icon = Properties.Resources.nitro;
            form.AutoSize = true;
            form.AutoSizeMode = AutoSizeMode.GrowOnly;
            
            Label[] labels = getLabels();
            TextBox textbox = getTextBox();
            RichTextBox richtextbox = getRichTextBox();

            // The array order is fixed by getAttachPanel: index 0 is the layout panel and index 1
            // is the ListView, which the casts below rely on.
            Control[] listview_panel = getAttachPanel();

            TableLayoutPanel attach_panel = (TableLayoutPanel)listview_panel[0];
            ListView attachlistview = (ListView)listview_panel[1];
            
            // The button is created after the other controls because its click handler captures
            // them and reads their contents only at click time.
            Button buttonSend = getButtonSend(textbox, richtextbox, ex_outlook, attachlistview);

            TableLayoutPanel panel = new TableLayoutPanel();
            panel.ColumnCount = 1;
            panel.RowCount = 7;
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowOnly;
            panel.Dock = DockStyle.Fill;

            panel.Controls.Add(labels[0], 0, 0);
            panel.Controls.Add(textbox, 0, 1);
            panel.Controls.Add(labels[1], 0, 2);
            panel.Controls.Add(richtextbox, 0, 3);
            panel.Controls.Add(labels[2], 0, 4);
            panel.Controls.Add(attach_panel, 0, 5);
            panel.Controls.Add(buttonSend, 0, 6);


            // RowStyles starts empty, so one style per row has to be added before the indexed
            // assignments below can work.
            for (int i = 0; i < 7; i++)
                panel.RowStyles.Add(new RowStyle());
            for (int i = 0; i < 3; i++)
                panel.RowStyles[i].SizeType = SizeType.AutoSize;
            for (int i = 4; i < 7; i++)
                panel.RowStyles[i].SizeType = SizeType.AutoSize;
            // Row 3 holds the rich text box and is the only percentage row, so it takes the space
            // left over after the auto-sized rows and grows with the form.
            panel.RowStyles[3].SizeType = SizeType.Percent;
            panel.RowStyles[3].Height = 70;


            form.Controls.Add(panel);

            // This runs on mainWindow's thread, so a caller on another thread waits in the Invoke
            // above until the dialog is closed.
            form.ShowDialog(mainWindow);
            // A form shown with ShowDialog is hidden rather than disposed when it closes, so it is
            // released explicitly here.
            form.Dispose();
        }

        private RichTextBox getRichTextBox()
        {
            RichTextBox richtextbox = new RichTextBox();
            richtextbox.Name = "richtextbox";
            richtextbox.Multiline = true;
            richtextbox.ScrollBars = RichTextBoxScrollBars.Both;
            richtextbox.AutoWordSelection = true;
            richtextbox.WordWrap = true;
            richtextbox.Dock = DockStyle.Fill;
            // Keeps whatever minimum width the box has and forces a minimum height of 100 pixels.
            richtextbox.MinimumSize = new Size(richtextbox.MinimumSize.Width, 100);
            // A maximum size of 0 by 0 places no upper limit on the size.
            richtextbox.MaximumSize = new System.Drawing.Size(0, 0);

            ContextMenuStrip context_menu = new ContextMenuStrip();

            context_menu.Items.Add("Вырезать", null, delegate(object obj, EventArgs args) {
                if (richtextbox.SelectedText.Length > 0)
                {
                    // The selection is copied as RTF, so fonts and colours survive a paste into
                    // another rich text control.
                    Clipboard.SetText(richtextbox.SelectedRtf, TextDataFormat.Rtf);
                    // Only the selection is replaced, so the rest keeps its fonts and colours.
                    richtextbox.SelectedText = "";
                }
            });
            context_menu.Items.Add("Копировать", null, delegate(object obj, EventArgs args) {
                if (richtextbox.SelectedText.Length > 0)
                    Clipboard.SetText(richtextbox.SelectedRtf, TextDataFormat.Rtf);
            });
            context_menu.Items.Add("Вставить", null, delegate(object obj, EventArgs args) {
                richtextbox.Paste();
            });
            context_menu.Items.Add("Шрифт", null, delegate (object obj, EventArgs args) {
                FontDialog fontdialog = new FontDialog();
                fontdialog.ShowColor = true;
                // The dialog opens on the box's own font when nothing is selected, otherwise on
                // the font of the selection.
                fontdialog.Font = richtextbox.SelectionLength == 0 ? 
                                    richtextbox.Font : 
                                    richtextbox.SelectionFont;
                fontdialog.Color = richtextbox.SelectionColor;
                if (fontdialog.ShowDialog() == DialogResult.OK)
                {
                    richtextbox.SelectionColor = fontdialog.Color;
                    // With no selection, the whole box's font changes, and SelectionFont then sets
                    // the font for text typed at the caret.
                    if (richtextbox.SelectionLength == 0)
                        richtextbox.Font = fontdialog.Font;
                    richtextbox.SelectionFont = fontdialog.Font;
                }
            });


            richtextbox.ContextMenuStrip = context_menu;

            return richtextbox;
        }
        private Label[] getLabels()
        {
            // The three labels are placed in rows 0, 2 and 4 of the dialog, in this array order.
            Label[] labels = new Label[3];
            for (int i = 0; i < 3; i++)
            {
                labels[i] = new Label();
                labels[i].Name = "label" + i;
                labels[i].TextAlign = ContentAlignment.MiddleCenter;
                labels[i].AutoSize = true;
                labels[i].Dock = DockStyle.Fill;
            }
            labels[0].Text = "Заголовок сообщения";
            labels[1].Text = "Текст сообщения";
            labels[2].Text = "Вложения";

            return labels;
        }
        private TextBox getTextBox()
        {
            TextBox textbox = new TextBox();
            textbox.Name = "textbox";
            textbox.TextAlign = HorizontalAlignment.Center;
            textbox.Dock = DockStyle.Fill;
            return textbox;
        }
        private Button getButtonSend(TextBox textbox, RichTextBox richtextbox, Exception ex_outlook, ListView listview)
        {
            Button button = new Button();
            button.Text = "Отправить";
            button.TextAlign = ContentAlignment.MiddleCenter;
            button.FlatStyle = FlatStyle.System;
            button.AutoSize = true;
            button.Dock = DockStyle.Fill;
            // A height of 30 caps the button's height, while a width of 0 leaves the width
            // unlimited.
            button.MaximumSize = new System.Drawing.Size(0, 30);

            button.Click += new EventHandler(async delegate (object obj, EventArgs args)
            {
                MailMessage mail = new MailMessage();
                // The sender address is the login resource with a fixed domain appended.
                mail.From = new MailAddress(PDFApplication.Properties.Resources.Email_App_login + "@yandex.ru");
                mail.To.Add(Properties.Resources.Email_Develop);
                // An empty subject falls back to "Заголовок" followed directly by the current date
                // and time, with no space between them.
                mail.Subject = textbox.TextLength > 0 ? textbox.Text : "Заголовок" + DateTime.Now.ToString();
                // Only the plain Text of the rich box is sent, as plain text, so its formatting is
                // not carried over. ex_outlook must not be null, or ToString throws here.
                mail.Body = richtextbox.Text + "\n" + ex_outlook.ToString();
                mail.IsBodyHtml = false;

                // ImageKey holds the full file path set in getAttachPanel, and the item's text is
                // only the bare file name. Items with an empty key are skipped.
                foreach (ListViewItem item in listview.Items)
                    if (!string.IsNullOrEmpty(item.ImageKey))
                        mail.Attachments.Add(new Attachment(item.ImageKey));

                // The server name comes from the application settings, and the port is fixed at
                // 25.
                SmtpClient smtp = new SmtpClient(Properties.Settings.Default.SmtpServer, 25);
                smtp.EnableSsl = true;
                String email_login = Properties.Resources.Email_App_login;
                // The password sent is the UTF-8 bytes of the resource string hashed with MD5 and
                // rendered as lowercase hex with no separators. For example, BitConverter output
                // "0A-1B" becomes "0a1b".
                String email_password_hash =
                            BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Properties.Resources.Email_Password_password)))
                            .Replace("-", "").ToLower();
                smtp.Credentials = new NetworkCredential(email_login, email_password_hash);
                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;

                // Each click builds and sends its own message, so the button can send more than
                // once. A failed send is shown to the user.
                try
                {
                    // Awaiting keeps the UI thread free while the mail is sent. The handler is an
                    // async void delegate, so only this try block catches send errors.
                    await smtp.SendMailAsync(mail);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString(), Properties.Resources.MBox_Title_Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }
                finally
                {
                    // Releases the file streams opened by the attachments, and the connection.
                    mail.Dispose();
                    smtp.Dispose();
                }

            });
            return button;
        }
        private Control[] getAttachPanel()
        {
            TableLayoutPanel panel = new TableLayoutPanel();
            panel.ColumnCount = 2;
            panel.RowCount = 1;
            panel.AutoSize = true;
            panel.AutoSizeMode = AutoSizeMode.GrowOnly;
            panel.Dock = DockStyle.Fill;

            TableLayoutPanel button_panel = new TableLayoutPanel();
            button_panel.ColumnCount = 1;
            button_panel.RowCount = 2;
            button_panel.AutoSize = true;
            button_panel.AutoSizeMode = AutoSizeMode.GrowOnly;
            button_panel.Dock = DockStyle.Fill;

            ListView attachlistview = new ListView();
            attachlistview.View = View.LargeIcon;
            attachlistview.Name = "attachview";
            attachlistview.Dock = DockStyle.Fill;

            ImageList imagelist = new ImageList();
            attachlistview.LargeImageList = imagelist;

            OpenFileDialog open = new OpenFileDialog();
            // FileOk runs when the user confirms the open dialog. Each chosen file adds an item
            // whose text is the file name without its folder and whose image key is the full path.
            // That key both links the item to its icon and carries the path used for the
            // attachment.
            open.FileOk += delegate (object obj1, CancelEventArgs args1) {
                for(int i = 0, length = open.FileNames.Length; i < length; i++)
                {
                    attachlistview.Items.Add(open.SafeFileNames[i], open.FileNames[i]);
                    try
                    {
                        // If the icon cannot be extracted, the item stays in the list without an
                        // icon and the error is only written to the console.
                        imagelist.Images.Add(open.FileNames[i], System.Drawing.Icon.ExtractAssociatedIcon(open.FileNames[i]));
                    }
                    catch (Exception ex)
                    { Console.WriteLine(ex); }

                }
            };

            // The first button ("+") opens the file dialog, and the second ("-") removes the
            // selected attachments.
            Button[] buttions = new Button[2];
            for(int i = 0; i < 2; i++)
            {
                buttions[i] = new Button();
                buttions[i].Name = "btn_attach" + i;
                buttions[i].TextAlign = ContentAlignment.MiddleCenter;
                buttions[i].AutoSize = true;
                buttions[i].AutoSizeMode = AutoSizeMode.GrowOnly;
                buttions[i].Dock = DockStyle.Fill;
                // The buttons are limited to 50 pixels wide, and a height of 0 leaves their height
                // unlimited.
                buttions[i].MaximumSize = new System.Drawing.Size(50, 0);
            }
            buttions[0].Text = "+";
            buttions[1].Text = "-";

            buttions[0].Click += new EventHandler(delegate (object obj, EventArgs args) {
                open.ShowDialog();
            });
            buttions[1].Click += new EventHandler(delegate (object obj, EventArgs args) {

                if (attachlistview.SelectedItems.Count == 0)
                    return;

                // The selected items are copied out first, because removing an item from Items
                // also changes SelectedItems while it is being walked.
                ListViewItem[] items = new ListViewItem[attachlistview.SelectedItems.Count];

                for (int i = 0; i < items.Length; i++)
                    items[i] = attachlistview.SelectedItems[i];

                for (int i = 0; i < items.Length; i++)
                    attachlistview.Items.Remove(items[i]);
            });

            for(int i = 0; i < 2; i++)
            {
                button_panel.Controls.Add(buttions[i], 0, i);
                button_panel.RowStyles.Add(new RowStyle());
            }
            // Both button rows share the panel's height equally, at 50 percent each.
            for(int i = 0; i < 2; i++)
            {
                button_panel.RowStyles[i].SizeType = SizeType.Percent;
                button_panel.RowStyles[i].Height = 50;
            }

            panel.Controls.Add(attachlistview, 0, 0);
            panel.Controls.Add(button_panel, 1, 0);
            panel.ColumnStyles.Add(new ColumnStyle());
            panel.ColumnStyles.Add(new ColumnStyle());
            // The list view column takes all the width not used by the auto-sized button column.
            panel.ColumnStyles[0].SizeType = SizeType.Percent;
            panel.ColumnStyles[0].Width = 100;
            panel.ColumnStyles[1].SizeType = SizeType.AutoSize;

            // The order here is the contract with windowSendMailDevelop, which casts index 0 to
            // the panel and index 1 to the list view.
            return new Control[] { panel, attachlistview };
        }
    }
}
