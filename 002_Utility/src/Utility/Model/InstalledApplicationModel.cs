using System.Windows.Media;

namespace Utility.Model
{
    /// <summary>
    /// InstalledApplicationModel class.
    /// </summary>
    public class InstalledApplicationModel : ModelBase
    {
        /// <summary>
        /// _APPName field.
        /// </summary>
        private string _APPName;

        /// <summary>
        /// _APPPath field.
        /// </summary>
        private string _APPPath;

        /// <summary>
        /// _AppIcon field.
        /// </summary>
        private ImageSource _AppIcon;

        /// <summary>
        /// _Selected field.
        /// </summary>
        private bool _Selected;

        /// <summary>
        /// Gets or sets the AppName.
        /// </summary>
        public string AppName
        {
            // Name, path and icon raise no change notification, so a value changed after a bound
            // view has read it is not shown.
            get { return _APPName; }
            set { _APPName = value; }
        }

        /// <summary>
        /// Gets or sets the AppPath.
        /// </summary>
        public string AppPath
        {
            get { return _APPPath; }
            set { _APPPath = value; }
        }

        /// <summary>
        /// Gets or sets the AppIcon.
        /// </summary>
        public ImageSource AppIcon
        {
            get { return _AppIcon; }
            set { _AppIcon = value; }
        }

        /// <summary>
        /// Gets or sets the Selected property.
        /// </summary>
        public bool Selected
        {
            get
            {
                return _Selected;
            }

            set
            {
                _Selected = value;
                // Only Selected notifies; the string must match the property name exactly or bound
                // views will not refresh.
                OnPropertyChanged("Selected");
            }
        }
    }
}
