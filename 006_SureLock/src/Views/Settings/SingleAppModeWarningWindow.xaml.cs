using System.Windows;

namespace Views
{
    /// <summary>
    /// Asks whether to leave single application mode to add an item; its page view model (Yes, No) closes it.
    /// </summary>
    public partial class SingleAppModeWarningWindow : Window
    {
        public SingleAppModeWarningWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// The same question on the allowed applications page.
    /// </summary>
    public sealed class SingleAppModeNoteWindow : SingleAppModeWarningWindow
    {
    }
}
