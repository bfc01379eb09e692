using System;
using System.Collections.ObjectModel;

namespace SureLockWin8.Model
{
    [Serializable]
    public class KeyboardShortcutSettings
    {
        public ObservableCollection<KeyboardShortcutModel> KeyboardShortcuts = new ObservableCollection<KeyboardShortcutModel>();
    }
}
