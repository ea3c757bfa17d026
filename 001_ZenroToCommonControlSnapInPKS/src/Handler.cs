namespace ZenroTo.Common.ControlSnapIn.PKS
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Microsoft.Win32;
    using ZenroTo.Common.ControlSnapIn.BaseClasses;
    using ZenroTo.Common.ControlSnapIn.PKS.Properties;
    using ZenroTo.Core.Extensions;

    /// <summary>
    /// Класс обработчика
    /// </summary>
    public class Handler : HandlerBase
    {
        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="regKey">Раздел системного реестра</param>
        /// <param name="keyName">Имя обработчика</param>
        /// <param name="basePath">Путь к установочной папке</param>
        public Handler(RegistryKey regKey, string keyName, string basePath)
            :
                base(regKey, keyName, basePath)
        {
        }

        /// <summary>
        /// Метод записи полей объекта в реестр
        /// </summary>
        /// <returns>Результат сохранения</returns>
        public override bool SaveFields()
        {
            try
            {
                if (this.RegKey != null)
                {
                    // Запись общих полей
                    this.RegKey.SetValue(Resources.RegKey_AutoRun, (int)this.RunMode, RegistryValueKind.DWord);
                    this.RegKey.SetValue(Resources.RegKey_StartView, (int)this.StartView, RegistryValueKind.DWord);

                    this.RegKey.Flush();

                    return true;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return false;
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

                // Получаем необходимые значения из реестра
                RunMode = RegKey.GetValueEx<int>(Resources.RegKey_AutoRun, 0) == 0 ? RunType.Manual : RunType.Auto;
                StartView = (ProcessWindowStyle)RegKey.GetValueEx<int>(Resources.RegKey_StartView, ProcessWindowStyle.Normal);

                FileName = RegKey.GetValueEx<string>(Resources.RegKey_FileName, string.Empty);
                Arguments = RegKey.GetValueEx<string>(Resources.RegKey_Param, string.Empty);

                Description = RegKey.GetValueEx<string>(Resources.RegKey_Description, string.Empty);

                Enable = RegKey.GetValueEx<int>(Resources.RegKey_ShowOnConsole, 1) > 0;
                PrlNumber = RegKey.GetValueEx<int>(Resources.RegKey_PrlNumber, 0);
                PrlQueueName = RegKey.GetValueEx<string>(Resources.RegKey_PrlQueueName, string.Empty);
            }
            catch (Exception ex)
            {
                // Запись в лог
                Core.Event.Logging.Instance.Put(ex);
            }
        }

        /// <summary>
        /// Метод инициализации списка объектов
        /// </summary>
        /// <param name="regKey">Класс работы с реестром</param>
        /// <param name="writable">Режим инициализации</param>
        /// <param name="basePath">Базовый путь вызова данных</param>
        /// <returns>Список объектов</returns>
        public static List<Handler> Initialize(RegistryKey regKey, bool writable, string basePath)
        {
            var list = new List<Handler>(0);

            try
            {
                if (regKey != null)
                {
                    foreach (var keyName in regKey.GetSubKeyNames())
                    {
                        list.Capacity = regKey.SubKeyCount;

                        var registryObj = regKey.OpenSubKey(keyName, writable);
                        
                        list.Add(new Handler(registryObj, keyName, basePath));
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return list;
        }
    }
}
