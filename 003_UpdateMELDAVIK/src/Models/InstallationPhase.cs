/*
 * Holds the installer's current stage number and a gateway flag as bindable properties, and each
 * setter raises PropertyChanged so a WPF view updates. ForceCRC runs ForceCRC.exe from the
 * executing assembly's folder, but only when isGate is true. It polls the process until it exits,
 * and Wait keeps the dispatcher working between checks. An exit code of zero is success; any other
 * code or any exception shows an error box and returns false.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Diagnostics;
using Msg = System.Windows.MessageBox;
using System.Reflection;
using System.IO;


namespace UpdateMELDAVIK.Models
{
    public class InstallationPhase : INotifyPropertyChanged
    {
        private bool _isGate;
        private int _phase;

        public bool isGate 
        {
            get { return _isGate; }
            set
            {
                _isGate = value;
                OnPropertyChanged("isGate");
            }
        }
        public int phase 
        {
            get { return _phase; }
            set
            {
                _phase = value;
                OnPropertyChanged("phase");
            }
        }

        public InstallationPhase()
        {
            // Starts at stage 0, and isGate starts false by default, so ForceCRC succeeds without
            // running anything until isGate is set.
            _phase = 0;
        }

        public Boolean ForceCRC()
        {
            try
            {
                // A non-gateway install has nothing to check and counts as success.
                if (isGate)
                {
                    string filepathFull = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string FileFullPath = filepathFull + "\\ForceCRC.exe";

                    using Process proc = new Process();
                    proc.StartInfo.FileName = FileFullPath;
                    proc.StartInfo.UseShellExecute = false;
                    proc.Start();
                    // Checks every half second until the tool finishes, so this call does not
                    // return before the exit code is known.
                    while (!proc.HasExited)
                    {
                        Wait(0.5);
                    }

                    // Only exit code 0 counts as success; for example, exit code 2 is shown in the
                    // message and returns false.
                    if (proc.ExitCode != 0)
                    {
                        Msg.Show("ForceCRC.exe завершено с кодом: " + proc.ExitCode + ".", "UpdateMELDAVIK", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        return false;
                    }
                    else
                        return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Msg.Show(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ForceCRC.exe завершено с ошибкой: \"" + ex.Message + "\".", "UpdateMELDAVIK", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
        }

        private void Wait(double seconds)
        {
            // The deadline is the current tick count in milliseconds plus the delay, so 0.5
            // seconds gives TickCount + 500.
            int ticks = System.Environment.TickCount + (int)Math.Round(seconds * 1000.0);
            while (System.Environment.TickCount < ticks)
            {
                // Each empty Background-priority call returns only after higher-priority queued
                // work has run. This lets input and rendering go on during the wait, and it needs
                // a running WPF Application.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background,
                                                      (Action)(() => { }));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The local copy keeps a subscriber that detaches after the null check from causing a
            // null call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
