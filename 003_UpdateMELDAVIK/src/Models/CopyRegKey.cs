/*
 * Copies a registry subkey from one HKEY_LOCAL_MACHINE location to another by delegating to
 * RegistryUtilities.CopyKey. The constructor reads the source and destination parent paths and key
 * names from attributes, together with the If_ condition attributes. Operation opens both parent
 * keys for writing and passes them, with the two key names, to CopyKey. It then records the
 * outcome in LogInfo; a thrown exception sets OperationWithErrors and puts its message into the
 * log instead.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Windows;
using System.Security.AccessControl;
using System.Security.Principal;
using UpdateMELDAVIK.Classes;

namespace UpdateMELDAVIK.Models
{
    /// <summary>
    /// Копирование ключа в реестре
    /// </summary>
    public class CopyRegKey : BaseOperation
    {
        public override void Operation()
        {
            try
            {
                using RegistryKey OldDirectory = Registry.LocalMachine.OpenSubKey(this.SourcePath, true);
                using RegistryKey NewDirectory = Registry.LocalMachine.OpenSubKey(this.DestinationPath, true);
                // Both parents were opened with write access, and the using declarations keep them
                // open until the try block ends, so CopyKey works on live handles. OpenSubKey
                // returns null for a path that does not exist, and that null is what CopyKey then
                // receives.
                RegistryUtilities ru = new RegistryUtilities();

                // The source is given as a parent key plus the name SourceKey, and the target as a
                // parent key plus DestinationKey. For example: SourcePath "SOFTWARE\A", SourceKey
                // "K", DestinationPath "SOFTWARE\B", DestinationKey "K2".
                ru.CopyKey(OldDirectory, this.SourceKey, NewDirectory, this.DestinationKey);

                // Only reached when CopyKey returned without throwing; the success line then names
                // both full paths.
                this.LogInfo = ReturnLogInfo(null);
            }
            catch (Exception e)
            {
                this.LogInfo = ReturnLogInfo(e.Message);
                OperationWithErrors = true;
            }
        }

        #region
        public string SourcePath { get; set; }
        public string SourceKey { get; set; }
        public string DestinationPath { get; set; }
        public string DestinationKey { get; set; }
        #endregion

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="element">Xml-узел</param>
        public CopyRegKey(XmlElement element)
        {
            this.SourcePath = element.GetAttribute("SourcePath");
            this.SourceKey = element.GetAttribute("SourceKey");
            this.DestinationPath = element.GetAttribute("DestinationPath");
            // All four locations are attributes, so the element text is not read for this
            // operation.
            this.DestinationKey = element.GetAttribute("DestinationKey");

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
            // With the example above this reads "... SOFTWARE\A\K в SOFTWARE\B\K2".
            return "Копирование ключа реестра " + SourcePath + "\\" + SourceKey + " в " + DestinationPath + "\\" + DestinationKey;
        }

        /// <summary>
        /// Действия при удачном выполнении операции
        /// </summary>
        /// <param name="ErrorDescription">Текст ошибки</param>
        /// <returns>Информацию о результатах выполнения операции</returns>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            // The status choice works the same way as in the other operations. Null means success,
            // the exact skip text means skipped, and anything else is an error with its trailing
            // whitespace trimmed, on a line indented 22 spaces to sit under the message.
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyRegKey: Копирование ключа реестра " + SourcePath + "\\" + SourceKey + " в " + DestinationPath + "\\" + DestinationKey + "\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            else if (ErrorDescription == "Операция была пропущена.")
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyRegKey: Копирование ключа реестра " + SourcePath + "\\" + SourceKey + " в " + DestinationPath + "\\" + DestinationKey + "\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "CopyRegKey: Копирование ключа реестра " + SourcePath + "\\" + SourceKey + " в " + DestinationPath + "\\" + DestinationKey + "\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd(new char[] { });
        }

    }
}
