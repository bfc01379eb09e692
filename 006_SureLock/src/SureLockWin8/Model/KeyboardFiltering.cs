using System;
using System.Collections.ObjectModel;

namespace SureLockWin8.Model
{
    /// <summary>
    /// Keyboard filtering settings of the settings file: blocked key combinations and keyboard shortcuts.
    /// </summary>
    [Serializable]
    public class KeyboardFiltering
    {
        public bool enableKeyboardFiltering;
        public ObservableCollection<KeyboardFilteringModel> keyboardCombinations = new ObservableCollection<KeyboardFilteringModel>();
        public KeyboardShortcutSettings Shortcuts = new KeyboardShortcutSettings();
    }
}
