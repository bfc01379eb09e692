using System.Collections.ObjectModel;

namespace SureLockWin8.Model
{
    /// <summary>
    /// Keyboard filtering part of the settings file (the export trims its combinations when unlicensed).
    /// The peripherals job adds the members of the combinations and the shortcuts.
    /// </summary>
    public class KeyboardFilteringSettings
    {
        public bool enableKeyboardFiltering;
        public ObservableCollection<KeyboardFilteringModel> keyboardCombinations = new ObservableCollection<KeyboardFilteringModel>();
    }

    public class KeyboardFilteringModel
    {
    }
}
