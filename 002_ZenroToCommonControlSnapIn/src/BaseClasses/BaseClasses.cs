/*
 * Tracks and controls external programs for the console. WorkerBase finds a program's process
 * asynchronously, starts it, and raises Started, Stopped and Updated as the tracked Process
 * changes; ExtensionBase finds it by file name and can kill it. HandlerBase adds a timer that
 * polls the CurrentState value under RegKey and combines it with whether the process is alive into
 * State, raising StateChanged. Stop, suspend and resume requests are posted to the window handle
 * the program stores in the registry, and each public Async method runs its operation through
 * AsyncExecute after an optional delay in milliseconds.
 */
using System;
using System.Diagnostics;
using System.Timers;
using System.Windows.Forms;
using Microsoft.Win32;
using ZenroTo.Core.Multithreading;
using ZenroTo.Core.Event;
using ZenroTo.Core.WMI;
using ZenroTo.Wrapper.Native;
using ZenroTo.Wrapper.WinApi;
using ZenroTo.Common.ControlSnapIn.Properties;
using Timer = System.Timers.Timer;

namespace ZenroTo.Common.ControlSnapIn.BaseClasses
{
    public abstract class WorkerBase
    {
        public event EventHandler Started;

        private void OnStarted()
        {
            Logging.Instance.WriteInformation(string.Format(Resources.EventLogRun, Name, GetFullRunPathWithParam()));

            if (Started != null)
            {
                Started(this, new EventArgs());
            }
        }

        public event EventHandler Stopped;

        /// <summary>
        /// Raised from the Exited handler attached in OnUpdated, so it fires when the tracked
        /// process ends, not when a stop is requested.
        /// </summary>
        private void OnStopped()
        {
            Logging.Instance.WriteInformation(string.Format(Resources.EventLogStop, Name, GetFullRunPathWithParam()));

            if (Stopped != null)
            {
                Stopped(this, new EventArgs());
            }
        }

        protected event EventHandler Updated;

        /// <summary>
        /// Runs whenever InnerProcess changes to a different value. For a live process it enables
        /// Exited events, so that the exit raises Updated and then Stopped. Updated is copied
        /// first, so the null check and the call use the same list.
        /// </summary>
        private void OnUpdated()
        {
            var updated = Updated;

            if (InnerProcess != null && !InnerProcess.HasExited)
            {
                InnerProcess.EnableRaisingEvents = true;
                InnerProcess.Exited += (sender, args) => OnUpdated();
                InnerProcess.Exited += (sender, args) => OnStopped();
            }

            if (updated != null)
            {
                updated(this, new EventArgs());
            }
        }

        /// <summary>
        /// A null regKey leaves RegKey unset. InitFields and Refresh run from this base
        /// constructor, so in derived classes the field initializers have run but the constructor
        /// bodies have not.
        /// </summary>
        protected WorkerBase(RegistryKey regKey, string keyName, string basePath)
        {
            if (regKey != null)
            {
                RegKey = regKey;
            }

            BasePath = basePath;

            InitFields(RegKey, keyName);

            Refresh();
        }

        /// <summary>
        /// Обновление информации о процессе
        /// </summary>
        public virtual void Refresh()
        {
            // The lookup is asynchronous, so InnerProcess can still be null right after
            // construction or after this call returns; the callback's assignment raises Updated
            // only if the value changes.
            ProcessWmi.AsyncGetProcessByCmdLine(GetFullPath(), Arguments,
                process => InnerProcess = process);
        }

        /// <summary>
        /// Each read refreshes the cached Process. Once it has exited, the read clears it through
        /// the setter, which raises Updated, so callers see null for a finished program. The field
        /// is read once, since another thread may clear it meanwhile.
        /// </summary>
        protected Process InnerProcess
        {
            get
            {
                var process = _process;

                if (process != null)
                {
                    process.Refresh();

                    if (process.HasExited)
                    {
                        InnerProcess = null;
                    }
                }

                return _process;
            }
            set
            {
                // The lock is reentrant, so handlers that read InnerProcess on the same thread do
                // not deadlock.
                lock (this)
                {
                    if (value != _process)
                    {
                        _process = value;
                        OnUpdated();
                    }
                }
            }
        }

