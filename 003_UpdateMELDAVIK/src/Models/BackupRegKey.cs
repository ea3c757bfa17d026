/*
 * Exports one HKEY_LOCAL_MACHINE key to a .reg file in WorkDir by running regedit as a child
 * process and waiting for it to finish. The constructor reads the export file name and the key
 * path from an XML element, along with the If_ condition attributes that every operation here
 * reads. Operation builds the command line and treats any non-zero exit code as failure. It stores
 * a formatted result line in LogInfo either way. Exceptions never leave Operation: they set
 * OperationWithErrors and their message goes into the log text.
 */
using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Windows;
using System.Security.AccessControl;
using System.Security.Principal;

namespace UpdateMELDAVIK.Models
{
    /// <summary>
    /// Резервное копирование ключа реестра
    /// </summary>
    public class BackupRegKey : BaseOperation
    {
        public override void Operation()
        {
            try
            {
                // Both arguments are wrapped in double quotes so that paths with spaces each reach
                // regedit as one argument. For example, Name "App" and Path "SOFTWARE\X" give: /e
                // "<WorkDir>\App.reg" "HKEY_LOCAL_MACHINE\SOFTWARE\X".
                string my_File = "\"" + WorkDir + "\\" + this.Name + ".reg" + "\"";
                string my_RegKey = "\"HKEY_LOCAL_MACHINE\\" + this.Path + "\"";

                using Process Editorprocess = new Process();
                Editorprocess.StartInfo.FileName = "regedit.exe";
                Editorprocess.StartInfo.UseShellExecute = false;
                Editorprocess.StartInfo.Arguments = @"/e " + my_File + " " + my_RegKey;
                Editorprocess.Start();
                // ExitCode can only be read after the process has ended, so the wait has to come
                // first.
                Editorprocess.WaitForExit();
                if (Editorprocess.ExitCode != 0)
                    throw new Exception("Код возврата (" + Editorprocess.ExitCode + ") не соответствует успешному (0).");

                // A null argument selects the success text in ReturnLogInfo.
                this.LogInfo = ReturnLogInfo(null);
            }
            catch (Exception e)
            {
                OperationWithErrors = true;
                this.LogInfo = ReturnLogInfo(e.Message);
            }
        }

        #region
        public string Name { get; set; }
        public string Path { get; set; }
        #endregion

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="element">Xml-узел</param>
        public BackupRegKey(XmlElement element)
        {
            this.Name = element.GetAttribute("Name");
            // The key path comes from the element text, while the file name is an attribute.
            // XmlElement.GetAttribute returns an empty string for a missing attribute, not null.
            this.Path = element.InnerText;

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
            return "Резервное копирование ключа реестра " + Path;
        }

        /// <summary>
        /// Действия при удачном выполнении операции
        /// </summary>
        /// <param name="ErrorDescription">Текст ошибки</param>
        /// <returns>Информацию о результатах выполнения операции</returns>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            // The status line is indented by 22 spaces, the length of the "[yyyy-MM-dd HH:mm:ss] "
            // prefix (1+10+1+8+1+1), so it lines up under the message. Only an exact match of the
            // skip text selects the skipped status. Any other non-null text is an error, and
            // TrimEnd with an empty array strips trailing whitespace from it.
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "BackupRegKey: Резервное копирование ключа реестра " + Path + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            else if (ErrorDescription == "Операция была пропущена.")
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "BackupRegKey: Резервное копирование ключа реестра " + Path + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "BackupRegKey: Резервное копирование ключа реестра " + Path + "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd(new char[] { });
        }

    }
}
