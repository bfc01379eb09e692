using System.Windows;

namespace Views
{
    /// <summary>
    /// Dialog window placed at the top centre of the primary screen
    /// </summary>
    public class TopCenteredWindow : DialogWindowBase
    {
        #region Methods

        /// <summary>
        /// Example: a 1920-wide primary screen and a 600-wide window give Left 660. Top is always
        /// 45.
        /// </summary>
        public void CenterAtTop()
        {
            //Get primary screen width
            double scrWidth = SystemParameters.PrimaryScreenWidth;
            //Left
            Left = scrWidth / 2d - this.Width / 2d;
            //Top
            Top = 45d;
        }

        #endregion
    }
}