        public string Name { get; set; }

        protected string FileName { get; set; }

        protected string BasePath { get; private set; }

        public virtual string Arguments
        {
            get { return _arguments; }
            // Only spaces are trimmed; tabs and line breaks remain.
            set { _arguments = value.Trim(' '); }
        }

        public string Description { get; set; }

        protected RegistryKey RegKey;
        protected abstract void InitFields(RegistryKey regKey, string keyName);

        /// <summary>
        /// Trailing backslashes are removed before joining: BasePath bin\ and FileName app.exe give
        /// bin\app.exe.
        /// </summary>
        public string GetFullPath()
        {
            return string.Format(@"{0}\{1}", BasePath.TrimEnd('\\'), FileName);
        }

        public string GetFullRunPathWithParam()
        {
            // The path is quoted only when arguments follow: bin\app.exe with -v gives
            // "bin\app.exe" -v, and empty arguments give the bare path.
            return Arguments == string.Empty ? GetFullPath() : string.Format("\"{0}\" {1}", GetFullPath(), Arguments);
        }

        private volatile Process _process;
        private string _arguments;

        protected void SetOnTop()
        {
            WindowsNative.SetForegroundWindow(InnerProcess.MainWindowHandle);
        }

        protected virtual ProcessStartInfo GetProcessStartInfo()
        {
            return new ProcessStartInfo
                       {
                           FileName = GetFullPath(),
                           Arguments = Arguments,
                           WorkingDirectory = BasePath,
                           UseShellExecute = false,
                           WindowStyle = ProcessWindowStyle.Normal
                       };
        }

        /// <summary>
        /// Reads InnerProcess once, so the null test and the HasExited test use the same object.
        /// </summary>
        protected bool IsRunning()
        {
            var process = InnerProcess;
            return process != null && !process.HasExited;
        }

        /// <summary>
        /// Асинхронный запуск обработчика
        /// </summary>
        /// <param name="timeout">Задержка до запуска, мС.</param>
        public void RunAsync(int timeout = 0)
        {
            AsyncExecute.ExecuteAsync(Run, timeout);
        }

        /// <summary>
        /// Запуск обработчика.
        /// </summary>
        protected virtual bool Run()
        {
            // A running program is not started again. Its main window is brought to the
            // foreground, and the method returns false.
            if (!IsRunning())
            {
                try
                {
                    // Assigning the process hooks its exit and raises Updated before Started. If
                    // Process.Start throws, nothing is assigned and the error is logged with
                    // Description and the path.
                    InnerProcess = Process.Start(GetProcessStartInfo());
                    OnStarted();

                    return true;
                }
                catch(Exception exception)
                {
                    Logging.Instance.Put(exception, new [] { string.Format("{0}\n{1}", Description, GetFullPath()) });
                    return false;
                }
            }
            else
            {
                SetOnTop();
                return false;
            }
        }
    }

    public abstract class ExtensionBase : WorkerBase
    {
        protected ExtensionBase(RegistryKey regKey, string keyName, string basePath)
            : base(regKey, keyName, basePath)
        {
        }

        public override void Refresh()
        {
            // Matches a launched process by file name alone, whatever its arguments.
            ProcessWmi.AsyncGetLaunchedProcessByName(FileName, null, process => InnerProcess = process);
        }

        /// <summary>
        /// Завершает внешний процесс.
        /// </summary>
        public bool Close()
        {
            // Returns true only if a live process was killed. No stop request is sent first.
            var p = InnerProcess;
            if (p != null && !p.HasExited)
            {
                p.Kill();
                return true;
            }
            return false;
        }
    }

    public abstract class HandlerBase : WorkerBase
    {
        /// <summary>
        /// This overload attaches no timer, registry or update handlers, and the initializer's
        /// timer stays disabled, so State is not recomputed here.
        /// </summary>
        protected HandlerBase(RegistryKey regKey, string keyName, string basePath, bool serviceRun) :
            base(regKey, keyName, basePath)
        {
        }

