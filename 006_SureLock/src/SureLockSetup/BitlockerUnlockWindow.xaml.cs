using System.Windows;

namespace Views
{
    /// <summary>
    /// Unlocks a BitLocker drive (DataContext BitlockerUnlockViewModel); it closes when the drive is unlocked or on Cancel.
    /// </summary>
    public partial class BitlockerUnlockWindow : Window
    {
        public BitlockerUnlockWindow()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => ((BitlockerUnlockViewModel)e.NewValue).Unlocked += (s, a) => Close();
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((BitlockerUnlockViewModel)DataContext).PasswordChanged.Execute(null);
        }
    }
}
