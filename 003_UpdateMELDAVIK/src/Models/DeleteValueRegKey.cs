/*
 * Removes one named value, not a key, from an HKEY_LOCAL_MACHINE key. The key path is an attribute
 * and the value name is the element text, stored in Key. Operation opens the key for writing,
 * deletes the value and logs; an exception sets OperationWithErrors and its message goes into
 * LogInfo.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Windows;
using System.Security.AccessControl;
using System.Security.Principal;

namespace UpdateMELDAVIK.Models
{
    /// <summary>
    /// Удаление значения ключа реестра
    /// </summary>
    public class DeleteValueRegKey : BaseOperation
    {
        public override void Operation()
        {
            try
            {
                // Write access is required to delete a value. A missing Path makes OpenSubKey
                // return null, so the next call throws.
                using (RegistryKey Creation = Registry.LocalMachine.OpenSubKey(this.Path, true))
                {
                    // Key holds a value name here. DeleteValue throws when no value with that name
                    // exists, so deleting an already-absent value is logged as an error.
                    Creation.DeleteValue(this.Key);
                }
                // Written only after the value was removed and the key handle was disposed.
                this.LogInfo = ReturnLogInfo(null);
            }
            catch (Exception e)
            {
                this.LogInfo = ReturnLogInfo(e.Message);
                OperationWithErrors = true;
            }
        }

        #region
        public string Path { get; set; }
        public string Key { get; set; }
        #endregion

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="element">Xml-узел</param>
        public DeleteValueRegKey(XmlElement element)
        {
            this.Path = element.GetAttribute("Path");
            // The value name comes from the element text; an empty text names the key's default
            // value.
            this.Key = element.InnerText;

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
            return "Удаление ключа реестра " + Path + "\\" + Key;
        }

        /// <summary>
        /// Действия при удачном выполнении операции
        /// </summary>
        /// <param name="ErrorDescription">Текст ошибки</param>
        /// <returns>Информацию о результатах выполнения операции</returns>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            // The log line shows the key path and value name joined by a backslash, e.g.
            // "SOFTWARE\X\Ver". The status follows the usual null, skip-text and error rule.
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteValueRegKey: Удаление значения ключа реестра " + Path + "\\" + Key + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            else if (ErrorDescription == "Операция была пропущена.")
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteValueRegKey: Удаление значения ключа реестра " + Path + "\\" + Key + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "DeleteValueRegKey: Удаление значения ключа реестра " + Path + "\\" + Key + "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd(new char[] { });
        }

    }
}
