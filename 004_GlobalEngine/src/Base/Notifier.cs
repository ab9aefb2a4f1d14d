/*
 * Subclasses call OnPropertyChanged with the name of the property they changed. Nothing is raised
 * when no handler is attached.
 */
using System.ComponentModel;

namespace GlobalEngine.Base
{
    /// <summary>
    /// Raises PropertyChanged for its subclasses.
    /// </summary>
    public abstract class Notifier : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
