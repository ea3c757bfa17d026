/*
 * Backs the update window: the constructor loads the configuration extracted into Backups\DATA,
 * builds the phase, information and operation objects from it and wires the buttons, setting
 * ErrorLoad instead if anything fails. Install creates a timestamped backup folder with a log,
 * turns each XML element of the operation list into an operation through GetOperation, runs them
 * in order while mirroring each status into the on-screen list and the log, and stops at the first
 * error. It then runs Phase.ForceCRC and writes one of three outcomes. GoLog and sendLog find the
 * log through WorkDir, which Install sets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Ionic.Zip;
using Microsoft.Win32;

using UpdateMELDAVIK.Models;
using UpdateMELDAVIK;

using GalaSoft.MvvmLight.Command;

namespace UpdateMELDAVIK.ViewModels
{
    public class ViewModel
    {
        //Объекты Данных
        public InstallationPhase Phase { get; set; }
        public UpdateMELDAVIK.Models.Information Info { get; set; }
        public OperationsCollection Operations { get; set; }
        //Кнопки
        public RelayCommand InstallCommand { get; set; }
        public RelayCommand OpenLog { get; set; }
        public RelayCommand SendLog { get; set; }
        public RelayCommand CancelCommand { get; set; }
        //Внутренние переменные
        private bool InstallCanceled = false;
        /// <summary>
        /// Backup folder of the current run, with a trailing backslash; it stays empty until
        /// Install sets it, so GoLog and sendLog used before an install name a bare LogUpdate.txt.
        /// </summary>
        private string WorkDir = "";
        /// <summary>
        /// True when the configuration can't be found or parsed, or construction throws; in that
        /// case Phase, Info, Operations and the commands are not all set.
        /// </summary>
        public bool ErrorLoad = false;

        public ViewModel()
        {
            try
            {
                // Загружаем Данные из XML
                Data WorkData = Deserialize();
                
                if (WorkData == null)
                    ErrorLoad = true;
                else
                {
                    // Формирование Данных 
                    Phase = new InstallationPhase();
                    Info = new UpdateMELDAVIK.Models.Information(WorkData);
                    Operations = new OperationsCollection(WorkData);

                    // Формирование Команд
                    InstallCommand = new RelayCommand(() => { Install(); }, () => { return !InstallCanceled; });
                    OpenLog = new RelayCommand(() => { GoLog(); });
                    SendLog = new RelayCommand(() => { sendLog(); });
                    CancelCommand = new RelayCommand(() => { CancelInstall(); });
                }
            }
            catch(Exception e)
            {
                ErrorLoad = true;
            }
        }

        /// <summary>
        /// Reads every file named update.spficonf under Backups\DATA and its subfolders; each read
        /// overwrites Text, so with several matches the last one enumerated wins. Any failure, such
        /// as an absent folder or XML that doesn't match Data, yields null, which the constructor
        /// turns into ErrorLoad.
        /// </summary>
        private Data Deserialize()
        {
            string Text = "";
            Data WorkData = null;

            try
            {
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string pathToDataFolder = path.Remove(path.LastIndexOf("\\") + 1) + "Backups\\DATA\\";
                DirectoryInfo x = new DirectoryInfo(pathToDataFolder);
                foreach (FileInfo f in x.GetFiles("update.spficonf", SearchOption.AllDirectories))
                {
                    Text = File.ReadAllText(f.FullName);
                }

                if(Text != null)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(Data));
                    using (XmlReader reader = XmlReader.Create(new StringReader(Text)))
                        WorkData = (Data)serializer.Deserialize(reader);
                }

                return WorkData;
            }
            catch (Exception e)
            {
                return null;
            }
        }

        private void Install()
        {
            try
            {
                // Phase is set to 1 here and to 2 once the outcome is known or on cancel.
                Phase.phase = 1;

                if (Info.Target == "ПТК \"Шлюз\"")
                    Phase.isGate = true;
                
                // Получаем папку для бэкапов
                string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string pathToBackupFolder = path.Remove(path.LastIndexOf("\\") + 1) + "Backups\\";
                
                //Создаем текущую папку для бэкапов
                DateTime now = DateTime.Now;
                // Takes the text after the first space of Info.Update and appends the time: for
                // "Update 12" the name is BACKUP_U12 followed by _yyyyMMdd_HHmmss. With no space,
                // IndexOf gives -1, Remove(0, 0) removes nothing and the whole text is used.
                string nameFolder = "BACKUP_U" + Info.Update.Remove(0, Info.Update.IndexOf(" ") + 1) + now.ToString("_yyyyMMdd_HHmmss");
                System.IO.Directory.CreateDirectory(pathToBackupFolder + nameFolder);
                WorkDir = pathToBackupFolder + nameFolder + "\\";
                
                // Создаем журнал
                using StreamWriter sw = new StreamWriter(WorkDir + "LogUpdate.txt", true);
                sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Обновление СПФИ");
                sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + Info.Target);
                sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + Info.Update);
                sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Инициализация...");
                // Flushing puts the header on disk before the operation loop starts, so it
                // survives a failure midway.
                sw.Flush();
                
                // From here Info's fields serve as display text: the target line shows the
                // update's name and the update line shows the stage.
                Info.Target = Info.Update;
                Info.Update = "Установка";

                // Ждем для более наглядного результата и работы потока
                Wait(0.5);

                // Отметка об успешности установки
                bool operationsStatus = true;
                // operationsStatus turns false when any step ends other than Finished or Skipped;
                // operationErrors turns true on Error or OperationWithErrors and ends the loop.
                bool operationErrors = false;

                // Последовательно выполняем все операции обновления
                for (int i = 0; i < Operations.Collection.Count(); i++)
                {
                    // Получаем/Создаем текущую операцию
                    BaseOperation TempOper = GetOperation(Operations.Collection[i] as XmlElement) as BaseOperation;
                    
                    // Добавляем в интерфейс сообщение, что Операция начата
                    Operations.Descriptions.Add(new ViewOperation(TempOper.Status, TempOper.ReturnDesciption()));
                    // One description is added per pass and the loop only breaks, never skips, so
                    // Descriptions[i] matches operation i as long as the list starts empty.
                    Operations.Descriptions[i].status = (byte)Enum.Status.InProgress;

                    // Обновляем Рабочую Папку
                    TempOper.WorkDir = WorkDir;

                    // Выполняем Операциию
                    TempOper.RunOperation();

                    // Добавляем события в Журнал
                    sw.WriteLine(TempOper.LogInfo);
                    // Written and flushed per operation, so the log holds every completed step
                    // even if a later one throws.
                    sw.Flush();

                    // Выводим состояние операции
                    Operations.Descriptions[i].status = TempOper.Status;

                    // Меняем значение общего статуса
                    if (Operations.Descriptions[i].status != (byte)Enum.Status.Finished && Operations.Descriptions[i].status != (byte)Enum.Status.Skipped)
                        operationsStatus = false;

                    // Проверяем Specific Code
                    if (Operations.Descriptions[i].status == (byte)Enum.Status.Error || Operations.Descriptions[i].status == (byte)Enum.Status.OperationWithErrors)
                    {
                        operationErrors = true;
                        // Remaining operations are not run and get no entry in the on-screen list.
                        break;
                    }

                    // Небольшая задержка для плавного вывода интерфейса
                    Wait(0.1);
                }

                // Runs after the loop whichever way it ended, including after a break for an
                // error.
                bool CRCmessageStatus = Phase.ForceCRC();

                // Every step Finished or Skipped with a successful checksum step gives success; a
                // step with some other status but no error, still with checksum success, gives
                // installed with errors; an error break or a checksum failure gives not installed.
                if (operationsStatus == true && CRCmessageStatus != false)
                {
                    Info.Update = "Успешно установлено";
                    sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Обновление успешно установлено");
                    sw.Flush();
                    sw.Dispose();
                }
                else
                {
                    if (operationErrors == false && CRCmessageStatus != false)
                    {
                        Info.Update = "Установлено с ошибками";
                        sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Обновление установлено с ошибками");
                        sw.Flush();
                        sw.Dispose();
                    }
                    else if(operationErrors == true || CRCmessageStatus == false)
                    {
                        Info.Update = "Не установлено";

                        // The checksum failure gets its own log line before the final status.
                        if(CRCmessageStatus == false)
                            sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Статус: ОШИБКА - ForceCRC.exe не смог выполнить подсчет контрольной суммы");

                        sw.WriteLine(DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "Обновление не установлено");
                        sw.Flush();
                        sw.Dispose();
                    }	
                }

                // Called after the outcome text is set, on every branch that reaches it.
                Info.UpdateVersion();

                // Отдаем команду на вывод статуса установки
                Phase.phase = 2;

                // Закрываем поток записи
                sw.Dispose();
            }
            
            catch(Exception e)
            {
                // Any exception ends the install here with only a message box; Phase.phase is not
                // moved to 2 on this path, and the using declaration still closes the log.
                System.Windows.MessageBox.Show(e.Message, "Обновление СПФИ: Инсталляция");
            }
        }

        private void CancelInstall()
        {
            // Also makes InstallCommand's can-execute predicate return false, so the install can't
            // be started after a cancel; phase 2 is set with no operation run.
            InstallCanceled = true;
            Phase.phase = 2;
        }

        /// <summary>
        /// Maps the element name, lower-cased so matching ignores case, to the operation class
        /// built from that element; an unknown name yields null. The result is typed object, so the
        /// caller casts it to BaseOperation.
        /// </summary>
        public object GetOperation(XmlElement element)
        {
            switch (element.Name.ToLower())
            {
                //Проверка версии
                case "checkversion":
                    return new CheckVersion(element);

                //Запустить процесс
                case "runprocess":
                    return new RunProcess(element);

                //Привязать процесс
                case "bindprocess":
                    return new BindProcess(element);

                //Копировать файл
                case "copyfile":
                    return new CopyFile(element);

                //Удалить файл
                case "deletefile":
                    return new DeleteFile(element);

                //Переместить файл
                case "movefile":
                    return new MoveFile(element);

                //Переименовать файл
                case "renamefile":
                    return new RenameFile(element);

                //Операции с папками
                case "copyfolder":
                    return new CopyFolder(element);
                case "createfolder":
                    return new CreateFolder(element);
                case "deletefolder":
                    return new DeleteFolder(element);
                case "movefolder":
                    return new MoveFolder(element);
                case "renamefolder":
                    return new RenameFolder(element);

                //Бэкап значения ключа
                case "backupregkey":
                    return new BackupRegKey(element);

                //Создать ключ реестра
                case "createregkey":
                    return new CreateRegKey(element);

                //Копировать ключ реестра
                case "copyregkey":
                    return new CopyRegKey(element);

                //Удалить ключ реестра
                case "deleteregkey":
                    return new DeleteRegKey(element);

                //Удалить дерево ключей реестра
                case "deleteregkeytree":
                    return new DeleteRegKeyTree(element);

                //Переименовать ключ реестра
                case "renameregkey":
                    return new RenameRegKey(element);

                //Изменить значение ключа реестра
                case "changevalueregkey":
                    return new ChangeValueRegKey(element);

                //Удалить значение ключа реестра
                case "deletevalueregkey":
                    return new DeleteValueRegKey(element);

                //Копировать значение ключа реестра
                case "copyvalueregkey":
                    return new CopyValueRegKey(element);

                //Переименовать значение ключа реестра
                case "renamevalueregkey":
                    return new RenameValueRegKey(element);

                //Исключительный случай
                default: return null;
            }
        }

        private void Wait(double seconds)
        {
            // Sets a deadline in milliseconds, e.g. 0.5 s adds 500 to the current tick count, and
            // until then keeps invoking an empty delegate at Background priority. Each Invoke
            // returns only after the dispatcher has handled pending work of higher priority, such
            // as rendering and input, so the window keeps repainting during the wait.
            int ticks = Environment.TickCount + (int)Math.Round(seconds * 1000.0);
            while (Environment.TickCount < ticks)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
            }
        }

        private void GoLog()
        {
            try
            {
                // Opens the current run's log file; a failure, such as no log yet, is shown in a
                // message box.
                System.Diagnostics.Process.Start(WorkDir + "LogUpdate.txt");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Обновление СПФИ: Открытие журнала установки");
            }
        }

        private void sendLog()
        {
            try
            {
                RegistryKey rk = null;
                // The target version picks the registry key and the ID for the subject line; any
                // other value leaves rk null, nothing is sent and rk?.Close() does nothing. An
                // absent registry key makes rk null inside a case, so GetValue throws and the
                // catch shows the message.
                switch (Info._TargetVersion)
                {
                    case "GATE":
                        rk = Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_GATE\Options\GATE");
                        // Doubled quotes inside a quoted argument reach the sender as literal
                        // quotes, so the subject keeps the product name in quotes, followed by the
                        // ID in parentheses.
                        System.Diagnostics.Process.Start("SMTPMailSender.exe", "\"" + WorkDir + "LogUpdate.txt\" \"Установка обновления ПТК \"\"Шлюз\"\" (" + rk.GetValue("GateID") + ")\"");
                        break;
                    case "PKS":
                        rk = Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_PKS\Options\Client");
                        System.Diagnostics.Process.Start("SMTPMailSender.exe", "\"" + WorkDir + "LogUpdate.txt\" \"Установка обновления ПК \"\"Связь\"\" (" + rk.GetValue("ClientID") + ")\"");
                        break;
                    case "PKV":
                        rk = Registry.LocalMachine.OpenSubKey(@"Software\VELVERO\ITS_PKS\Options\Client");
                        System.Diagnostics.Process.Start("SMTPMailSender.exe", "\"" + WorkDir + "LogUpdate.txt\" \"Установка обновления Комплекса взаимодействия с ПК \"\"Связь\"\" (" + rk.GetValue("GateID") + ")\"");
                        break;
                }
                rk?.Close();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Обновление СПФИ: отправка журнала установки");
            }
        }
    }
}
