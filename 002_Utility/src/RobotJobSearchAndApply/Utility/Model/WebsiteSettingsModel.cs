/*
 * Holds one website entry, whose XML attributes are read and written by XmlSerializer, together
 * with XmlIgnore display values for drawing the entry as an icon tile. The tile's width, height,
 * image and text sizes are all derived from IconSize. Selecting the entry changes its Background
 * color and raises change notifications through OnPropertyChanged, inherited from ModelBase.
 * ClickCommand forwards an invocation to the Click event.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Utility.Common;
using Utility.Enum;

namespace Utility.Model
{
    public class WebsiteSettingsModel:ModelBase
    {
        #region Properties
        [XmlAttribute("Type")]
        public URLType Type { get; set; }
        [XmlAttribute("URL")]
        public String URL { get; set; }
        [XmlAttribute("Name")]
        public String Name { get; set; }
        [XmlAttribute("AllowSubDomains")]
        public Boolean AllowSubDomains { get; set; }
        [XmlAttribute("AllowOnlyThis")]
        public Boolean AllowOnlyThis { get; set; }
        [XmlAttribute("StartingURL")]
        public Boolean StartingURL { get; set; }
        [XmlAttribute("HideURL")]
        public Boolean HideURL { get; set; }
        [XmlAttribute("ErrorRedirection")]
        public Boolean ErrorRedirection { get; set; }
        [XmlAttribute("Icon")]
        public IconType Icon { get; set; }
        [XmlAttribute("IconPath")]
        public string IconPath { get; set; }

        [XmlAttribute("IsIdleTimeoutWebsite")]
        public bool IsIdleTimeoutWebsite { get; set; }

        [XmlAttribute("Password")]
        public String Password { get; set; }
        [XmlIgnore]
        public bool isDummy { get { return false; } }

        #region New Properties

        /// <summary>
        /// Stays -1 unless it is assigned or a Position attribute is read.
        /// </summary>
        int position = -1;
        [XmlAttribute("Position")]
        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        int iconSize = 50;
        [XmlIgnore]
        public int IconSize
        {
            get { return iconSize; }
            set
            {
                iconSize = value;
            }
        }

        [XmlIgnore]
        public double TotalWidth
        {
            get
            {
                // The formula gives 60 for a size of 50 as well. Elsewhere the product is divided
                // as an int before the cast, so fractions are cut off: IconSize 64 gives 3840 / 50
                // = 76, not 76.8.
                if (IconSize == 50) return 60;
                return (double)(IconSize * 60 / 50);

            }
        }

        [XmlIgnore]
        public double TotalHeight
        {
            get
            {
                // Integer division as in TotalWidth: IconSize 64 gives 5440 / 50 = 108.
                if (IconSize == 50) return 85;
                return (double)(IconSize * 85 / 50);
            }
        }

        [XmlIgnore]
        public double ImageHeight_Width
        {
            get
            {
                // The image side is 0.83 of the tile width: 0.83 × 60 = 49.8 at the default size.
                double y = 0.83;
                return y * TotalWidth;
            }
        }

        [XmlIgnore]
        public double TextHeight
        {
            get
            {
                // The text area is 0.42 of the tile height: 0.42 × 85 = 35.7 at the default size.
                double x = 0.42;
                return x * TotalHeight;
            }
        }

        String fontFamily = "Lucida Sans Unicode";
        [XmlIgnore]
        public String FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }


        double fontSize = 12;
        [XmlIgnore]
        public Double FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        object iconProp;
        [XmlIgnore]
        public ImageSource IconProp
        {
            get
            {
                // With no icon assigned, each read builds a new BitmapImage from the relative path
                // instead of caching one.
                if (iconProp == null)
                    return new BitmapImage(new Uri("/images/Download.png", UriKind.RelativeOrAbsolute));
                return (ImageSource)iconProp;
            }

            set
            {
                iconProp = value;
                OnPropertyChanged("IconProp");
            }
        }

        /// <summary>
        /// An alias of Name that shares its storage and raises no change notification of its own.
        /// </summary>
        [XmlIgnore]
        public String LabelProp
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }

        #endregion

        #endregion


        #region Constructor

        public WebsiteSettingsModel()
        {
            // XmlSerializer runs this constructor before it reads attributes, so an entry without
            // AllowSubDomains gets true and one without URL gets an empty string.
            AllowSubDomains = true;
            URL = "";
        }
        #endregion
        #region Other Poperties

        #region Selected Website
        [XmlIgnore]
        public bool SelectedWebsiteProp
        {
            get
            {
                return selectedWebsite;
            }
            set
            {
                selectedWebsite = value;
                OnPropertyChanged("SelectedWebsiteProp");
                // Background is computed from the selection, so bindings to it are told to re-read
                // the color.
                OnPropertyChanged("Background");
            }
        }
        bool selectedWebsite = false;
        #endregion


        #region Background

        [XmlIgnore]
        public string Background
        {
            get
            {
                // The two colors are ARGB hex strings, one for the selected state and one for the
                // unselected state.
                if (SelectedWebsiteProp)
                {
                    return "#FF699100";
                }
                else
                {
                    return "#FFE6E7E9";
                }

            }
        }
        #endregion

        #region Font Color
        string fontColor = "#0047E7";

        [XmlIgnore]
        public string FontColor
        {
            get { return fontColor; }
            set { fontColor = value; }
        }

        #endregion

        #endregion

        #region Command and Events

        public event EventHandler Click;

        RelayCommand clickCommand;




        public ICommand ClickCommand
        {
            get
            {
                if (clickCommand == null)
                {
                    // The command is created on first read and then reused. Its parameter is
                    // ignored.
                    clickCommand = new RelayCommand(param => ClickCommand_Handler());
                }
                return clickCommand;
            }
        }

        private void ClickCommand_Handler( )
        {
            // Nothing happens when there are no subscribers. Subscribers receive a null EventArgs.
            if (Click != null)
            {
                Click(this, null);
            }
        }

        #endregion



       
    }
}
