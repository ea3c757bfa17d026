/*
 * Renames a file inside a directory resolved from a symbolic root, keeping a copy of the original
 * under WorkDir. The constructor reads the file name from the element text and the root name,
 * relative directory and new name from attributes. Operation turns Path into an absolute directory
 * prefix, makes sure the directories exist, backs up the file, and copies it to the new name
 * before deleting the old one. Failures set OperationWithErrors, show a message box (unlike the
 * other operations shown here) and are written into LogInfo.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Windows;

namespace UpdateMELDAVIK.Models
{
    /// <summary>
    /// Переименование файла
    /// </summary>
    public class RenameFile : BaseOperation
    {
        public override void Operation()
        {
            try
            {
                string C_Dir = ""; // корневой каталог, к которому добавляется путь
                string OldTo = this.To; // исходный относительный путь каталога

                // Path here is this class's string property, which is why System.IO.Path has to be
                // written in full below. The match ignores case, so "System32" and "system32"
                // behave alike. Any other value leaves To unchanged, so it is used as given.
                switch (Path.ToLower())
                {
                    case "complex":
                        C_Dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                        // This cuts the last folder off the executable's directory and keeps the
                        // trailing backslash. For example, "C:\App\Bin" becomes "C:\App\", and To
                        // "Sub\" becomes "C:\App\Sub\".
                        C_Dir = C_Dir.Remove(C_Dir.LastIndexOf("\\") + 1);
                        To = C_Dir + To;
                        break;
                    case "system":
                        C_Dir = Environment.SystemDirectory;
                        // For example, "C:\Windows\System32" becomes "C:\Windows\", and then
                        // "C:\Windows\System\" before To is appended.
                        C_Dir = C_Dir.Remove(C_Dir.LastIndexOf("\\") + 1);
                        C_Dir += "System\\";
                        To = C_Dir + To;
                        break;
                    case "system32":
                        C_Dir = Environment.SystemDirectory;
                        // No trailing backslash is added after To, so To must end with one for the
                        // file names appended later to land inside it.
                        To = C_Dir + @"\" + To;
                        break;
                    case "mqexits":
                        RegistryKey CurrentVersion = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM\MQSeries\CurrentVersion");
                        // The root is read from the FilePath value of that key, and an "exits"
                        // folder below it is used.
                        C_Dir = CurrentVersion.GetValue("FilePath").ToString();
                        CurrentVersion.Close();
                        To = C_Dir + @"\exits\" + To;
                        break;
                }

                // From here on To holds the absolute directory and replaces the configured value,
                // so the log line shows the resolved path. OldTo keeps the original relative form.
                if (!Directory.Exists(To)) Directory.CreateDirectory(To);

                // WorkDir and OldTo are joined by plain concatenation, so the backup keeps the
                // same relative layout under WorkDir.
                Directory.CreateDirectory(WorkDir + OldTo); // каталог резервной копии
                // The backup is taken first, so the original file is saved before anything is
                // deleted. Passing true overwrites a backup left by an earlier run.
                File.Copy(To + this.file, WorkDir + OldTo + this.file, true);
                // This is a copy followed by a delete rather than a move; true overwrites any
                // existing file named NewName.
                File.Copy(To + this.file, To + this.NewName, true);
                File.Delete(To + this.file);

                this.LogInfo = ReturnLogInfo(null);
            }
            catch (Exception e)
            {
                OperationWithErrors = true;
                // A message box is shown before logging, so the run waits until the user closes
                // it.
                MessageBox.Show(e.Message, "Обновление СПФИ: Переименование файла");
                this.LogInfo = ReturnLogInfo(e.Message);
            }
        }

        #region
        public string file { get; set; }
        public string Path { get; set; }
        public string To { get; set; }
        public string NewName { get; set; }
        #endregion

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="element">Xml-узел</param>
        public RenameFile(XmlElement element)
        {
            // The file name is the element text; the other three settings are attributes. For any
            // root except the one left unchanged, To is relative.
            this.file = element.InnerText;
            this.Path = element.GetAttribute("Path");
            this.To = element.GetAttribute("To");
            this.NewName = element.GetAttribute("NewName");

            this.If_FileExist = element.GetAttribute("If_FileExist");
            this.If_FileExist_Path = element.GetAttribute("If_FileExist_Path");
            this.If_RegKeyExist_Name = element.GetAttribute("If_RegKeyExist_Name");
            this.If_RegKeyExist_Path = element.GetAttribute("If_RegKeyExist_Path");
            this.If_RegKey_Path = element.GetAttribute("If_RegKey_Path");
            this.If_RegKey_Name = element.GetAttribute("If_RegKey_Name");
            this.If_RegKey_Value = element.GetAttribute("If_RegKey_Value");
        }

        /// <summary>
        /// Текстовое представление операции
        /// </summary>
        /// <returns>Текстовое описание операции</returns>
        public override string ReturnDesciption()
        {
            return "Переименование файла " + file;
        }

        /// <summary>
        /// Действия при удачном выполнении операции
        /// </summary>
        /// <param name="ErrorDescription">Текст ошибки</param>
        /// <returns>Информацию о результатах выполнения операции</returns>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            // The line shows old and new names, the root name in brackets and To. After Operation
            // has run, To is the resolved absolute directory, not the configured value.
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "RenameFile: Переименование файла " + file + "-> " + NewName + " в каталоге: (" + Path + ") " + To + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            else if (ErrorDescription == "Операция была пропущена.")
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "RenameFile: Переименование файла " + file + "-> " + NewName + " в каталоге: (" + Path + ") " + To + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "RenameFile: Переименование файла " + file + "-> " + NewName + " в каталоге: (" + Path + ") " + To + "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd(new char[] { });
        }

    }
}
