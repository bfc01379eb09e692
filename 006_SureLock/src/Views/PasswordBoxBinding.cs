/*
 * Lets a PasswordBox's Password take part in data binding through attached properties, since
 * Password itself is not a dependency property. Setting the bind flag hooks the box's
 * PasswordChanged event. Typing then copies Password into the bound-password property, and a new
 * bound value coming from the source is written back into the box. A private per-box updating flag
 * marks the writes that start in the box, so they are not pushed back into it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Views
{
    internal sealed class PasswordBoxBinding
    {
        /// <summary>
        /// The bindable password string, empty by default; every change runs
        /// OnBoundPasswordChanged.
        /// </summary>
        public static readonly DependencyProperty BoundPasswordProperty = DependencyProperty.RegisterAttached(StringTable.rq(-586912699), typeof(string), typeof(PasswordBoxBinding), new PropertyMetadata((object)string.Empty, new PropertyChangedCallback(OnBoundPasswordChanged)));

        public static readonly DependencyProperty BindPasswordProperty = DependencyProperty.RegisterAttached(StringTable.rq(-586912687), typeof(bool), typeof(PasswordBoxBinding), new PropertyMetadata((object)false, new PropertyChangedCallback(OnBindPasswordChanged)));

        /// <summary>
        /// Private guard that is true only while HandlePasswordChanged copies the box's text
        /// outward.
        /// </summary>
        private static readonly DependencyProperty UpdatingPasswordProperty = DependencyProperty.RegisterAttached(StringTable.rq(-586912644), typeof(bool), typeof(PasswordBoxBinding), new PropertyMetadata((object)false));

        private static void OnBoundPasswordChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            PasswordBox passwordBox = target as PasswordBox;
            // Does nothing unless the bind flag is set on the element.
            if (target == null || !GetBindPassword(target))
            {
                return;
            }
            // Detaching before the assignment and reattaching after it means setting Password
            // below does not re-enter HandlePasswordChanged. It also leaves exactly one
            // subscription, even if the handler was not attached yet.
            passwordBox.PasswordChanged -= new RoutedEventHandler(HandlePasswordChanged);
            string newPassword = (string)args.NewValue;
            // Skipped when the change started in the box itself, so the box is not rewritten with
            // its own value.
            if (!GetUpdatingPassword(passwordBox))
            {
                passwordBox.Password = newPassword;
            }
            passwordBox.PasswordChanged += new RoutedEventHandler(HandlePasswordChanged);
        }

        private static void OnBindPasswordChanged(DependencyObject target, DependencyPropertyChangedEventArgs args)
        {
            PasswordBox passwordBox = target as PasswordBox;
            if (passwordBox == null)
            {
                return;
            }
            bool wasBound = (bool)args.OldValue;
            bool needToBind = (bool)args.NewValue;
            // The callback runs only when the value really changes, so removing on true-to-false
            // and adding on false-to-true keeps at most one handler per box.
            if (wasBound)
            {
                passwordBox.PasswordChanged -= new RoutedEventHandler(HandlePasswordChanged);
            }
            if (needToBind)
            {
                passwordBox.PasswordChanged += new RoutedEventHandler(HandlePasswordChanged);
            }
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs args)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            // The guard around this write makes OnBoundPasswordChanged skip assigning Password
            // back. It must be cleared afterwards, or later values from the source would be
            // ignored.
            SetUpdatingPassword(passwordBox, true);
            SetBoundPassword(passwordBox, passwordBox.Password);
            SetUpdatingPassword(passwordBox, false);
        }

        public static void SetBindPassword(DependencyObject target, bool value)
        {
            target.SetValue(BindPasswordProperty, (object)value);
        }

        public static bool GetBindPassword(DependencyObject target)
        {
            return (bool)target.GetValue(BindPasswordProperty);
        }

        public static string GetBoundPassword(DependencyObject target)
        {
            return (string)target.GetValue(BoundPasswordProperty);
        }

        public static void SetBoundPassword(DependencyObject target, string value)
        {
            target.SetValue(BoundPasswordProperty, (object)value);
        }

        private static bool GetUpdatingPassword(DependencyObject target)
        {
            return (bool)target.GetValue(UpdatingPasswordProperty);
        }

        private static void SetUpdatingPassword(DependencyObject target, bool value)
        {
            target.SetValue(UpdatingPasswordProperty, (object)value);
        }
    }
}
