using System.ComponentModel;

namespace IXRALIN.ViewModel.Common
{
    /// <summary>
    /// Base of every model and view model: raises PropertyChanged for the property named.
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
