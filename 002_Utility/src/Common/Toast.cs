using System.Windows;
using Utility.Windows;

namespace Utility.Common
{
    /// <summary>
    /// Shows the toast message (ToastView) and the zoom level (ZoomView), one window of each at a time.
    /// </summary>
    public static class Toast
    {
        private static ToastView toastView;

        private static ZoomView zoomView;

        public static void ShowToast(string message)
        {
            if (toastView != null)
            {
                toastView.ShowMessage(message);
                return;
            }
            toastView = new ToastView(message);
            toastView.Closed += (o, e) => toastView = null;
            toastView.Show();
        }

        public static void ShowZoomLevel(string zoomLevel, Window parent)
        {
            if (zoomView != null)
            {
                zoomView.ShowMessage(zoomLevel);
                return;
            }
            zoomView = new ZoomView(zoomLevel, parent);
            zoomView.Closed += (o, e) => zoomView = null;
            zoomView.Show();
        }

        public static void PositionZoomLevel()
        {
            if (zoomView != null)
            {
                zoomView.PositionMessage();
            }
        }
    }
}
