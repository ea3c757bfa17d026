/*
 * Writes one named value under an HKEY_LOCAL_MACHINE key, creating the key if it is missing. The
 * constructor takes the key path, value name and type name from attributes and the value data from
 * the element text. Operation maps the type name to a RegistryValueKind, and SetValue converts the
 * text where that kind needs a number or bytes. Any failure, including an unrecognised type name,
 * is caught and turned into an error line in LogInfo, with OperationWithErrors set.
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
    /// Присвоение значения ключу реестра
    /// </summary>
    public class ChangeValueRegKey : BaseOperation
    {
        public override void Operation()
        {
            try
            {

                // CreateSubKey opens the key for writing and creates every missing level of Path.
                // Because this runs before the switch, the key exists afterwards even when Type is
                // rejected below.
                using (RegistryKey Directory = Registry.LocalMachine.CreateSubKey(this.Path))
                {
                    // Type is matched case-sensitively against the registry type names, so
                    // "REG_SZ" matches and "reg_sz" falls to the default branch.
                    switch (this.Type)
                    {
                        case "REG_SZ":
                            Directory.SetValue(this.Key, this.Value, RegistryValueKind.String);
                            break;
                        case "REG_MULTI_SZ":
                            // The single text becomes a one-element string array, so exactly one
                            // line is stored; for example "abc" is written as {"abc"}.
                            Directory.SetValue(this.Key, new[] { this.Value }, RegistryValueKind.MultiString);
                            break;
                        case "REG_EXPAND_SZ":
                            Directory.SetValue(this.Key, this.Value, RegistryValueKind.ExpandString);
                            break;
                        case "REG_QWORD":
                            // For this kind SetValue converts the string to a 64-bit integer. Text
                            // that is not a number throws, and the catch logs it as an error.
                            Directory.SetValue(this.Key, this.Value, RegistryValueKind.QWord);
                            break;
                        case "REG_DWORD":
                            // Here the string is converted to a 32-bit integer instead; for
                            // example "1" stores 1.
                            Directory.SetValue(this.Key, this.Value, RegistryValueKind.DWord);
                            break;
                        // For example, "0A1B" is parsed into the two bytes 0x0A and 0x1B. Text
                        // that the parser cannot read throws and is logged as an error.
                        case "REG_BINARY":
                            // Двоичные данные задаются шестнадцатеричной строкой
                            Directory.SetValue(this.Key, System.Runtime.Remoting.Metadata.W3cXsd2001.SoapHexBinary.Parse(this.Value).Value, RegistryValueKind.Binary);
                            break;
                        case "REG_NONE":
                            Directory.SetValue(this.Key, this.Value, RegistryValueKind.None);
                            break;
                        // This case name is the bare word "Unknown", not a REG_ name.
                        case "Unknown":
                            Directory.SetValue(this.Key, this.Value, RegistryValueKind.Unknown);
                            break;
                        default:
                            // Throwing here sends an unrecognised type name through the catch, so
                            // the operation is reported as an error rather than a success.
                            throw new ArgumentException("Неизвестный тип значения: " + this.Type);
                    }
                }
                // Reached only when SetValue returned without throwing.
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
        public string Type { get; set; }
        public string Value { get; set; }
        #endregion

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="element">Xml-узел</param>
        public ChangeValueRegKey(XmlElement element)
        {
            this.Path = element.GetAttribute("Path");
            this.Key = element.GetAttribute("Key");
            this.Type = element.GetAttribute("Type");
            // The value data is the element text, while path, name and type are attributes.
            this.Value = element.InnerText;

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
            return "Присвоение значения ключу реестра " + Path + "\\" + Key;
        }

        /// <summary>
        /// Действия при удачном выполнении операции
        /// </summary>
        /// <param name="ErrorDescription">Текст ошибки</param>
        /// <returns>Информацию о результатах выполнения операции</returns>
        public override string ReturnLogInfo(string ErrorDescription)
        {
            // The log line shows the value and its type in brackets. For example, Path
            // "SOFTWARE\X", Key "Ver", Value "2" and Type "REG_DWORD" give "SOFTWARE\X\Ver = 2
            // (REG_DWORD)". The status follows the same null, skip-text and error rule, with a
            // 22-space indent matching the timestamp width.
            if (ErrorDescription == null)
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "ChangeValueRegKey: Присвоение значения ключу реестра " + Path + "\\" + Key + " = " + Value + " (" + Type + ")\r\n" + new string(' ', 22) + "Статус: УСПЕШНО";
            else if (ErrorDescription == "Операция была пропущена.")
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "ChangeValueRegKey: Присвоение значения ключу реестра " + Path + "\\" + Key + " = " + Value + " (" + Type + ")\r\n" + new string(' ', 22) + "Статус: НЕ ВЫПОЛНЯЛОСЬ ";
            else
                return DateTime.Now.ToString("[yyyy-MM-dd HH:mm:ss] ") + "ChangeValueRegKey: Присвоение значения ключу реестра " + Path + "\\" + Key + " = " + Value + " (" + Type + ")\r\n" + new string(' ', 22) + "Статус: ОШИБКА - " + ErrorDescription.TrimEnd(new char[] { });
        }

    }
}
