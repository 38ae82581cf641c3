/*
 * Builds the application's settings dialogs in code and stores the values they collect.
 * WindowEnterDPI and windowImageSize each build a form from the same parts: a label, a digits-only
 * text box named "textbox", a save/cancel button pair and two nested table panels. Their save
 * handlers find the text box by that name, check its text and pass the value to saveSettings.
 * saveSettings writes the value into the application settings, saves them and asks the MainWindow
 * given to the constructor to reload that setting. closePrintEndPage uses the same path to toggle
 * a flag without showing a form.
 */
using PDFApplication.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace PDFApplication
{
    class OtherWindow
    {
        /// <summary>
        /// Owner window that is told to reload a setting after each save in saveSettings; it also
        /// supplies the current thumbnail width that windowImageSize puts in its text box.
        /// </summary>
        MainWindow mainWindow;
        public OtherWindow(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }
        
        /// <summary>
        /// Сохранить настройку
        /// </summary>
        /// <param name="setting">Сохраняемая настройка</param>
        /// <param name="value">Сохраняемое значение</param>
        internal void saveSettings( Settings_Names setting, object value)
        {
            try
            {
                // The value must be boxed as the type the chosen setting holds: int for DPI, Size
                // for ImageListSize, bool for ClosePrintEndPage. A wrong type makes the cast
                // throw, and the catch below only writes to the console, so nothing is saved or
                // reloaded.
                switch (setting)
                {
                    case Settings_Names.DPI:
                        PDFApplication.Properties.Settings.Default.DPI_read_pdf = (int)value;
                        break;
                    case Settings_Names.ImageListSize:
                        PDFApplication.Properties.Settings.Default.ImageListSize = (Size)value;
                        break;
                    case Settings_Names.ClosePrintEndPage:
                        PDFApplication.Properties.Settings.Default.ClosePrintEndPage = (bool)value;
                        break;
                }
                // Saves every in-memory setting, then asks the main window to apply the changed
                // one; a setting not matched in the switch still reaches both calls.
                PDFApplication.Properties.Settings.Default.Save();
                mainWindow.loadSettings(setting);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
        /// <summary>
        /// Текстовое поле принимающее только числовое значение
        /// </summary>
        /// <param name="text">Текст помещаемый в поле при создании его</param>
        private TextBox getTextBoxInt(string text)
        {
            // The name "textbox" is how the save handlers find this control through Controls.Find;
            // MaxLength 6 limits typed input to six characters.
            TextBox textbox = new TextBox { Name = "textbox", TextAlign= HorizontalAlignment.Center, Dock = DockStyle.Fill, MaxLength = 6, Text = text };
            textbox.TextChanged += (object obj, EventArgs args) =>
            {
                TextBox textboxthis = (TextBox)obj;
                char[] mass = textboxthis.Text.ToArray();
                // Empty text is left alone so the user can delete everything; the save handlers
                // deal with an empty box.
                if (mass.Length == 0)
                    return;
                int indexstart = 0;
                try
                {
                    indexstart = mass[0] == '-' ? 1 : 0; //Если первое число минус то игнорируем это
                }
                catch (IndexOutOfRangeException ex)
                {
                    Console.WriteLine(ex.ToString());
                    return;
                }
                int countnull = mass.Skip(indexstart).SkipWhile(x => x == '0').Count(); //Если == 0 то мы не ввели ни одного числа, но могли ввести нули
                // Reached when only zeros follow the optional minus, e.g. "000" or a lone "-";
                // both counts then match, so the text is left as typed and the handler stops.
                if (countnull == 0)//Если не введено ни одного числа (проверка кол-ва нулей)
                    if (mass.Skip(indexstart).TakeWhile(x => x == '0').Count() == (indexstart == 1 ? mass.Length - 1 : mass.Length))
                    {
                        Console.WriteLine("В поле введены одни нули сейчас");
                        return;
                    }
                // Any other text is rebuilt without the zeros that lead after the sign, e.g.
                // "-007" becomes "-7" and "120" stays "120".
                if (countnull > 0)
                { //Если были введены нули в средине или в конце числа то ну такие удалиться
                    List<char> newmass = new List<char>();
                    if (indexstart == 1)
                        newmass.Add('-');
                    newmass.AddRange(mass.Skip(indexstart).SkipWhile(x => x == '0').ToArray()); //Пропускаем подучение первых симолов на длину введеного -, и удаляем введенные нули
                    mass = newmass.ToArray();
                    // When the rebuilt text differs, assigning it raises TextChanged again, so
                    // this handler re-enters with the new text.
                    textboxthis.Invoke(new MethodInvoker(() => { textboxthis.Text = new string(mass); })); //Вставка нового текста 
                }
                // char.IsNumber also accepts numeric characters outside 0-9, so text that passes
                // here can still fail int.Parse in the save handlers.
                if (!mass.Skip(indexstart).AsParallel().All(x => char.IsNumber(x))) //Если в текстаблице есть не цифра
                {
                    textboxthis.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show("В поле ввода допустимо вводить только цифры", Resources.MBox_Title_Предупреждение,MessageBoxButtons.OK,MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                        // Clearing raises TextChanged with empty text, which the length check at
                        // the top ends at once.
                        textboxthis.Clear();
                        textboxthis.Focus();
                        Cursor.Position = textboxthis.Location;
                    }));
                }
            };
            return textbox;
        }
        /// <summary>
        /// Кнопки с которыми у пользователя есть выбор "сохранить" и "отменить" 
        /// </summary>
        private Button[] getButtonsSaveAndCancel()
        {
            // Index 0 is save and index 1 is cancel; callers attach their Click handlers by these
            // positions.
            Button[] buttons = new Button[2];
            for (int i = 0; i < 2; ++i)
            {
                buttons[i] = new Button();
                buttons[i].TextAlign = ContentAlignment.MiddleCenter;
                buttons[i].FlatStyle = FlatStyle.System;
                buttons[i].AutoSize = true;
                buttons[i].AutoSizeMode = AutoSizeMode.GrowAndShrink;
                buttons[i].Dock = DockStyle.Fill;
            }
            buttons[0].Text = "Сохранить";
            buttons[0].Name = "btn_save";
            buttons[1].Text = "Отменить";
            buttons[1].Name = "btn_cancel";
            return buttons;
        }
        /// <summary>
        /// Кнопки "сохранить" и "отменить" для настройки DPI
        /// </summary>
        private Button[] getButtonsDPI()
        {
            Button[] buttons = getButtonsSaveAndCancel();
            buttons[0].Click += (object obj, EventArgs args) =>
            {
                // Searches the whole form recursively for the control named "textbox" and takes
                // the first match, so it relies on the text box built by getTextBoxInt being on
                // this form.
                TextBox textbox = (TextBox)((Button)obj).FindForm().Controls.Find("textbox", true).ElementAt(0); //Получаем textbox c которым работаем мы
                if (textbox.TextLength == 0)
                    return;
                try
                {
                    // The sign is dropped, so "-150" is treated as 150. Text the filter lets
                    // through but int.Parse rejects, such as a lone "-", throws and only reaches
                    // the console, leaving the form open.
                    int value = Math.Abs(int.Parse(textbox.Text));
                    if (value == 0)
                    {
                        MessageBox.Show("Введеное значение не может быть нулевым",Resources.MBox_Title_Предупреждение,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        textbox.Focus();
                        textbox.SelectAll();
                        Cursor.Position = textbox.Location;
                    }
                    else 
                        if (value < 72 || value > 300)
                        {
                            string message = "";
                            if (value < 72)
                                message = $"Новое значение ({value}) меньше 72, поэтому последующие pdf документы будут открываться в низком качестве. Вы уверены, что хотите его оставить?";
                            else 
                                if (value > 300)
                                    message = $"Новое значение ({value}) больше 300, что дает слишком большой прирост качества изображения. Вы уверены, что хотите его оставить?";
                        // Values outside 72 to 300 need confirmation: Yes saves and closes, No
                        // empties the box, and Cancel or closing the question keeps the text for
                        // editing. For example, 50 asks first and 96 saves at once.
                        switch (MessageBox.Show(message, Resources.MBox_Title_Вопрос, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                        {
                            case DialogResult.Yes:
                                    saveSettings(Settings_Names.DPI, value);
                                    ((Button)obj).FindForm().Close();
                                    break;
                            case DialogResult.No:
                                    textbox.Clear();
                                    textbox.Focus();
                                    Cursor.Position = textbox.Location;
                                    break;
                            default:
                                    textbox.Focus();
                                    Cursor.Position = textbox.Location;
                                    break;
                        }
                    }
                        else
                        {
                            // Values from 72 to 300 inclusive are saved without a question and the
                            // dialog closes.
                            saveSettings(Settings_Names.DPI, value);
                            ((Button)obj).FindForm().Close();
                        }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                }
            };
            buttons[1].Click += (object obj, EventArgs args) =>
            {
                ((Button)obj).FindForm().Close();
            };
            return buttons;
        }
        /// <summary>
        /// Окно входа и настроки величины DPI
        /// </summary>
        internal void WindowEnterDPI()
        {
            // The form is shown modeless with Show, so this method returns at once and the button
            // handlers decide when the form closes.
            Form form = new Form { Text = "DPI Настройка" }; form.MinimizeBox = form.MaximizeBox = false; form.AutoSize = true; form.AutoSizeMode = AutoSizeMode.GrowAndShrink; 
            Label label = getLabel("label", "Введите новое значение DPI для открываемых файлов типа PDF");
            // Filled in advance with the stored DPI setting.
            TextBox textbox = getTextBoxInt(PDFApplication.Properties.Settings.Default.DPI_read_pdf.ToString());

            Button[] btns = getButtonsDPI();
            TableLayoutPanel[] tables = getPannelsClassic();

            // The buttons fill the two columns of the inner table in order; the inner table
            // becomes the third row of the outer one, below the label and the text box.
            tables[1].Controls.AddRange(btns);
            tables[0].Controls.Add(label, 0, 0);
            tables[0].Controls.Add(textbox, 0, 1);
            tables[0].Controls.Add(tables[1], 0, 2);
            form.Controls.Add(tables[0]);
            form.Show();
        }
        /// <summary>
        /// Панели - которую читким способом "вкладывают" в друг друга.
        /// </summary>
        /// <returns></returns>
        private TableLayoutPanel[] getPannelsClassic()
        {
            // Returns an outer table with three rows and one column and an inner table with one
            // row and two columns for the buttons; the caller nests the inner one into the outer
            // one's third row.
            TableLayoutPanel[] tables = new TableLayoutPanel[2];
            for (int i = 0; i < 2; ++i)
            {
                tables[i] = new TableLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(3), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
            }
            tables[0].RowCount = 3; tables[0].ColumnCount = 1;
            tables[1].RowCount = 1; tables[1].ColumnCount = 2;
            tables[1].ColumnStyles.Add(new ColumnStyle()); tables[1].ColumnStyles.Add(new ColumnStyle());
            // Two percent-sized columns of 50 each split the inner table's width evenly between
            // the two buttons.
            for (int i = 0; i < tables[1].ColumnStyles.Count; ++i) //Уст сгибаемость 
            {
                tables[1].ColumnStyles[i].SizeType = SizeType.Percent;
                tables[1].ColumnStyles[i].Width = 50;
            }
            return tables;
        }
        /// <summary>
        /// Получить лейбл нужных параметров
        /// </summary>
        /// <param name="name">Имя лейбла</param>
        /// <param name="text">Текст лейбла</param>
        /// <returns></returns>
        private Label getLabel(string name, string text)
        {
            return new Label { Name = name, Text = text, TextAlign = ContentAlignment.MiddleCenter, AutoSize = true, Dock = DockStyle.Fill };
        }
        /// <summary>
        /// Окно помощи приложения
        /// </summary>
        internal void windowHelpInformation()
        {
            MessageBox.Show("Справка находится в разработке", Resources.MBox_Title_Информация, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }
        /// <summary>
        /// Сообщение о размере изображений
        /// </summary>
        internal DialogResult mbBoxImageSizeInformation(string text)
        {
            // Always an OK box; the result is returned but the callers in this class ignore it.
            return MessageBox.Show(text, Resources.MBox_Title_Информация, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }
        /// <summary>
        /// Results of the background check in windowImageSize; each is mapped to a message or a
        /// save in the UI-thread switch that follows the await.
        /// </summary>
        private enum ImageSizeButtonsError
        {
            Null,Length,LittleSize,NotNumber,Double,NUnknown,Ok,OkAbs,BigValue,SmallValue
        }
        /// <summary>
        /// Окно установки мини-изображений (размер)
        /// </summary>
        internal void windowImageSize()
        {
            Form form = new Form { Text = "Установка размера мини-изображений", AutoSize = true }; form.MaximizeBox = form.MinimizeBox = false; form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Label label = getLabel("label", "Введите значение размера мини-изображений.");
            // Filled in advance with the width of the main window's thumbnail size; only one
            // number is edited, and saving writes it as both width and height.
            TextBox textbox = getTextBoxInt(mainWindow.ImageList1Size.Width.ToString());

            TableLayoutPanel[] tables = getPannelsClassic();

            Button[] buttons = getButtonsSaveAndCancel();

            // The handler is async: the text is read on the UI thread, then parsing and sorting
            // into a result run on a pool thread via Task.Run, which fills savevalue and errortext
            // through the closure before res is returned.
            buttons[0].Click += async (object obj, EventArgs args) =>
            {
                TextBox textbox_control = (TextBox)((Button)obj).FindForm().Controls.Find("textbox", true).ElementAt(0);
                string text = textbox_control.Text;
                string errortext = "";
                // The -1 is kept only when parsing fails, and it is never saved, since only the
                // Ok, OkAbs, BigValue and SmallValue cases save, and those set the value first.
                int savevalue = -1;
                ImageSizeButtonsError res = ImageSizeButtonsError.Ok;
                res = await Task.Run(() =>
                  {
                      // Empty text gives Null, which shows a message and saves nothing.
                      if (text.Length == 0)
                          return ImageSizeButtonsError.Null;
                      try
                      {
                          // A leading '-' is accepted; a negative value is made positive and
                          // flagged so the user is told afterwards, e.g. "-120" gives OkAbs and
                          // saves 120.
                          int savenum = int.Parse(text);
                          bool minus = false;
                          if (savenum < 0)
                          {
                              savenum = Math.Abs(savenum);
                              minus = true;
                          }
                          // The value is kept before the range checks, so a confirmed question
                          // saves what was entered. After Math.Abs, only zero reaches the first
                          // branch, so 1 to 256 pass without a prompt.
                          savevalue = savenum;
                          if (savenum < 1)
                              return ImageSizeButtonsError.SmallValue;
                          if (savenum > 256)
                              return ImageSizeButtonsError.BigValue;
                          return minus ? ImageSizeButtonsError.OkAbs : ImageSizeButtonsError.Ok;
                      }
                      catch (Exception ex)
                      {
                          // Reached when int.Parse rejects the text; the checks below only pick
                          // which message to show, and they run in this order.
                          Console.WriteLine(ex.ToString());
                          errortext = ex.ToString();
                          int indexstart = text[0] == '-' ? 1 : 0; //Если первое число минус то игнорируем это
                          // One character, or a minus with one character, counts as too short,
                          // e.g. "a" or "-x" give Length.
                          if (text.Length < 2 + indexstart)
                              return ImageSizeButtonsError.Length;
                          // Any punctuation gives Double, including '.', ',' and a '-' that is not
                          // first, e.g. "1.5" or "1-2".
                          if (!text.Skip(indexstart).AsParallel().All(x => !char.IsPunctuation(x)))  //Если ввели что то с запятыми или точками
                              return ImageSizeButtonsError.Double;
                          // Other non-numeric characters give NotNumber, e.g. "1a" or "1 2".
                          if (!text.Skip(indexstart).AsParallel().All(x => char.IsNumber(x))) //Если в текстаблице есть не цифра
                              return ImageSizeButtonsError.NotNumber;
                          // Left for text made only of characters that char.IsNumber accepts but
                          // int.Parse still rejects.
                          return ImageSizeButtonsError.NUnknown;
                      }
                  });

                // After the await the continuation already runs on the UI thread, so Invoke here
                // runs the switch on that thread at once.
                textbox_control.Invoke(new MethodInvoker(() => {
                    switch (res)
                    {
                        case ImageSizeButtonsError.Null:
                            mbBoxImageSizeInformation("Вы ничего не ввели");
                            textbox_control.Focus();
                            Cursor.Position = textbox_control.Location;
                            break;
                        case ImageSizeButtonsError.Length:
                            mbBoxImageSizeInformation("Значение должно состоятель из двух и более цифр");
                            textbox_control.Focus();
                            Cursor.Position = textbox_control.Location;
                            break;
                        case ImageSizeButtonsError.LittleSize:
                            mbBoxImageSizeInformation("Значение должно быть 50 или больше");
                            textbox_control.Focus();
                            textbox_control.SelectAll();
                            Cursor.Position = textbox_control.Location;
                            break;
                        case ImageSizeButtonsError.NotNumber:
                            mbBoxImageSizeInformation("Допускается вводиться только положительные числа");
                            textbox_control.Focus();
                            textbox_control.SelectAll();
                            textbox_control.Clear();
                            Cursor.Position = textbox_control.Location;
                            break;
                        case ImageSizeButtonsError.Double:
                            mbBoxImageSizeInformation("Нельзя вводить дробные числа. Из указаного числа будут убраны все знаки пунктуации.");
                            textbox_control.Focus();
                            // Edits the captured textbox variable, which is the same control as
                            // textbox_control on this form. It drops a leading minus and every
                            // punctuation character, e.g. "-1.5" becomes "15", and saves nothing.
                            textbox.Text = new string(textbox.Text.Skip(textbox.Text[0] == '-' ? 1 : 0).Where(x => !char.IsPunctuation(x)).ToArray());
                            Cursor.Position = textbox_control.Location;
                            break;
                        case ImageSizeButtonsError.NUnknown:
                            mbBoxImageSizeInformation("Неизвестная ошибка. Проверьте введенное число и повторите попытку, если ошибка появится повторно обратитесь к разработчику приложения и предоставьте ему следующий фрагмент информации\"" + errortext + "\" .");
                            textbox_control.Focus();
                            break;
                        case ImageSizeButtonsError.Ok:
                            saveSettings(Settings_Names.ImageListSize, new Size(savevalue, savevalue));
                            textbox_control.FindForm().Close();
                            break;
                        case ImageSizeButtonsError.OkAbs:
                            // savevalue already holds the absolute value from the background step;
                            // the box is updated to show the value that will be saved before the
                            // notice appears.
                            savevalue = Math.Abs(savevalue);
                            textbox_control.Text = savevalue.ToString();
                            mbBoxImageSizeInformation("Вы ввели отрицательное число оно будет преобразовано в положительное и сохранено. Будьте внимательны в следующий раз при вводе значения");
                            saveSettings(Settings_Names.ImageListSize, new Size(savevalue, savevalue));
                            textbox_control.FindForm().Close();
                            break;
                        case ImageSizeButtonsError.BigValue:
                        case ImageSizeButtonsError.SmallValue:
                            // The default button is No. On Yes the value is saved unchanged as a
                            // square size, e.g. 0 gives Size(0,0) and 300 gives Size(300,300).
                            if (MessageBox.Show($"Установка этого значения может сделать интерфейс приложения непригодным к использованию. Желательно вводить значение между 50 и 500.\nВы слишком {(res == ImageSizeButtonsError.SmallValue ? "маленькое" : "большое")} число уверены, что хотите сохранить данное значение?", Resources.MBox_Title_Вопрос, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2)== DialogResult.Yes)
                            {
                                mbBoxImageSizeInformation("Вы подтвердили сохранение опасного параметра на свой страх и риск");
                                saveSettings(Settings_Names.ImageListSize, new Size(savevalue, savevalue));
                                textbox_control.FindForm().Close();
                            }
                            else
                            {
                                textbox_control.Focus();
                                Cursor.Position = textbox_control.Location;
                            }
                            break;
                    }
                }));
            };
            // Cancel closes the form without saving, so anything typed is discarded.
            buttons[1].Click += (object obj, EventArgs args) =>
            {
                ((Button)obj).FindForm().Close();
            };
            // Same layout as WindowEnterDPI: buttons in the inner table, then label, text box and
            // inner table as the three rows of the outer one.
            tables[1].Controls.AddRange(buttons);
            tables[0].Controls.Add(label, 0, 0);
            tables[0].Controls.Add(textbox, 0, 1);
            tables[0].Controls.Add(tables[1], 0, 2);
            form.Controls.Add(tables[0]);
            form.Show();
        }
        internal void closePrintEndPage()
        {
            // Writes the inverse of the stored flag through saveSettings, so each call flips it,
            // saves it and has the main window reload it.
            saveSettings(Settings_Names.ClosePrintEndPage, !Settings.Default.ClosePrintEndPage);
        }
    }
}
