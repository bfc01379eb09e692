namespace Views
{
    /// <summary>
    /// Window of the screensaver media editor (ScreensaverMediaEditViewModel); it closes when the editor does.
    /// </summary>
    public partial class EditorWindow
    {
        public EditorWindow()
        {
            InitializeComponent();
        }
    }
}
