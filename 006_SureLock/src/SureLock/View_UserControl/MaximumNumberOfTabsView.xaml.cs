/*
 * Code-behind for a user control that moves keyboard focus into the maximumNumberofTabs text box
 * and places the caret after its text each time the control becomes visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SureLockWin8.View_UserControl
{
    /// <summary>
    /// Interaction logic for MaximumNumberOfTabsView.xaml
    /// </summary>
    public partial class MaximumNumberOfTabsView : UserControl
    {
        #region Constructor

        public MaximumNumberOfTabsView()
        {
            this.InitializeComponent();
            IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(MaximumNumberOfTabsView_IsVisibleChanged);
        }

        private void MaximumNumberOfTabsView_IsVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged also fires when the control is hidden, so focus is only moved while
            // Visibility is Visible.
            if(Visibility == Visibility.Visible)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(maximumNumberofTabs), maximumNumberofTabs);
                // With the caret at Text.Length, for example 2 for "10", typed digits are appended
                // after the existing value.
                maximumNumberofTabs.CaretIndex = maximumNumberofTabs.Text.Length;
            }
        }


        #endregion

    }
}
