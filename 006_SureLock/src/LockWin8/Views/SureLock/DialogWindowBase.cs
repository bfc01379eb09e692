/*
 * Base window for dialogs that close themselves when their view model reports completion. It also
 * has helpers that set the width to 80% of the screen and center the window.
 */
using System;
using System.Windows;

namespace Views
{
    public class DialogWindowBase : Window
    {
        public DialogWindowBase()
        {
            Loaded += (sender, args) =>
            {
                // A null DataContext, or one that is not an IViewModel, is never hooked, so the
                // window stays open until something else closes it.
                if (DataContext is IViewModel)
                {
                    var viewModel = DataContext as IViewModel;
                    viewModel.AddCompletedListener(OnCompleted);
                }
            };
        }

        public void Layout()
        {
            SetWidth();
            CenterOnScreen();
        }

        private void SetWidth()
        {
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            Width = 0.8 * screenWidth;
        }

        public void CenterOnScreen()
        {
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            // Uses the current Width and Height, so Layout sets the width first: a 1366-wide
            // screen gives Width 1092.8 and Left 136.6.
            Left = (screenWidth - Width) / 2;
            Top = (screenHeight - Height) / 2;
        }

        private void OnCompleted(object sender, EventArgs e)
        {
            // Invoke runs the close on the UI thread, whatever thread raises completion.
            Application.Current.Dispatcher.Invoke(new Action(CloseWindow));
        }

        private void CloseWindow()
        {
            Close();
        }
    }
}
