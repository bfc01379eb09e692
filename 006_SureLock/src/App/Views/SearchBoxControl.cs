/*
 * WPF user control that, each time it becomes visible, gives its search input focus within its
 * focus scope and moves the caret to the end of any existing text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace App.Views
{
    public sealed partial class SearchBoxControl : UserControl
    {
        public SearchBoxControl()
        {
            InitializeComponent();
            IsVisibleChanged += delegate(object e, DependencyPropertyChangedEventArgs x)
            {
                // IsVisibleChanged also fires when the control is hidden, so this check limits the
                // work to the case where it becomes visible.
                if (base.Visibility == Visibility.Visible)
                {
                    FocusManager.SetFocusedElement(FocusManager.GetFocusScope(SearchInput), SearchInput);
                    SearchInput.CaretIndex = SearchInput.Text.Length;
                }
            };
        }
    }
}
