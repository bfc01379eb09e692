using System;
using System.Windows.Input;
using System.Xml.Serialization;
using Utility.Common;
using Utility.Enum;
using Utility.Model;

namespace SureLockWin8.Model
{
    /// <summary>
    /// One blocked key combination (fields: the add dialog binds them by reference).
    /// </summary>
    [Serializable]
    public class KeyboardFilteringModel : ModelBase
    {
        public string Key;
        public ushort scanCode;
        public bool isCustomCode;
        public bool Ctrl;
        public bool Alt;
        public bool Shift;
        public bool Win;
        public int SelectedType;
        public KeyboardType Type;

        [XmlIgnore]
        public int index;

        private bool keySelected;
        private RelayCommand click;

        public event EventHandler Click;

        [XmlIgnore]
        public bool KeySelectedProp
        {
            get { return keySelected; }
            set { keySelected = value; OnPropertyChanged("KeySelectedProp"); }
        }

        public ICommand ClickCommand
        {
            get { return click ?? (click = new RelayCommand(param => { if (Click != null) Click(this, null); })); }
        }

        // The fields for the combinations list's bindings (read-only: the serializer skips them)
        public string KeyName { get { return Key; } }
        public bool CtrlKey { get { return Ctrl; } }
        public bool AltKey { get { return Alt; } }
        public bool ShiftKey { get { return Shift; } }
        public bool WinKey { get { return Win; } }
    }
}
