/*
 * Wraps one update package as a bindable model for display. The constructor copies the package's
 * target, update, description, office and first four contact numbers into backing fields without
 * raising change events. Getters turn stored codes into display text, and TargetVersion reads the
 * installed version from the local machine registry on every read. UpdateVersion resets
 * TargetVersion to the original target code and raises PropertyChanged, so a bound view reads the
 * registry again.
 */
using System;
using System.ComponentModel;

namespace UpdateMELDAVIK.Models
{
    public class Information : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the original target code. No property setter writes it, so UpdateVersion can
        /// restore the code after _TargetVersion is overwritten.
        /// </summary>
        private string TargetComplex;
        private string _Target;
        /// <summary>
        /// Starts equal to the target code, and the getter uses it as a lookup key. Any other text
        /// stored here is shown exactly as stored.
        /// </summary>
        public string _TargetVersion;
        private string _Update;
        private string _Description;
        private string _Office;
        private string _Number_1;
        private string _Number_2;
        private string _Number_3;
        private string _Number_4;

        public String Target
        {
            // Only the three known codes are mapped to display names. Any other value is returned
            // unchanged.
            get => _Target == "GATE" ? "ПТК \"Шлюз\"" : _Target == "PKS" ? "ПК \"Связь\"" : _Target == "PKV" ? "Комплекс взаимодействия" : _Target;
            set { _Target = value; OnPropertyChanged("Target"); }
        }
        
        public String TargetVersion
        {
            // The registry key is opened on every read, so a refresh shows the current installed
            // version. PKS and PKV read the same key; a product not installed yet shows no number.
            get => _TargetVersion == "GATE" ? "Текущая версия " + ReadVersion("Software\\VELVERO\\ITS_GATE\\Options\\GATE") : _TargetVersion == "PKS" ? "Текущая версия " + ReadVersion("Software\\VELVERO\\ITS_PKS\\Options\\Client") : _TargetVersion == "PKV" ? "Текущая версия " + ReadVersion("Software\\VELVERO\\ITS_PKS\\Options\\Client") : _TargetVersion;
            set { _TargetVersion = value; OnPropertyChanged("TargetVersion"); }
        }

        /// <summary>
        /// Reads UpdateVersion under the local machine key and closes the key; null when either is missing.
        /// </summary>
        private static string ReadVersion(string path)
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
                return key?.GetValue("UpdateVersion")?.ToString();
        }

        public String Update
        {
            // The four status texts are returned as they are. Any other value gets a prefix, so
            // "2.1" becomes "Обновление 2.1".
            get => _Update == "Успешно установлено" ? _Update : _Update == "Установлено с ошибками" ? _Update : _Update == "Не установлено" ? _Update : _Update == "Установка" ? _Update : "Обновление " + _Update;
            set { _Update = value; OnPropertyChanged("Update"); }
        }

        public String Description
        {
            get { return _Description; }
            set { _Description = value; OnPropertyChanged("Description"); }
        }

        public String Office
        {
            get { return _Office; }
            set { _Office = value; OnPropertyChanged("Office"); }
        }

        public String Number_1
        {
            get { return _Number_1; }
            set { _Number_1 = value; OnPropertyChanged("Number_1"); }
        }

        public String Number_2
        {
            get { return _Number_2; }
            set { _Number_2 = value; OnPropertyChanged("Number_2"); }
        }

        public String Number_3
        {
            get { return _Number_3; }
            set { _Number_3 = value; OnPropertyChanged("Number_3"); }
        }

        public String Number_4
        {
            get { return _Number_4; }
            set { _Number_4 = value; OnPropertyChanged("Number_4"); }
        }


        /// <summary>
        /// Reads contact entries 0 to 3, so Contacts.number needs at least four items.
        /// </summary>
        public Information(Data CurrentPackage)
        {
            _Target = CurrentPackage.target;
            TargetComplex = CurrentPackage.target;
            _TargetVersion = CurrentPackage.target;
            _Update = CurrentPackage.update;
            _Description = CurrentPackage.description;
            _Office = CurrentPackage.office;
            _Number_1 = CurrentPackage.Contacts.number[0];
            _Number_2 = CurrentPackage.Contacts.number[1];
            _Number_3 = CurrentPackage.Contacts.number[2];
            _Number_4 = CurrentPackage.Contacts.number[3];
        }

        public void UpdateVersion()
        {
            // The event is raised even when the value does not change, which makes WPF read the
            // getter and the registry again.
            TargetVersion = TargetComplex;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