        protected HandlerBase(RegistryKey regKey, string keyName, string basePath) :
            base(regKey, keyName, basePath)
        {
            _updateTimer = new Timer
                                   {
                                       AutoReset = true,
                                       Interval = Settings.Default.UpdateIntervalMs
                                   };

            // Until the first tick RegState is still Unknown, so a live, responding process shows
            // as Unknown at first.
            UpdateState();

            RegStateChanged += (sender, args) => UpdateState();
            Updated += (sender, args) => UpdateState();

            _updateTimer.Elapsed +=
                (sender, args) =>
                    {
                        // Subscribers to UpdateTimerTicked run before the registry is read. No
                        // SynchronizingObject is set, so this handler and the change events it
                        // triggers run on thread-pool threads.
                        OnUpdateTimerTicked();

                        // A missing value reads as Unknown. RegStateChanged fires only when the
                        // value differs, so the following UpdateState still catches an exited or
                        // unresponsive process when the registry value has not changed.
                        RegState = (HandlerState) RegKey.GetValue(Resources.RegKey_CurrentState, HandlerState.Unknown);
                        UpdateState();
                    };

            _updateTimer.Enabled = true;
        }

        private void UpdateState()
        {
            lock (this)
            {
                State = GetCurrentState();
            }
        }

        public abstract bool SaveFields();

        public enum RunType
        {
            Manual = 0x0,
            Auto = 0x2
        }

        public event EventHandler StateChanged;

