/*
 * Code-behind for a user control that moves keyboard focus into the autoImportInterval text box
 * and puts the caret after its text each time the control becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for IdleTimeoutIntervalView.xaml
    /// </summary>
    public partial class IdleTimeoutIntervalView : UserControl
    {
        #region Constructor

        public IdleTimeoutIntervalView()
        {
            this.InitializeComponent();
            IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(IdleTimeoutIntervalView_IsVisibleChanged);
        }

        private void IdleTimeoutIntervalView_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged also fires when the control is hidden, so focus is only moved while
            // Visibility is Visible.
            if (Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(autoImportInterval), autoImportInterval);
                // The caret goes to Text.Length, for example 3 for "120", so typing appends digits
                // instead of inserting them at the start.
                autoImportInterval.CaretIndex = autoImportInterval.Text.Length;
            }
        }


        #endregion

    }
}
