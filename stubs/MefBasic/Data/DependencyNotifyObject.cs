// Stand-in for MefBasic's DependencyNotifyObject (MefBasic.Data): a DependencyObject with property-change
// notification and access to the application's MEF container.
using System.ComponentModel;
using System.Windows;

namespace MefBasic.Data
{
    public class DependencyNotifyObject : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The export from the bootstrapper's container; NonShared parts come new on each call.
        /// </summary>
        public T Resolve<T>()
        {
            return MefBasicBootstrapper.Current.Container.GetExportedValue<T>();
        }
    }
}
