/*
 * A website entry with a URL, a name and a type. It carries layout values for showing the entry as
 * an icon tile and a click command for selecting it. Only the members marked XmlAttribute are
 * written to XML; size, font, selection and colour values exist only at run time. Change
 * notification comes from OnPropertyChanged on ModelBase.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Utility.Common;

namespace Utility.Model
{
    public class BlockedUrlSettingsModel : ModelBase
    {
        #region Variables
        private URLType _type;
        private string url;
        private string name;
        /// <summary>
        /// Nullable backing lets the getter return false when the value was never set.
        /// </summary>
        private bool? _errorRedirection;
        private bool? _isIdleTimeoutWebsite;

        /// <summary>
        /// -1 is the starting value until a position is assigned.
        /// </summary>
        int _position = -1;
        int _iconSize;
        double _fontSize;
        bool _selectedWebsiteProp;
        string _fontFamily;
        string _fontColor;
        #endregion

        public BlockedUrlSettingsModel()
        {
            _iconSize = 50;
            URL = "http://";
            _fontSize = 12;
            _fontFamily = "Arial";
            _fontColor = "White";
        }


        [XmlAttribute("Type")]
        public URLType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XmlAttribute("URL")]
        public string URL
        {
            get { return url; }
            set { url = value; }
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlAttribute("ErrorRedirection")]
        public bool ErrorRedirection
        {
            get { return _errorRedirection.GetValueOrDefault(); }
            set { _errorRedirection = value; }
        }
        [XmlAttribute("IsIdleTimeoutWebsite")]
        public bool IsIdleTimeoutWebsite
        {
            get { return _isIdleTimeoutWebsite.GetValueOrDefault(); }
            set { _isIdleTimeoutWebsite = value; }
        }

        [XmlIgnore]
        public bool isDummy { get { return false; } }

        [XmlIgnore]
        public int IconSize { get { return _iconSize; } set { _iconSize = value; } }


        [XmlIgnore]
        public double TotalWidth
        {
            // Scales from 60 at IconSize 50 using integer arithmetic, which truncates: IconSize 40
            // → 2400/50 = 48, IconSize 33 → 1980/50 = 39.
            get { if (IconSize == 50) return 60; else return ((IconSize * 60) / 50); }
        }
        [XmlIgnore]
        public double TotalHeight
        {
            // Same scaling from 85: IconSize 33 → 2805/50 = 56.
            get { if (IconSize == 50) return 85; else return ((IconSize * 85) / 50); }
        }

        [XmlIgnore]
        public double ImageHeight_Width
        {
            // At the default width of 60 this is 49.8.
            get { return (0.83 * TotalWidth); }
        }

        [XmlIgnore]
        public double TextHeight
        {
            // At the default height of 85 this is 35.7.
            get { return (0.42 * TotalHeight); }
        }

        [XmlIgnore]
        public string FontFamily { get { return _fontFamily; } set { _fontFamily = value; } }
        [XmlIgnore]
        public double FontSize { get { return _fontSize; } set { _fontSize = value; } }

        /// <summary>
        /// Another name for Name; reading or writing it uses the same field.
        /// </summary>
        [XmlIgnore]
        public string LabelProp { get { return Name; } set { Name = value; } }
        [XmlAttribute("Position")]
        public int Position { get { return _position; } set { _position = value; } }

        [XmlIgnore]
        public bool SelectedWebsiteProp
        {
            get { return _selectedWebsiteProp; }
            // Background is derived from this value, so a change notification is raised for both.
            set
            {
                _selectedWebsiteProp = value;
                OnPropertyChanged("SelectedWebsiteProp");
                OnPropertyChanged("Background");
            }
        }

        public event EventHandler Click;
        private RelayCommand _clickCommand;

        /// <summary>
        /// Created on first read and then reused; its delegate calls RaiseClick.
        /// </summary>
        public System.Windows.Input.ICommand ClickCommand
        {
            get
            {
                if (_clickCommand == null)
                {
                    _clickCommand = new RelayCommand(param => this.RaiseClick());
                }
                return _clickCommand;
            }
        }

        private void RaiseClick()
        {
            // Handlers receive this entry as sender and null event args.
            if (Click != null)
                Click(this, null);
        }


        [XmlIgnore]
        public string Background
        {
            get { if (SelectedWebsiteProp) return "#FF699100"; else return "#FFFFFF"; }
        }

        [XmlIgnore]
        public string FontColor { get { return _fontColor; } set { _fontColor = value; } }
    }
}
