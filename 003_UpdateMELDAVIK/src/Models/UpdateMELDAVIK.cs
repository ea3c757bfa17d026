/*
 * Defines the XML-mapped update descriptor and the steps an update runs. CheckVersion, RunProcess
 * and BindProcess derive from BaseOperation and report through the same public Status, Skipped,
 * OperationWithErrors and LogInfo fields. Each step's constructor reads its settings from one
 * XmlElement, and callers then invoke RunOperation once. The base RunOperation checks an optional
 * file or registry condition, calls the overridden Operation only if that condition holds, and
 * turns the outcome into a Status value. CheckVersion replaces that sequence with its own version
 * comparison, and each subclass formats its log lines in its own ReturnLogInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using Ionic.Zip;
using Microsoft.Win32;
using UpdateMELDAVIK.ViewModels;

namespace UpdateMELDAVIK.Models
{
    /// <summary>
    /// Maps the root data element for XmlSerializer: each scalar child element becomes a string
    /// property, while contacts and commands become nested objects.
    /// </summary>
    [XmlRoot("data")]
    public class Data
    {
        [XmlElement("target")]
        public string target { get; set; }

        [XmlElement("update")]
        public string update { get; set; }

        [XmlElement("current_version")]
        public string current_version { get; set; }

        [XmlElement("description")]
        public string description { get; set; }

        [XmlElement("office")]
        public string office { get; set; }

        [XmlElement("contacts")]
        public Contacts Contacts { get; set; }

        [XmlElement("commands")]
        public Commands Commands { get; set; }
    }

    [XmlRoot("commands")]
    public class Commands
    {
        /// <summary>
        /// XmlAnyElement gathers the child elements of commands without a fixed schema, so steps of
        /// different kinds can appear in any order; the step constructors below each take one
        /// XmlElement and read its attributes.
        /// </summary>
        [XmlAnyElement]
        public List<Object> Operation { get; set; }
    }

    [XmlRoot("contacts")]
    public class Contacts
    {
        /// <summary>
        /// Each repeated number element becomes one entry in this list.
        /// </summary>
        [XmlElement("number")]
        public List<string> number { get; set; }
    }

    /// <summary>
    /// Holds the state and condition logic shared by the update steps; derived classes supply
    /// Operation and ReturnLogInfo, and the If_ properties, when non-empty, decide whether
    /// Operation runs at all.
    /// </summary>
    public class BaseOperation
    {
        /// <summary>
        /// Name of a file that must exist for the step to run; If_FileExist_Path names the folder
        /// keyword it is resolved against.
        /// </summary>
        public string If_FileExist { get; set; }
        public string If_FileExist_Path { get; set; }

        /// <summary>
        /// Registry existence condition under HKEY_LOCAL_MACHINE: the step runs only if the named
        /// value exists under the given key.
        /// </summary>
        public string If_RegKeyExist_Name { get; set; }
        public string If_RegKeyExist_Path { get; set; }

        /// <summary>
        /// Registry equality condition under HKEY_LOCAL_MACHINE: the step runs only if the value's
        /// string form equals If_RegKey_Value.
        /// </summary>
        public string If_RegKey_Path { get; set; }
        public string If_RegKey_Name { get; set; }
        public string If_RegKey_Value { get; set; }

        /// <summary>
        /// Holds an Enum.Status value cast to byte; RunOperation sets it to InProgress first and to
        /// the final state last.
        /// </summary>
        public byte Status = 0;
        public bool OperationWithErrors = false;
        public bool Skipped = false;
        public string LogInfo = "";
        public string WorkDir = "";

        /// <summary>
        /// Conditions are checked in a fixed order: a non-empty If_FileExist wins, otherwise the
        /// registry-existence pair, otherwise the registry-value triple, and with none set
        /// Operation runs unconditionally. Only one condition is evaluated. The method returns true
        /// on every path and reports the outcome through Status.
        /// </summary>
        public virtual bool RunOperation()
        {
            Status = (byte)Enum.Status.InProgress;
            try
            {
                // Derived constructors fill the If_ fields with XmlElement.GetAttribute, which
                // yields an empty string for a missing attribute, so empty means no condition.
                if (If_FileExist != "")
                {
                    // The keyword is resolved into a folder prefix and both fields are rewritten
                    // in place, so a second call on the same instance would prefix the name again;
                    // an unrecognised keyword leaves If_FileExist as given.
                    switch (If_FileExist_Path.ToLower())
                    {
                        case "complex":
                            // Takes the folder of the running assembly and cuts it back to its
                            // parent while keeping the trailing backslash, so C:\App\Bin becomes
                            // C:\App\ and the file name is appended to that.
                            If_FileExist_Path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                            If_FileExist_Path = If_FileExist_Path.Remove(If_FileExist_Path.LastIndexOf(@"\") + 1);
                            If_FileExist = If_FileExist_Path + If_FileExist;
                            break;
                        case "system":
                            If_FileExist_Path = Environment.SystemDirectory;
                            // From a system directory of C:\Windows\System32 this gives
                            // C:\Windows\ and then C:\Windows\System\.
                            If_FileExist_Path = If_FileExist_Path.Remove(If_FileExist_Path.LastIndexOf(@"\") + 1);
                            If_FileExist_Path += @"System\";
                            If_FileExist = If_FileExist_Path + If_FileExist;
                            break;
                        case "system32":
                            // On a 64-bit system a fixed SysWOW64 folder is used instead of
                            // SystemDirectory.
                            if (!Environment.Is64BitOperatingSystem)
                            {
                                If_FileExist_Path = System.Environment.SystemDirectory;
                            }
                            else
                            {
                                If_FileExist_Path = @"C:\\Windows\SysWOW64";
                            }
                            If_FileExist = If_FileExist_Path + @"\" + If_FileExist;
                            break;
                        case "mqexits":
                            // Reads the installation folder from the FilePath value of this key; a
                            // missing key or value throws, and the outer catch records that as an
                            // error, not as a skip.
                            RegistryKey mqKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM\MQSeries\CurrentVersion");
                            If_FileExist_Path = mqKey.GetValue("FilePath").ToString();
                            mqKey.Close();
                            If_FileExist = If_FileExist_Path + @"\exits\" + If_FileExist;
                            break;
                    }

                    // A missing file counts as a skip, not an error: Skipped makes the final
                    // Status Skipped.
                    if (File.Exists(If_FileExist))
                        Operation();
                    else
                    {
                        LogInfo = ReturnLogInfo("Операция была пропущена.");
                        Skipped = true;
                    }
                }
                else
                {
                    if ((If_RegKeyExist_Name != "") && (If_RegKeyExist_Path != ""))
                    {
                        try
                        {
                            // If the key is absent, OpenSubKey returns null and this call throws;
                            // the catch below treats that as a skip, just like a missing value
                            // that returns null.
                            object x = Registry.LocalMachine.OpenSubKey(If_RegKeyExist_Path).GetValue(If_RegKeyExist_Name);


                            if (x != null)
                                Operation();
                            else
                            {
                                LogInfo = ReturnLogInfo("Операция была пропущена.");
                                Skipped = true;
                            }
                        }
                        catch (Exception)
                        {
                            LogInfo = ReturnLogInfo("Операция была пропущена.");
                            Skipped = true;
                        }
                    }
                    else
                    {
                        if ((If_RegKey_Path != "") && (If_RegKey_Name != "") && (If_RegKey_Value != ""))
                        {
                            try
                            {
                                // A value written as hex with a 0x prefix is turned into a decimal
                                // string to match the registry value's ToString form, e.g. 0x1F
                                // becomes 31; values shorter than two characters or not valid hex
                                // throw into the empty catch and are compared unchanged.
                                if (If_RegKey_Value.Substring(0, 2) == "0x")
                                {
                                    If_RegKey_Value = Convert.ToString(Convert.ToInt32(If_RegKey_Value.Substring(2), 16));
                                }
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                // The comparison is on strings, so the expected text must match
                                // the value's ToString output exactly; a missing key or value
                                // throws and counts as a skip.
                                if (If_RegKey_Value == Registry.LocalMachine.OpenSubKey(If_RegKey_Path).GetValue(If_RegKey_Name).ToString())
                                    Operation();
                                else
                                {
                                    LogInfo = ReturnLogInfo("Операция была пропущена.");
                                    Skipped = true;
                                }
                            }
                            catch (Exception)
                            {
                                LogInfo = ReturnLogInfo("Операция была пропущена.");
                                Skipped = true;
                            }
                        }
                        else
                            Operation();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions that escape the condition checks, such as a failed folder lookup,
                // mark the step as failed; the Operation overrides catch their own exceptions and
                // set OperationWithErrors themselves.
                LogInfo = ReturnLogInfo(ex.Message);
                OperationWithErrors = true;
            }
            // An error takes precedence over a skip; a run with neither ends as Finished.
            if (OperationWithErrors == false)
            {
                if (Skipped == false)
                    Status = (byte)Enum.Status.Finished;
                else
                    Status = (byte)Enum.Status.Skipped;
            }
            else
                Status = (byte)Enum.Status.OperationWithErrors;
            return true;
        }

        /// <summary>
        /// Empty by default, so a step without its own action just reports Finished once its
        /// condition passes.
        /// </summary>
        public virtual void Operation()
        {
        }

        public virtual string ReturnDesciption()
        {
            return null;
        }

        /// <summary>
        /// Derived classes override this to format a log line; the base version returns the message
        /// unchanged.
        /// </summary>
        public virtual string ReturnLogInfo(string x)
        {
            return x;
        }
    }

    /// <summary>
    /// Checks that an earlier update is installed by comparing the version recorded in the registry
    /// with a semicolon-separated list taken from the element text; RunOperation is overridden as a
    /// whole, so the If_ conditions are never checked.
    /// </summary>
    public class CheckVersion : BaseOperation
    {
        public string Target { get; set; }
        public string Versions { get; set; }
        private string currentVersion;

        public CheckVersion(XmlElement element)
        {
            Target = element.GetAttribute("Target");
            Versions = element.InnerText;
            currentVersion = "";
        }

        /// <summary>
        /// Unlike the base version, this returns false when an exception is thrown, after showing
        /// the message in a dialog.
        /// </summary>
        public override bool RunOperation()
        {
            Status = (byte)Enum.Status.InProgress;
            try
            {
                // A list such as 1.2;1.3 splits into two candidates; matching is exact string
                // equality with no trimming, so spaces around a semicolon prevent a match.
                String[] versionSplit = Versions.Split(new[] { ';' });
                int count = versionSplit.Length;
                // A Target outside the three cases leaves Status at InProgress, which
                // ReturnLogInfo then reports as success.
                switch (Target.ToLower())
                {
                    case "gate":
                        {
                            using RegistryKey store = Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_GATE\Options\GATE");
                            // A missing key or value throws here, and the catch below handles it
                            // as an Error status.
                            string UpdateVersion = store.GetValue("UpdateVersion").ToString();
                            currentVersion = UpdateVersion;
                            // A non-matching entry sets Error and a match sets Finished and stops,
                            // so the result is Finished if any entry matches: with the list A;B;C
                            // and B installed, the loop sets Error, then Finished, then breaks.
                            for (int i = 0; i < count; i++)
                            {
                                if (versionSplit[i] == UpdateVersion)
                                {
                                    Status = (byte)Enum.Status.Finished;
                                    break;
                                }
                                Status = (byte)Enum.Status.Error;
                            }
                            break;
                        }
                    case "pkv":
                        {
                            using RegistryKey store = Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_PKS\Options\Client");
                            // pkv and pks read the same registry key and compare the same way.
                            string UpdateVersion = store.GetValue("UpdateVersion").ToString();
                            currentVersion = UpdateVersion;
                            for (int i = 0; i < count; i++)
                            {
                                if (versionSplit[i] == UpdateVersion)
                                {
                                    Status = (byte)Enum.Status.Finished;
                                    break;
                                }
                                Status = (byte)Enum.Status.Error;
                            }
                            break;
                        }
                    case "pks":
                        {
                            using RegistryKey store = Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_PKS\Options\Client");
                            string UpdateVersion = store.GetValue("UpdateVersion").ToString();
                            currentVersion = UpdateVersion;
                            for (int i = 0; i < count; i++)
                            {
                                if (versionSplit[i] == UpdateVersion)
                                {
                                    Status = (byte)Enum.Status.Finished;
                                    break;
                                }
                                Status = (byte)Enum.Status.Error;
                            }
                            break;
                        }
                }
                // Passing null selects the message based on Status; for an Error status this call
                // also shows a dialog to the user.
                LogInfo = ReturnLogInfo(null);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Обновление СПФИ: Проверка предыдущего обновления");
                Status = (byte)Enum.Status.Error;
                LogInfo = ReturnLogInfo(ex.Message);
                return false;
            }
        }

        public override string ReturnDesciption()
        {
            return "Проверка наличия предыдущего обновления";
        }

        /// <summary>
        /// Null means report by Status, and any other text is an exception message logged as an
        /// error. The timestamp prefix is 22 characters long (bracket, 19-character date and time,
        /// bracket, space), which is why continuation lines are indented by 22 spaces.
        /// </summary>
        public override string ReturnLogInfo(String ErrorDescription)
        {
            if (ErrorDescription == null)
            {
                if (Status != (byte)Enum.Status.Error)
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CheckVersion: " + "Проверка наличия предыдущего обновления(ий): " + Versions + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
                else
                {
                    MessageBox.Show("Необходимая версия ПО СПФИ не установлена. \r\nУстановите предыдущее обновление и попробуйте снова. \r\n(Текущая версия " + currentVersion + ")", "Обновление СПФИ: CheckVersion");
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CheckVersion: " + "Проверка наличия предыдущего обновления(ий): " + Versions + "\r\n" + new string(' ', 22) + "Статус: Не установлена необходимая версия ПО СПФИ! (Текущая версия " + currentVersion + ")";
                }
            }
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CheckVer: " + "Проверка наличия предыдущего обновления(ий): " + Versions + "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
        }
    }

    /// <summary>
    /// Starts an external program, waits for it to exit and compares its exit code with
    /// SuccessCode; the If_ attributes of the element decide whether it runs.
    /// </summary>
    public class RunProcess : BaseOperation
    {
        public string Path { get; set; }
        public string Name { get; set; }
        public string Params { get; set; }
        public string SuccessCode { get; set; }

        public RunProcess(XmlElement element)
        {
            Path = element.GetAttribute("Path");
            Name = element.GetAttribute("Name");
            Params = element.GetAttribute("Params");
            // With no SuccessCode attribute the expected exit code is 0; the value * accepts any
            // code.
            if (element.GetAttribute("SuccessCode") == "")
                SuccessCode = "0";
            else
                SuccessCode = element.GetAttribute("SuccessCode");
            If_FileExist = element.GetAttribute("If_FileExist");
            If_FileExist_Path = element.GetAttribute("If_FileExist_Path");
            If_RegKeyExist_Name = element.GetAttribute("If_RegKeyExist_Name");
            If_RegKeyExist_Path = element.GetAttribute("If_RegKeyExist_Path");
            If_RegKey_Path = element.GetAttribute("If_RegKey_Path");
            If_RegKey_Name = element.GetAttribute("If_RegKey_Name");
            If_RegKey_Value = element.GetAttribute("If_RegKey_Value");
        }

        public override void Operation()
        {
            try
            {
                // Uses the same folder keywords as the base file condition plus package; here
                // system32 always uses SystemDirectory whatever the bitness. An empty or
                // unrecognised Path leaves Name as given.
                if (Path != "")
                {
                    switch (Path.ToLower())
                    {
                        case "complex":
                            Path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                            Path = Path.Remove(Path.LastIndexOf(@"\") + 1);
                            Name = Path + Name;
                            break;
                        case "system":
                            Path = Environment.SystemDirectory;
                            Path = Path.Remove(Path.LastIndexOf(@"\") + 1);
                            Path += @"System\";
                            Name = Path + Name;
                            break;
                        case "system32":
                            Path = Environment.SystemDirectory;
                            Name = Path + @"\" + Name;
                            break;
                        case "mqexits":
                            RegistryKey mqKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM\MQSeries\CurrentVersion");
                            Path = mqKey.GetValue("FilePath").ToString();
                            mqKey.Close();
                            Name = Path + @"\exits\" + Name;
                            break;
                        // package points at a Backups\DATA folder in the parent of the application
                        // folder: from C:\App\Bin the folder becomes C:\App\Backups\DATA\.
                        case "package":
                            String _path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                            Path = _path.Remove(_path.LastIndexOf(@"\") + 1) + "Backups\\DATA\\";
                            Name = Path + @"\" + Name;
                            break;
                    }
                }

                using System.Diagnostics.Process startProc = new System.Diagnostics.Process();
                startProc.StartInfo.FileName = Name;  // запускаемый файл
                startProc.StartInfo.UseShellExecute = false; // Отключение запуска через оболочку
                startProc.StartInfo.Arguments = Params;
                // The program named by Name is started directly, with Params as its argument
                // string.
                startProc.Start();

                // Polls every half second through Wait, so the dispatcher keeps working while the
                // process runs; the calling code waits here until the process exits, with no
                // timeout.
                while (!startProc.HasExited)
                {
                    Wait(0.5);
                }

                if (SuccessCode != "*")
                {
                    // A non-numeric SuccessCode makes Convert.ToInt32 throw, and the catch below
                    // logs that as an error.
                    if (startProc.ExitCode != Convert.ToInt32(SuccessCode))
                    {
                        LogInfo = ReturnLogInfo("Код возврата (" + startProc.ExitCode + ") не соответствует успешному.");
                        OperationWithErrors = true;
                    }
                    else
                        LogInfo = ReturnLogInfo(null);
                }
                else
                {
                    // With * the exit code is only logged; the message must start with Returned
                    // because ReturnLogInfo finds this case by its first eight characters.
                    LogInfo = ReturnLogInfo("Returned code: " + startProc.ExitCode.ToString());
                }
            }
            catch (Exception ex)
            {
                LogInfo = ReturnLogInfo(ex.Message);
                OperationWithErrors = true;
            }
        }

        public override string ReturnDesciption()
        {
            return "Выполнение внешнего процесса: " + Name;
        }

        public override string ReturnLogInfo(String ErrorDescription)
        {
            if (ErrorDescription == null)
            {
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "RunProcess: " + "Выполнение внешнего процесса: " + Name + " Параметры: " + Params + " Необходимый код возврата: " + SuccessCode + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            }
            else
            {
                // The first eight characters identify the any-code message built in Operation and
                // report it as ВЫПОЛНЕНО instead of as an error.
                if (ErrorDescription.Substring(0, 8) == "Returned")
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "RunProcess: " + "Выполнение внешнего процесса: " + Name + " Параметры: " + Params + " " + ErrorDescription + "\r\n" + new string(' ', 22) + "Статус: ВЫПОЛНЕНО";
                else
                {
                    // Matches the exact skip text passed in by BaseOperation.RunOperation, so that
                    // string and this comparison must stay identical.
                    if (ErrorDescription == "Операция была пропущена.")
                    {
                        return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "RunProcess: " + "Выполнение внешнего процесса: " + Name + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
                    }
                    else
                        return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "RunProcess: " + "Выполнение внешнего процесса: " + Name + " Параметры: " + Params + " Необходимый код возврата: " + SuccessCode + "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
                }
            }
        }

        /// <summary>
        /// Делает паузу в исполнении на заданное количество секунд.
        /// </summary>
        /// <param name="seconds">Количество секунд.</param>
        private void Wait(double seconds)
        {
            // For 0.5 seconds, end is the current tick count plus 500 milliseconds.
            int end = Environment.TickCount + (int)Math.Round(seconds * 1000.0);
            while (Environment.TickCount < end)
            {
                // Invoking an empty delegate at Background priority makes the dispatcher first run
                // pending work of higher priority, such as input and rendering, so the window
                // stays responsive during the busy wait; this needs a running WPF Application.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
            }
        }
    }

    /// <summary>
    /// Runs a command through cmd.exe in the Bin\BIND folder under the parent of the application
    /// folder, passing it an identifier derived from the registry; success means exit code 0.
    /// </summary>
    public class BindProcess : BaseOperation
    {
        public string Name { get; set; }

        public BindProcess(XmlElement element)
        {
            Name = element.GetAttribute("Name");
            If_FileExist = element.GetAttribute("If_FileExist");
            If_FileExist_Path = element.GetAttribute("If_FileExist_Path");
            If_RegKeyExist_Name = element.GetAttribute("If_RegKeyExist_Name");
            If_RegKeyExist_Path = element.GetAttribute("If_RegKeyExist_Path");
            If_RegKey_Path = element.GetAttribute("If_RegKey_Path");
            If_RegKey_Name = element.GetAttribute("If_RegKey_Name");
            If_RegKey_Value = element.GetAttribute("If_RegKey_Value");
        }

        public override void Operation()
        {
            try
            {

                // Cut back to the parent folder with a trailing backslash, e.g. C:\App\Bin gives
                // C:\App\.
                String _path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                _path = _path.Remove(_path.LastIndexOf(@"\") + 1);

                using RegistryKey store = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\VELVERO\ITS_GATE\Options\Gate");
                string GateId = store.GetValue("GateID").ToString();
                // Replaces the first four characters of the stored identifier with a fixed prefix,
                // so ABCD1234 becomes the prefix followed by 1234; an identifier shorter than four
                // characters throws and is logged as an error.
                GateId = "DB2_" + GateId.Substring(4);
                using System.Diagnostics.Process startProc = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    UseShellExecute = false,
                    WorkingDirectory = _path + "Bin\\BIND\\",
                    FileName = "cmd.exe",
                    Arguments = "/c " + Name + " " + GateId,
                });

                // Same half-second polling as RunProcess, with the dispatcher kept working until
                // cmd.exe exits; the exit code checked below is cmd.exe's own.
                while (!startProc.HasExited)
                {
                    Wait(0.5);
                }

                if (startProc.ExitCode != 0)
                {
                    LogInfo = ReturnLogInfo("Код возврата (" + startProc.ExitCode + ") не соответствует успешному (0).");
                    OperationWithErrors = true;
                }
                else
                    LogInfo = ReturnLogInfo(null);
            }
            catch (Exception ex)
            {
                LogInfo = ReturnLogInfo(ex.Message);
                OperationWithErrors = true;
            }
        }

        public override string ReturnDesciption()
        {
            return "Выполнение BIND процесса: " + Name;
        }

        /// <summary>
        /// Handles the same three cases as RunProcess (null, the skip text and an error message)
        /// but leaves out parameters and exit code.
        /// </summary>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            if (ErrorDescription == null)
            {
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "BindProcess: " + "Выполнение BIND процесса: " + Name + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            }
            else
            {
                if (ErrorDescription == "Операция была пропущена.")
                {
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "BindProcess: " + "Выполнение BIND процесса: " + Name + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
                }
                else
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "BindProcess: " + "Выполнение BIND процесса: " + Name + "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
            }
        }

        /// <summary>
        /// Делает паузу в исполнении на заданное количество секунд.
        /// </summary>
        /// <param name="seconds">Количество секунд.</param>
        private void Wait(double seconds)
        {
            // Same busy wait as in RunProcess: the deadline is now plus the rounded milliseconds,
            // and the dispatcher is pumped until it passes.
            int end = Environment.TickCount + (int)Math.Round(seconds * 1000.0);
            while (Environment.TickCount < end)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
            }
        }
    }
}
