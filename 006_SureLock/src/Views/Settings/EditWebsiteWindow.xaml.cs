namespace Views
{
    /// <summary>
    /// Adds or edits an allowed website (WebsiteEditorViewModel); closes when the editor completes.
    /// </summary>
    public partial class EditWebsiteWindow : DialogWindowBase
    {
        public EditWebsiteWindow()
        {
            InitializeComponent();
        }
    }
}
