/*
 * Prepares an update package's operations for display. The constructor copies each entry of
 * CurrentPackage.Commands.Operation into Collection in the same order and starts Descriptions as
 * an empty list. Both are ObservableCollections, so adding or removing items notifies bound views,
 * while replacing a whole list through its setter raises PropertyChanged instead.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace UpdateMELDAVIK.Models
{
    public class OperationsCollection: INotifyPropertyChanged
    {
        /// <summary>
        /// Typed as object so operations of any type can share one bound list.
        /// </summary>
        private ObservableCollection<object> _Collection;
        public ObservableCollection<object> Collection
        {
            get { return _Collection; }
            set
            {
                _Collection = value;
                OnPropertyChanged("Collection");
            }
        }
        
        
        private ObservableCollection<ViewOperation> _Descriptions;
        public ObservableCollection<ViewOperation> Descriptions
        {
            get { return _Descriptions; }
            set
            {
                _Descriptions = value;
                OnPropertyChanged("Descriptions");
            }
        }
        
        
        /// <summary>
        /// Формирует коллекцию Collection из коллекции Commands.Operation пакета обновления. Т.о. мы получаем доступ к элементам команд обновления,
        /// которые будут доступны для отображения в форме.
        /// </summary>
        public OperationsCollection(Data CurrentPackage)
        {
            // Fields are set directly, so construction raises no PropertyChanged.
            _Collection = new ObservableCollection<object>();
            _Descriptions = new ObservableCollection<ViewOperation>();
            // Walks the operations by index and keeps their order; a package with no operations
            // leaves Collection empty, and a null package throws.
            for (int i = 0; i < CurrentPackage.Commands.Operation.Count; i++)
            {
                _Collection.Add(CurrentPackage.Commands.Operation[i]);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            // Invoking the copied delegate keeps a subscriber that detaches mid-call from causing
            // a null reference.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
