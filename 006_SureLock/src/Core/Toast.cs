/// <summary>
/// Shows a short message in Utility's toast window.
/// </summary>
public static class Toast
{
    public static void ShowToast(string message)
    {
        new Utility.Windows.ToastView(message).Show();
    }
}
