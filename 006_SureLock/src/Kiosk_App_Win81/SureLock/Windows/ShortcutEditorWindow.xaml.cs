namespace Views
{
    /// <summary>
    /// Adds or edits a keyboard shortcut (DataContext KeyboardShortcutEditViewModel; DialogWindowBase closes it on Closed).
    /// </summary>
    public partial class ShortcutEditorWindow
    {
        public ShortcutEditorWindow()
        {
            InitializeComponent();
        }
    }
}
