/*
 * Lets a PasswordBox's Password take part in data binding through attached properties. Setting
 * BindPassword to true hooks the box's PasswordChanged event, and that handler copies each typed
 * password into BoundPassword. When a binding changes BoundPassword, the new value is written back
 * into Password. A private UpdatingPassword flag, raised only while the copy from the box runs,
 * stops that copy from echoing back. The handler is removed before each write-back and added again
 * afterwards, so the programmatic write does not re-enter it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Markup;
using System.CodeDom.Compiler;

namespace KioskShell {
    internal sealed class PasswordBoxBehavior {
        /// <summary>
        /// Holds the string mirrored from the box. Its default is empty, and every change runs
        /// OnBoundPasswordChanged.
        /// </summary>
        public static readonly DependencyProperty BoundPasswordProperty = DependencyProperty.RegisterAttached(ResourceKeys.rl(2096566499), typeof(string), typeof(PasswordBoxBehavior), new PropertyMetadata((object)string.Empty, new PropertyChangedCallback(OnBoundPasswordChanged)));

        public static readonly DependencyProperty BindPasswordProperty = DependencyProperty.RegisterAttached(ResourceKeys.rl(2096566423), typeof(bool), typeof(PasswordBoxBehavior), new PropertyMetadata((object)false, new PropertyChangedCallback(OnBindPasswordChanged)));

        /// <summary>
        /// True only between the two SetUpdatingPassword calls in HandlePasswordChanged, which
        /// marks changes that came from the box itself.
        /// </summary>
        private static readonly DependencyProperty UpdatingPasswordProperty = DependencyProperty.RegisterAttached(ResourceKeys.rl(2096566410), typeof(bool), typeof(PasswordBoxBehavior), new PropertyMetadata((object)false));

        private static void OnBoundPasswordChanged(DependencyObject target, DependencyPropertyChangedEventArgs args) {
            PasswordBox passwordBox = target as PasswordBox;
            if (target == null || !GetBindPassword(target)) {
                return;
            }
            passwordBox.PasswordChanged -= new RoutedEventHandler(HandlePasswordChanged);
            string text = (string)args.NewValue;
            // When the change came from typing, Password already holds this text, so writing it
            // again is skipped.
            if (!GetUpdatingPassword(passwordBox))
                passwordBox.Password = text;
            // Removing first and then adding keeps at most one handler attached, even if this
            // method runs repeatedly.
            passwordBox.PasswordChanged += new RoutedEventHandler(HandlePasswordChanged);
        }

        private static void OnBindPasswordChanged(DependencyObject target, DependencyPropertyChangedEventArgs args) {
            var passwordBox = target as PasswordBox;
            if (passwordBox == null) return;

            bool wasBound = (bool)args.OldValue;
            bool isBound = (bool)args.NewValue;
            // The old and new flag values decide detach and attach, so toggling from true to false
            // unsubscribes the box.
            if (wasBound) {
                passwordBox.PasswordChanged -= new RoutedEventHandler(HandlePasswordChanged);
            }
            if (isBound)
                passwordBox.PasswordChanged += new RoutedEventHandler(HandlePasswordChanged);
        }

        private static void HandlePasswordChanged(object sender, RoutedEventArgs args) {
            PasswordBox passwordBox = sender as PasswordBox;
            SetUpdatingPassword(passwordBox, true);
            SetBoundPassword(passwordBox, passwordBox.Password);
            SetUpdatingPassword(passwordBox, false);
        }

        public static void SetBindPassword(DependencyObject target, bool value) {
            target.SetValue(BindPasswordProperty, value);
        }

        public static bool GetBindPassword(DependencyObject target) {
            return (bool)(target.GetValue(BindPasswordProperty));
        }

        public static string GetBoundPassword(DependencyObject target) {
            return (string)target.GetValue(BoundPasswordProperty);
        }

        public static void SetBoundPassword(DependencyObject target, string value) {
            target.SetValue(BoundPasswordProperty, value);
        }

        private static bool GetUpdatingPassword(DependencyObject target) {
            return (bool)(target.GetValue(UpdatingPasswordProperty));
        }

        private static void SetUpdatingPassword(DependencyObject target, bool value) {
            target.SetValue(UpdatingPasswordProperty, value);
        }
    }
}
