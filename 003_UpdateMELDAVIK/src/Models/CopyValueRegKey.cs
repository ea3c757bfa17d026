/*
 * Copies one named value from a key under HKEY_LOCAL_MACHINE to a value under another key, as one
 * step of an update. The constructor takes the paths, value names and precondition attributes from
 * an XML element. Operation does the copy and stores the outcome in LogInfo, setting
 * OperationWithErrors on failure, while the two Return methods give the text for the operation
 * list and for the update log.
 */
using System;
using System.Xml;

using Microsoft.Win32;

namespace UpdateMELDAVIK.Models
{    
    public class CopyValueRegKey : BaseOperation
    {
        public string SourcePath { get; set; }
        public string SourceKey { get; set; }

        public string DestinationPath { get; set; }
        public string DestinationKey { get; set; }

        public CopyValueRegKey(XmlElement element)
        {
            // GetAttribute returns an empty string for an absent attribute, so missing settings
            // become empty strings rather than null.
            this.SourcePath = element.GetAttribute("SourcePath");
            this.SourceKey = element.GetAttribute("SourceKey");
            this.DestinationPath = element.GetAttribute("DestinationPath");
            this.DestinationKey = element.GetAttribute("DestinationKey");

            //Предусловия

            this.If_FileExist = element.GetAttribute("If_FileExist");
            // These go into fields inherited from BaseOperation; nothing in this class reads them.
            this.If_FileExist_Path = element.GetAttribute("If_FileExist_Path");
            this.If_RegKeyExist_Name = element.GetAttribute("If_RegKeyExist_Name");
            this.If_RegKeyExist_Path = element.GetAttribute("If_RegKeyExist_Path");
            this.If_RegKey_Path = element.GetAttribute("If_RegKey_Path");
            this.If_RegKey_Name = element.GetAttribute("If_RegKey_Name");
            this.If_RegKey_Value = element.GetAttribute("If_RegKey_Value");
        }

        public override void Operation()
        {
            // OpenSubKey gives null for an absent source key, so GetValue then throws and the
            // catch logs an error; CreateSubKey opens the destination for writing and creates it
            // if it is absent.
            try
            {
                using RegistryKey Data_S = Registry.LocalMachine.OpenSubKey(SourcePath);
                using RegistryKey Data_D = Registry.LocalMachine.CreateSubKey(DestinationPath);

                // Only the data is copied; SetValue picks the destination kind from the .NET type
                // of the returned object.
                Data_D.SetValue(DestinationKey, Data_S.GetValue(SourceKey));
                LogInfo = ReturnLogInfo(null);
            }
            catch (Exception e)
            {
                LogInfo = ReturnLogInfo(e.Message);
                OperationWithErrors = true;
            }
        }

        public override string ReturnDesciption()
        {
            return "Копирование значения ключа реестра " + SourcePath + "\\" + SourceKey + " в " + DestinationPath + "\\" + DestinationKey;
        }

        public override string ReturnLogInfo(string ErrorDescription)
        {
            // Null means success, the exact skip sentence means the step did not run, and anything
            // else is an error message trimmed of trailing whitespace such as a final line break.
            // The status line is indented 22 spaces, the length of the "[yyyy-MM-dd HH:mm:ss] "
            // prefix (1+10+1+8+1+1), so it lines up under the first line's text.
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ")
                    + "CopyValueRegKey: Копирование значения ключа реестра " + SourcePath + "\\" + SourceKey 
                    + " в " + DestinationPath + "\\" + DestinationKey
                    + "\r\n" + new String(' ', 22) + "Статус: УСПЕШНО";
            else
                if (ErrorDescription == "Операция была пропущена.")
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ")
                        + "CopyValueRegKey: Копирование значения ключа реестра " + SourcePath + "\\" + SourceKey
                        + " в " + DestinationPath + "\\" + DestinationKey
                        + "\r\n" + new String(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
                else
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ")
                        + "CopyValueRegKey: Копирование значения ключа реестра " + SourcePath + "\\" + SourceKey
                        + " в " + DestinationPath + "\\" + DestinationKey
                        + "\r\n" + new String(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
        }
    }
}
