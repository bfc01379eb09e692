using System.ComponentModel;

namespace Utility.Model
{
    /// <summary>
    /// Super class for all Cloud Models.
    /// </summary>
    public abstract class ModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Event for PropertyChanged equals to null.
        /// </summary>
        #pragma warning disable 67
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
        #pragma warning restore 67

        /// <summary>
        /// Event to call Item PropertyChanged.
        /// </summary>
        /// <param name="name">name field.</param>
        protected void OnPropertyChanged(string name)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
