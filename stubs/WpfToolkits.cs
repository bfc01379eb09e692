// Stand-ins for the WPF libraries that no package here serves (System.Windows.Interactivity, Xceed's Extended WPF
// Toolkit, FontAwesome.WPF): only the members that SureLock's behaviours and converters use.
using System.Windows;
using System.Windows.Controls;

namespace System.Windows.Interactivity
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject associatedObject)
        {
            AssociatedObject = (T)associatedObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }
}

namespace Xceed.Wpf.Toolkit
{
    // date/time entry box (a plain text box here)
    public class DateTimeUpDown : TextBox { }
}

namespace FontAwesome.WPF
{
    public enum FontAwesomeIcon { None }
}
