using System;
using System.Windows.Input;
using System.Xml.Serialization;
using Utility;
using Utility.Common;
using Utility.Enum;
using Utility.Model;

namespace SureLockWin8.Model
{
    [Serializable]
    public class KeyboardShortcutModel : ModelBase
    {
        /// <summary>
        /// Keyborad Key Display Name
        /// </summary>
        private string _key;
        /// <summary>
        /// Windows Scan Code for Key
        /// </summary>
        private ushort _scanCode;
        /// <summary>
        /// Is ScanCode Custom Code
        /// </summary>
        private bool _customCode;
        /// <summary>
        /// Application to which the shortcut is applied
        /// </summary>
        private int _application;
        /// <summary>
        /// Keyboard Modifier key
        /// </summary>
        private KeyboardModifiers _keyboardModifier;
        /// <summary>
        /// This Key is selected or not
        /// </summary>
        private bool _keySelected;

        /// <summary>
        /// Constructor
        /// </summary>
        public KeyboardShortcutModel()
        {
            // XmlSerializer runs this constructor, so Application stays -1 unless the XML supplies
            // a value.
            Application = -1;
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key
        {
            get { return _key; }
            set
            {
                _key = value;
                OnPropertyChanged("Key");
            }
        }

        /// <summary>
        /// Gets or sets the scan code.
        /// </summary>
        /// <value>
        /// The scan code.
        /// </value>
        public ushort ScanCode
        {
            get { return _scanCode; }
            // ScanCode, CustomCode and Application do not raise PropertyChanged, so a bound view
            // does not refresh when they change.
            set { _scanCode = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [custom code].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [custom code]; otherwise, <c>false</c>.
        /// </value>
        public bool CustomCode
        {
            get { return _customCode; }
            set { _customCode = value; }
        }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public int Application
        {
            get { return _application; }
            set { _application = value; }
        }

        /// <summary>
        /// Gets or sets the keyboard modifiers.
        /// </summary>
        /// <value>
        /// The keyboard modifier.
        /// </value>
        public KeyboardModifiers KeyboardModifier
        {
            get { return _keyboardModifier; }
            set
            {
                _keyboardModifier = value;
                OnPropertyChanged("KeyboardModifier");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="KeyboardShortcutModel"/> is key selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if key selected; otherwise, <c>false</c>.
        /// </value>
        private bool KeySelected
        {
            // This property is private, and ApplicationProp and KeySelectedProp carry XmlIgnore,
            // so the XML serializer never writes the selection state or ApplicationProp. A loaded
            // shortcut always starts unselected.
            get { return _keySelected; }
            set { _keySelected = value; }
        }

        /// <summary>
        /// Gets the background.
        /// </summary>
        /// <value>
        /// The background.
        /// </value>
        [XmlIgnore]
        public string Background
        {
            get { return KeySelectedProp ? "Blue" : "Gray"; }
        }

        /// <summary>
        /// Occurs when [click].
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Gets the click command.
        /// </summary>
        /// <value>
        /// The click command.
        /// </value>
        public ICommand ClickCommand
        {
            // The command is created once on first access, so every binding shares one instance.
            // The command parameter is ignored.
            get { return _click ?? (_click = new RelayCommand(param => { OnClick(); })); }
        }

        /// <summary>
        /// Called when [click].
        /// </summary>
        private void OnClick()
        {
            // With no subscribers, Click is null and the click does nothing.
            if (Click != null)
            {
                // Handlers receive null event args and must not read them.
                Click(this, null);
            }
        }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        [XmlIgnore]
        public string ApplicationProp { get { return _applicationProp; } set { _applicationProp = value; OnPropertyChanged("ApplicationProp"); } }

        /// <summary>
        /// Gets or sets the key selected.
        /// </summary>
        /// <value>
        /// The key selected.
        /// </value>
        [XmlIgnore]
        public bool KeySelectedProp { get { return KeySelected; } set { KeySelected = value; OnPropertyChanged("KeySelectedProp"); OnPropertyChanged("Background"); } }

        private RelayCommand _click;
        private string _applicationProp;

    }
}
