namespace PDFApplication
{
    /// <summary>
    /// Настройки, которые сохраняет OtherWindow и загружает MainWindow
    /// </summary>
    enum Settings_Names
    {
        All, DPI, ImageListSize, ClosePrintEndPage
    }
}
