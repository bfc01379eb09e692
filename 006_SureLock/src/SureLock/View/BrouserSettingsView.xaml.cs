using System;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Hosts a view model and hides itself when the view model is closed
/// </summary>
public class CustomInputHost : UserControl
{
    #region Constructor
    public CustomInputHost()
    {
        // DataContext is usually not set yet during construction, so the view model is looked up
        // once the control has loaded.
        this.Loaded += CustomInputHost_Loaded;
    }

    /// <summary>
    /// On Loaded Event
    /// It assigns the Dismiss Event Handler to the ViewModel data context
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CustomInputHost_Loaded(object sender, RoutedEventArgs e)
    {
        // A DataContext that is not an IViewModel gets no handler, and this host then never
        // collapses itself.
        if (DataContext is IViewModel)
        {

            (DataContext as IViewModel).AddClosed(CustomInputHost_DismissWindow);

        }
    }

    /// <summary>
    /// This event handler handling the View dismiss event
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CustomInputHost_DismissWindow(object sender, EventArgs e)
    {
        //Dismisses the View
        this.Visibility = System.Windows.Visibility.Collapsed;
    }
    #endregion
}
