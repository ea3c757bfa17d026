namespace ZenroTo.Common.ControlSnapIn.PKS
{
    using System;
    using System.Collections.Generic;
    using Microsoft.Win32;
    using ZenroTo.Common.ControlSnapIn.BaseClasses;
    using ZenroTo.Common.ControlSnapIn.PKS.Properties;
    using ZenroTo.Core.Extensions;

    /// <summary>
    /// Класс модуля (элемента управления)
    /// </summary>
    public class Module : ExtensionBase
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="regKey">Раздел системного реестра</param>
        /// <param name="keyName">Имя модуля</param>
        /// <param name="basePath">Путь к установочной папке</param>
        public Module(RegistryKey regKey, string keyName, string basePath)
            :
                base(regKey, keyName, basePath)
        {
        }

        /// <summary>
        /// Признак отображения в консоли
        /// </summary>
        public bool Enable { get; private set; }

        /// <summary>
        /// Признак работы модуля
        /// </summary>
        public new bool IsRunning()
        {
            return base.IsRunning();
        }

        /// <summary>
        /// Метод инициализации полей объекта из реестра
        /// </summary>
        /// <param name="regKey">Класс работы с реестром</param>
        /// <param name="keyName">Имя раздела</param>
        protected sealed override void InitFields(RegistryKey regKey, string keyName)
        {
            try
            {
                Name = keyName;

                FileName = RegKey.GetValueEx<string>(Resources.RegKey_FileName, string.Empty);
                Arguments = RegKey.GetValueEx<string>(Resources.RegKey_Param, string.Empty);
                Description = RegKey.GetValueEx<string>(Resources.RegKey_Description, string.Empty);
                Enable = RegKey.GetValueEx<int>(Resources.RegKey_ShowOnConsole, 1) > 0;
            }
            catch (Exception ex)
            {
                // Запись в лог
                Core.Event.Logging.Instance.Put(ex);
            }
        }

        /// <summary>
        /// Метод инициализации списка модулей, отображаемых в консоли
        /// </summary>
        /// <param name="regKey">Класс работы с реестром</param>
        /// <param name="writable">Режим инициализации</param>
        /// <param name="basePath">Базовый путь вызова данных</param>
        /// <returns>Список объектов</returns>
        public static List<Module> Initialize(RegistryKey regKey, bool writable, string basePath)
        {
            var list = new List<Module>(0);

            if (regKey != null)
            {
                foreach (var keyName in regKey.GetSubKeyNames())
                {
                    var module = new Module(regKey.OpenSubKey(keyName, writable), keyName, basePath);

                    if (module.Enable) list.Add(module);
                }
            }

            return list;
        }
    }
}
