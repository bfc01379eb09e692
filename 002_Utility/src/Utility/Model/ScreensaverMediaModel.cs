using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Utility.Common;

namespace Utility.Model
{
    /// <summary>
    /// ScreenSaver Media.
    /// </summary>
    [Serializable]
    public class ScreensaverMediaModel : ModelBase
    {
        /// <summary>
        /// Media path.
        /// </summary>
        private string mediaPath;

        /// <summary>
        /// Selected media flag.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private bool selectedMediaprop;

        /// <summary>
        /// Gets or sets the Media Path prop.
        /// </summary>
        [System.Xml.Serialization.XmlElement("MediaPath")]
        public string MediaPath
        {
            get
            {
                return this.mediaPath;
            }

            set
            {
                this.mediaPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the SelectedMediaProp.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool SelectedMediaProp
        {
            get
            {
                return this.selectedMediaprop;
            }

            set
            {
                this.selectedMediaprop = value;
                // View state only: it notifies bindings but is marked XmlIgnore, so selection is
                // never saved with the media list.
                this.OnPropertyChanged("SelectedMediaProp");
            }
        }

        /// <summary>
        /// Click mouse event handler.
        /// </summary>
        public event EventHandler Click = delegate { };

        /// <summary>
        /// ClickCommand object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private RelayCommand _click;

        /// <summary>
        /// ClickCommand delegate object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ICommand ClickCommand
        {
            get
            {
                if (_click == null)
                {
                    // Built lazily on first read and cached, so every binding shares one command;
                    // the command parameter is ignored.
                    _click = new RelayCommand(param => this.OnClick());
                }

                return _click;
            }
        }

        /// <summary>
        /// Invoke on mouse click.
        /// </summary>
        private void OnClick()
        {
            if (this.Click == null)
            {
                return;
            }

            // Handlers receive null rather than EventArgs.Empty and must not dereference the args.
            this.Click(this, null);
        }
    }

    /// <summary>
    /// Media Model Base class.
    /// </summary>
    [Serializable]
    public class ScreensaverMediaModelBase
    {
        /// <summary>
        /// store media screensaver model.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ScreensaverMediaModel> screensaverMedia;

        /// <summary>
        /// Initialize ScreensaverMediaModelBase.
        /// </summary>
        public ScreensaverMediaModelBase()
        {
            // Starting with an empty collection means a new instance never exposes null; the
            // setter stores whatever it is given, including null.
            this.screensaverMedia = new System.Collections.ObjectModel.ObservableCollection<ScreensaverMediaModel>();
        }

        /// <summary>
        /// Gets or sets the screensaverMediaModel.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Media")]
        public System.Collections.ObjectModel.ObservableCollection<ScreensaverMediaModel> screensaverMediaModel
        {
            // XmlElement on a collection writes each item as a repeated Media element directly
            // under the parent, with no wrapping list element.
            get
            {
                return this.screensaverMedia;
            }

            set
            {
                this.screensaverMedia = value;
            }
        }
    }
}
