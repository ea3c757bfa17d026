/*
 * A single display row for an operation, holding a status byte and a description text. Each
 * property raises PropertyChanged when set, so a bound view refreshes that row in place.
 */
using System.ComponentModel;

namespace UpdateMELDAVIK.Models
{
    public class ViewOperation: INotifyPropertyChanged
    {
        //Статус операции.
        private byte _status;
        public byte status
        {
            get { return _status; }
            set
            {
                _status = value;
                OnPropertyChanged("status");
            }
        }
        
        
        //Описание текущей операции.
        private string _description;
        public string description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged("description");
            }
        }

        /// <summary>
        /// Fills the backing fields directly, so creating a row sends no change notifications.
        /// </summary>
        public ViewOperation(byte s, string des)
        {
            _status = s;
            _description = des;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the check and the call
            // cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
