/*
 * Creates one directory named by an XML element, resolving To against a base folder chosen by the
 * Path keyword. It uses the same four keywords as the other folder steps. Operation rewrites To in
 * place, then either creates the folder and logs success or, if it already exists, marks the step
 * Skipped and logs the skip text. Errors are logged, flagged and shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Ionic.Zip;
using Microsoft.Win32;
using System.Reflection;
using System.Windows;
namespace UpdateMELDAVIK.Models
{
    public class CreateFolder : BaseOperation
    {
        /// <summary>
        /// Base keyword. An empty or unknown value leaves To as written, so a relative To is then
        /// resolved by CreateDirectory against the process's current directory.
        /// </summary>
        public String Path { get; set; }
        public String To { get; set; }
        public CreateFolder(XmlElement element)
        {
            this.Path = element.GetAttribute("Path");
            // Folder to create, relative to the chosen base. Operation overwrites it with the
            // resolved path.
            this.To = element.GetAttribute("To");
            this.If_FileExist = element.GetAttribute("If_FileExist");
            this.If_FileExist_Path = element.GetAttribute("If_FileExist_Path");
            this.If_RegKeyExist_Name = element.GetAttribute("If_RegKeyExist_Name");
            this.If_RegKeyExist_Path = element.GetAttribute("If_RegKeyExist_Path");
            this.If_RegKey_Path = element.GetAttribute("If_RegKey_Path");
            this.If_RegKey_Name = element.GetAttribute("If_RegKey_Name");
            this.If_RegKey_Value = element.GetAttribute("If_RegKey_Value");
        }
        public override void Operation()
        {
            try
            {
                string value = "";
                // "complex" gives the parent of the assembly's folder with a trailing backslash,
                // "system" gives the system directory's parent plus System\, "system32" gives the
                // system directory plus a backslash, and "mqexits" gives the registry FilePath
                // plus \exits\.
                switch (Path.ToLower())
                {
                    case "complex":
                        value = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                        value = value.Remove(value.LastIndexOf("\\") + 1);
                        To = value + To;
                        break;
                    case "system":
                        value = Environment.SystemDirectory;
                        value = value.Remove(value.LastIndexOf("\\") + 1);
                        value += "System\\";
                        To = value + To;
                        break;
                    case "system32":
                        value = Environment.SystemDirectory;
                        To = value + "\\" + To;
                        break;
                    case "mqexits":
                        // A missing key or FilePath value throws on dereference and is handled by
                        // the catch below.
                        RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\IBM\MQSeries\CurrentVersion");
                        value = baseKey.GetValue("FilePath").ToString();
                        baseKey.Close();
                        To = value + "\\exits\\" + To;
                        break;
                }

                // An existing folder is not an error: the step is flagged Skipped and logged with
                // the skip text, which ReturnLogInfo maps to the not-executed status.
                if (!System.IO.Directory.Exists(this.To))
                {
                    // Also creates any missing parent folders of the resolved path.
                    Directory.CreateDirectory(this.To);
                    LogInfo = ReturnLogInfo(null);
                }
                else
                {
                    LogInfo = ReturnLogInfo("Операция была пропущена.");
                    this.Skipped = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure in resolution or creation sets the error flag and records the
                // exception message as the error status.
                OperationWithErrors = true;
                MessageBox.Show(ex.Message, "Обновление СПФИ: Копирование файла");
                LogInfo = ReturnLogInfo(ex.Message);
            }


        }

        /// <summary>
        /// Uses To, so after Operation it shows the resolved path rather than the attribute.
        /// </summary>
        public override string ReturnDesciption()
        {
            return "Создание каталога " + this.To;
        }
        /// <summary>
        /// Same two-line layout as the other folder steps: the 22 spaces match the length of the
        /// "[yyyy-MM-dd HH:mm:ss] " prefix.
        /// </summary>
        public override string ReturnLogInfo(String ErrorDescription)
        {
            String returnValue = "";
            // Null gives success, and the exact skip text passed above gives not executed.
            // Anything else is an error message, trimmed at its end.
            if (ErrorDescription == null)
            {
                returnValue = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CreateFolder: Создание каталога (" + this.Path + ") " + this.To + "\r\n" +
                                    new String(' ', 22) + "Статус: УСПЕШНО";
            }
            else if ((ErrorDescription == "Операция была пропущена."))
            {
                returnValue = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CreateFolder: Создание каталога (" + this.Path + ") " + this.To + "\r\n" +
                                    new String(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            }
            else
            {
                returnValue = DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CreateFolder: Создание каталога (" + this.Path + ") " + this.To + "\r\n" +
                                    new String(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
            }

            return returnValue;
        }

    }
}
