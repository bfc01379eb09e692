namespace Views
{
    /// <summary>
    /// Adds an application (ApplicationEditorViewModel); closes when the editor is confirmed or cancelled.
    /// </summary>
    public partial class ApplicationSettingsWindow : DialogWindowBase
    {
        public ApplicationSettingsWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// Edits an allowed application: the add window's form, with the editor made for the selected application.
    /// </summary>
    public sealed class EditApplicationWindow : ApplicationSettingsWindow
    {
    }
}