        private void OnStateChanged()
        {
            if (StateChanged != null)
            {
                StateChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Состояние процесса (Unknown, Working, Error, Initialization, Suspended, Waiting, Останов)
        /// </summary>
        public HandlerState State
        {
            get { return _state; }
            // StateChanged is raised inside the lock, only on an actual change, and on the thread
            // that set the value.
            set
            {
                lock (this)
                {
                    if (value != _state)
                    {
                        _state = value;
                        OnStateChanged();
                    }
                }
            }
        }

        public event EventHandler AutoRunModeChanged;

        protected void OnRunModeChanged()
        {
            if (AutoRunModeChanged != null)
            {
                AutoRunModeChanged(this, new EventArgs());
            }
        }

        public event EventHandler StartViewChanged;

        protected void OnStartViewChanged()
        {
            if (StartViewChanged != null)
            {
                StartViewChanged(this, new EventArgs());
            }
        }

        public event EventHandler ShowViewChanged;

        protected void OnShowViewChanged()
        {
            if (ShowViewChanged != null)
            {
                ShowViewChanged(this, new EventArgs());
            }
        }

        public event EventHandler RegStateChanged;

        public void OnRegStateChanged()
        {
            if (RegStateChanged != null)
            {
                RegStateChanged(this, new EventArgs());
            }
        }

        protected event EventHandler UpdateTimerTicked;

        private void OnUpdateTimerTicked()
        {
            if (UpdateTimerTicked != null)
            {
                UpdateTimerTicked(this, new EventArgs());
            }
        }

        /// <summary>
        /// The last registry value read by the timer. It counts in GetCurrentState only while the
        /// process is alive and responding.
        /// </summary>
        private HandlerState RegState
        {
            get { return _regState; }
            set
            {
                lock (this)
                {
                    if (value != _regState)
                    {
                        _regState = value;
                        OnRegStateChanged();
                    }
                }
            }
        }

        public RunType RunMode
        {
            get { return _runMode; }
            set
            {
                lock (this)
                {
                    if (value != _runMode)
                    {
                        _runMode = value;
                        OnRunModeChanged();
                    }
                }
            }
        }

        public ProcessWindowStyle StartView
        {
            get { return _startView; }
            set
            {
                lock (this)
                {
                    if (value != _startView)
                    {
                        _startView = value;
                        OnStartViewChanged();
                    }
                }
            }
        }

        public bool Enable { get; set; }

        public int PrlNumber { get; set; }

        protected string PrlQueueName { get; set; }

        public bool CreateStatistic { get; set; }

        public int QuantumStatistic { get; set; }

        /// <summary>
        /// PrlNumber and PrlQueueName are put in front of the base arguments when either is set.
        /// For example, 3, Q and -x give "3 Q -x", and with empty base arguments TrimEnd leaves "3
        /// Q". The setter stores only the base part.
        /// </summary>
        public override string Arguments
        {
            get
            {
                return PrlNumber != 0 || !PrlQueueName.Equals(String.Empty)
                           ? string.Format("{0} {1} {2}", PrlNumber, PrlQueueName, base.Arguments).TrimEnd(' ')
                           : base.Arguments;
            }
            set { base.Arguments = value; }
        }

        public Timer _updateTimer = new Timer
                                                {
                                                    AutoReset = true,
                                                    Interval = Settings.Default.UpdateIntervalMs
                                                };

        /// <summary>
        /// Read from the registry on every access. A missing value or 0 gives IntPtr.Zero, and
        /// Stop, Suspend and Resume post their messages to whatever this returns.
        /// </summary>
        protected IntPtr HWND
        {
            get
            {
                int hwnd = (int) RegKey.GetValue(Resources.RegKey_HWND, 0);
                return hwnd == 0 ? IntPtr.Zero : new IntPtr(hwnd);
            }
        }

        private RunType _runMode;
        private ProcessWindowStyle _startView;
        private HandlerState _state;
        private HandlerState _regState;

        #region Расширенный функционал ControlSnapIn

        #region Process state property

        public enum HandlerState
        {
            /// <summary>
            /// Знак неопределённости состояния обработчика
            /// </summary>
            Unknown = 0x0,

            /// <summary>
            /// Обработка потока
            /// </summary>
            Working = 0x1,

            /// <summary>
            /// Ошибка работы обработчика
            /// </summary>
            Error = 0x2,

            /// <summary>
            /// Подготовка к работе программы
            /// </summary>
            Initialization = 0x3,

            /// <summary>
            /// Обработка приостановлена
            /// </summary>
            Suspended = 0x4,

            /// <summary>
            /// Ожидание
            /// </summary>
            Waiting = 0x5,

            /// <summary>
            /// Останов работы обработчика
            /// </summary>
            Stopped = 0x6
        }

        /// <summary>
        /// The order of tests matters. No process, or an exited one, gives Stopped; a process that
        /// is not responding gives Unknown; only a live, responding process reports the registry
        /// value. InnerProcess is read once: the read may clear the process, which re-enters
        /// UpdateState on this thread, and a second read would then give null.
        /// </summary>
        private HandlerState GetCurrentState()
        {
            var process = InnerProcess;
            if (process == null) return HandlerState.Stopped;
            if (process.HasExited) return HandlerState.Stopped;
            // Mono has no windows to ask and always answers false, so only Windows' answer counts.
            if (!process.Responding && Type.GetType("Mono.Runtime") == null) return HandlerState.Unknown;
            return RegState;
        }

        public string StateAsString()
        {
            switch (State)
            {
                case HandlerState.Error:
                    return Resources.RunningStateError;
                case HandlerState.Initialization:
                    return Resources.RunningStateInit;
                case HandlerState.Stopped:
                    return Resources.RunningStateStop;
                case HandlerState.Working:
                    return Resources.RunningStateWorking;
                case HandlerState.Waiting:
                    return Resources.RunningStateWaiting;
                case HandlerState.Suspended:
                    return Resources.RunningStateSuspended;
                default:
                    return Resources.RunningStateNull;
            }
        }

        public string RunModeAsString()
        {
            return RunMode == RunType.Auto ? Resources.RunAuto : Resources.RunManual;
        }

        /// <summary>
        /// These need both a live process and the matching polled State. IsStopped looks only at
        /// the process.
        /// </summary>
        public bool IsSuspended()
        {
            return IsRunning() && State == HandlerState.Suspended;
        }

        public bool IsWorking()
        {
            return IsRunning() && State == HandlerState.Working;
        }

        public bool IsStopped()
        {
            return !IsRunning();
        }
        #endregion

        /// <summary>
        /// Параметры запуска обработчика
        /// </summary>
        protected override ProcessStartInfo GetProcessStartInfo()
        {
            return new ProcessStartInfo
                       {
                           FileName = GetFullPath(),
                           Arguments = Arguments,
                           WorkingDirectory = BasePath,
                           UseShellExecute = false,
                           WindowStyle = StartView
                       };
        }

        /// <summary>
        /// IsStopped is tested first, so for a running handler base.Run is skipped and no window is
        /// brought to the front.
        /// </summary>
        protected override bool Run()
        {
            return IsStopped() && base.Run();
        }

        /// <summary>
        /// Асинхронный останов обработчика
        /// </summary>
        /// <param name="timeout">Задержка до запуска, мС.</param>
        public void StopAsync(int timeout = 0)
        {
            AsyncExecute.ExecuteAsync(Stop, timeout);
        }

        /// <summary>
        /// Остановка обработчика
        /// </summary>
        protected virtual bool Stop()
        {
            // Returns false when nothing is running. Otherwise it posts the stop message and waits
            // HandlersStopTimeout ms per round.
            if (!IsStopped())
            {
                var p = InnerProcess;
                if (p != null && !p.HasExited)
                {
                    MessagesNative.Post(HWND, WinRegMsg.ItsDialogRemoteStop.Value, 0, 0);

                    DialogResult dr;
                    // Yes kills the process and returns true; Cancel returns false and leaves it
                    // running. No, the default button, waits another round. The wait and the
                    // dialog both block this thread.
                    while (!p.WaitForExit(Settings.Default.HandlersStopTimeout))
                    {
                        dr = MessageBox.Show(
                            string.Format(Resources.HandlersStopTimeoutMsg, Description),
                            string.Format(Resources.HandlersStopTimeoutTitle, Name),
                            MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button2);
                        switch (dr)
                        {
                            case DialogResult.Yes:
                                p.Kill();
                                return true;
                            case DialogResult.Cancel:
                                return false;
                        }
                    }
                    return true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Асинхронный перезапуск обработчика
        /// </summary>
        /// <param name="timeout">Задержка до запуска, мС.</param>
        public void RestartAsync(int timeout = 0)
        {
            AsyncExecute.ExecuteAsync(Restart, timeout);
        }

        /// <summary>
        /// Перезапуск обработчика
        /// </summary>
        protected virtual bool Restart()
        {
            // Restart happens only after Stop succeeds, so an already stopped handler is not
            // started. After the RestartIntervalMs pause, Run starts the program only if the old
            // process has gone.
            if (Stop())
            {
                System.Threading.Thread.Sleep(Settings.Default.RestartIntervalMs);
                return Run();
            }
            return false;
        }

        /// <summary>
        /// Асинхронное приостановление обработки
        /// </summary>
        /// <param name="timeout">Задержка до запуска, мС.</param>  
        public void SuspendAsync(int timeout = 0)
        {
            AsyncExecute.ExecuteAsync(Suspend, timeout);
        }

        /// <summary>
        /// Приостановление обработки
        /// </summary>
        protected virtual bool Suspend()
        {
            // Runs only when the polled state is Working. The message is posted with wParam 1 here
            // and 0 in Resume. True means the message was posted, not that the program has
            // suspended.
            if (IsWorking())
            {
                MessagesNative.Post(HWND, WinRegMsg.ItsDialogRemoteSuspend.Value, 1, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Асинхронное возобновление обработки
        /// </summary>
        /// <param name="timeout">Задержка до запуска, мС.</param>  
        public void ResumeAsync(int timeout = 0)
        {
            AsyncExecute.ExecuteAsync(Resume, timeout);
        }

        /// <summary>
        /// Возобновление обработки
        /// </summary>
        protected virtual bool Resume()
        {
            // State becomes Suspended only after the program writes its registry value and a timer
            // tick reads it.
            if (IsSuspended())
            {
                MessagesNative.Post(HWND, WinRegMsg.ItsDialogRemoteSuspend.Value, 0, 0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Показ диалога
        /// </summary>
        public void ShowDialog()
        {
            // Uses the handle the program stored in the registry, not the process's main window.
            if (IsWorking())
            {
                WindowsNative.ShowWindow(HWND, WindowsNative.SW.ShowNormal);
            }
        }

        #endregion
    }
}
