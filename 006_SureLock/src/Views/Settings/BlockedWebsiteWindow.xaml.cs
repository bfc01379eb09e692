namespace Views
{
    /// <summary>
    /// Adds or edits a blocked URL (BlockedUrlViewModel); closes when the editor reports a change.
    /// </summary>
    public partial class BlockedWebsiteWindow : DialogWindowBase
    {
        public BlockedWebsiteWindow()
        {
            InitializeComponent();
        }
    }
}
