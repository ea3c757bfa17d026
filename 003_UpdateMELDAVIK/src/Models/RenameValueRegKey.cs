/*
 * Renames a value inside one key under HKEY_LOCAL_MACHINE as an update step, by writing its data
 * under the new name and then deleting the old name. The key path and old name come from
 * attributes and the new name from the element's inner text, while precondition attributes go to
 * inherited fields. Operation records its outcome in LogInfo and OperationWithErrors, using the
 * same three log forms as CopyValueRegKey.
 */
using System;
using System.Xml;

using Microsoft.Win32;

namespace UpdateMELDAVIK.Models
{
    public class RenameValueRegKey : BaseOperation
    {
        public string Path { get; set; }
        public string Key { get; set; }
        public string NewKey { get; set; }

        public RenameValueRegKey(XmlElement element)
        {
            this.Path = element.GetAttribute("Path");
            this.Key = element.GetAttribute("Key");
            // For <RenameValueRegKey Path="..." Key="Old">New</RenameValueRegKey> this is New,
            // including any whitespace inside the element.
            this.NewKey = element.InnerText;

            //Предусловия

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
                // CreateSubKey returns the key opened for writing, which SetValue and DeleteValue
                // both need; an absent key is created.
                using(RegistryKey Data = Registry.LocalMachine.CreateSubKey(Path))
                {
                    // Reading without expansion and writing with the original kind keeps a
                    // REG_EXPAND_SZ value with its %NAME% references intact, rather than turning
                    // it into plain expanded text.
                    Data.SetValue(NewKey, Data.GetValue(Key, null, RegistryValueOptions.DoNotExpandEnvironmentNames), Data.GetValueKind(Key));
                    // The old name is deleted only after the write succeeds; if SetValue throws,
                    // the original value stays in place.
                    Data.DeleteValue(Key);
                }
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
            return "Переименование ключа реестра " + Path + "\\" + Key;
        }

        public override string ReturnLogInfo(string ErrorDescription)
        {
            // Null is success, the skip sentence is not run, anything else an error; the second
            // line is indented to sit under the 22-character timestamp prefix.
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ")
                    + "RenameValueRegKey: Переименование ключа реестра " + Path + "\\" + Key + " Новое значение: " + NewKey
                    + "\r\n" + new String(' ', 22) + "Статус: УСПЕШНО";
            else
                if (ErrorDescription == "Операция была пропущена.")
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ")
                        + "RenameValueRegKey: Переименование ключа реестра " + Path + "\\" + Key + " Новое значение: " + NewKey
                        + "\r\n" + new String(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
                else
                    return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ")
                        + "RenameValueRegKey: Переименование ключа реестра " + Path + "\\" + Key + " Новое значение: " + NewKey
                        + "\r\n" + new String(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd();
        }
    }
}
