using System;
using System.Windows.Input;
using System.Xml.Serialization;
using Utility.Common;
using Utility.Model;

namespace SureLockWin8.Model
{
    /// <summary>
    /// One allowed application of the home screen (sibling of Utility.Model.WebsiteSettingsModel).
    /// </summary>
    public class ApplicationSettingsModel : ModelBase
    {
        [XmlAttribute("Label")] public string Label { get; set; }
        [XmlAttribute("ExePath")] public string ExePath { get; set; }
        [XmlAttribute("Parameter")] public string Parameter { get; set; }
        [XmlAttribute("WorkingDirectory")] public string WorkingDirectory { get; set; }
        [XmlAttribute("IconPath")] public string IconPath { get; set; }
        [XmlAttribute("Password")] public string Password { get; set; }
        [XmlAttribute("RunAsAdmin")] public bool RunAsAdmin { get; set; }
        [XmlAttribute("LaunchAtStartup")] public bool LaunchAtStarup { get; set; }
        [XmlAttribute("HideIconOnHomeScreen")] public bool HideIconOnHomeScreen { get; set; }
        [XmlAttribute("PinToTaskbar")] public bool PinToTaskbar { get; set; }
        [XmlAttribute("IsIdleTimeoutApp")] public bool IsIdleTimeoutApp { get; set; }
        [XmlAttribute("Position")] public int Position { get; set; } = -1;

        [XmlIgnore] public int IconSize { get; set; } = 50;
        [XmlIgnore] public double FontSize { get; set; } = 12;
        [XmlIgnore] public string FontFamily { get; set; }
        [XmlIgnore] public string FontColor { get; set; }
        [XmlIgnore] public bool UseSmallIcons { get; set; }
        [XmlIgnore] public bool IsPinRunning { get; set; }
        [XmlIgnore] public bool isDummy { get { return false; } }

        [XmlIgnore]
        public string ExePathProp
        {
            get { return ExePath; }
            set { ExePath = value; OnPropertyChanged("ExePathProp"); }
        }

        private bool appSelected;

        [XmlIgnore]
        public bool AppSelectedProp
        {
            get { return appSelected; }
            set { appSelected = value; OnPropertyChanged("AppSelectedProp"); }
        }

        /// <summary>
        /// Tile icon: the icon file when set, else the executable's own icon.
        /// </summary>
        [XmlIgnore]
        public object IconProp
        {
            get { return AppHelpers.LoadImageSource(string.IsNullOrWhiteSpace(IconPath) ? ExePath : IconPath); }
        }

        public event EventHandler Click;

        private RelayCommand clickCommand;

        [XmlIgnore]
        public ICommand ClickCommand
        {
            get { return clickCommand ?? (clickCommand = new RelayCommand(param => Click?.Invoke(this, EventArgs.Empty))); }
        }

        [XmlAttribute("Minimized")] public bool Minimized { get; set; }
    }
}
