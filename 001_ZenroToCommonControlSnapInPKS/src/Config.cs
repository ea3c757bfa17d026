namespace ZenroTo.Common.ControlSnapIn.PKS
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Win32;
    using ZenroTo.Common.ControlSnapIn.Service;
    using ZenroTo.Core.Extensions;

    /// <summary>
    /// Класс хранения реестра
    /// </summary>
    internal static class Config
    {
        #region Поля

        #region Ветки реестра

        /// <summary>
        /// Базовая ветка
        /// </summary>
        private static RegistryKey _baseBTCKey;

        /// <summary>
        /// Ветка настроек
        /// </summary>
        private static RegistryKey _optionsKey;

        /// <summary>
        /// Ветка обработчиков
        /// </summary>
        private static RegistryKey _handlersKey;

        /// <summary>
        /// Ветка модулей
        /// </summary>
        private static RegistryKey _modulesKey;
        
        /// <summary>
        /// Ветка настроек I1 зеркало
        /// </summary>
        private static RegistryKey _PKSInFileClient;

        /// <summary>
        /// Ветка настроек I1 основной
        /// </summary>
        private static RegistryKey _PKSInFinDoc;

        /// <summary>
        /// Ветка настроек оабота Шлюза очереди исходящих документ
        /// </summary>
        private static RegistryKey _PKSOutOutQueGate;

        #endregion

        /// <summary>
        /// Коллекция обработчиков
        /// </summary>
        private static List<Handler> _handlers;

        /// <summary>
        /// Коллекция модулей
        /// </summary>
        private static List<Module> _modules;

        #endregion

        #region Методы

        /// <summary>
        /// Метод получения ветки базовых ключей
        /// </summary>
        /// <returns>Ключ базовых настроек</returns>
        public static RegistryKey GetBaseBTCKey()
        {
            return _baseBTCKey.GetOrOpenEx(Properties.Settings.Default.BaseVELVEROKey, false);
        }

        /// <summary>
        /// Метод получения рабочей ветки настроек
        /// </summary>
        /// <returns>Ключ 'Параметры'</returns>
        public static RegistryKey GetOptionsKey()
        {
            return _optionsKey.GetOrOpenEx(Properties.Settings.Default.OptionsKey, true);
        }

        /// <summary>
        /// Метод получения ветки обработчиков
        /// </summary>
        /// <returns>Ключ обработчиков</returns>
        public static RegistryKey GetHandlersKey()
        {
            return _handlersKey.GetOrOpenEx(Properties.Settings.Default.HandlersKey, false);
        }

        /// <summary>
        /// Метод получения ветки модулей
        /// </summary>
        /// <returns>Ключ модулей</returns>
        private static RegistryKey GetModulesKey()
        {
            return _modulesKey.GetOrOpenEx(Properties.Settings.Default.ModulesKey, false);
        }
        
        /// <summary>
        /// Получить ключ настроек I1 Зеркало
        /// </summary>
        /// <returns> Ключ для настройки I1 Зеркало.</returns>
        public static RegistryKey GetPKSInFileClient()
        {
            return _PKSInFileClient.GetOrOpenEx(Properties.Settings.Default.PKSInFileClient, true);
        }

        /// <summary>
        /// Получить ключ настроек I1 Основной
        /// </summary>
        /// <returns> Ключ для настройки .</returns>
        public static RegistryKey GetPKSInFinDoc()
        {
            return _PKSInFinDoc.GetOrOpenEx(Properties.Settings.Default.PKSInFinDoc, true);
        }

        /// <summary>
        /// Получить ключ настроек для оабтоа PKSOutOutQueGate 
        /// </summary>
        /// <returns> Ключ для настройки .</returns>
        public static RegistryKey GetPKSOutOutQueGate()
        {
            return _PKSOutOutQueGate.GetOrOpenEx(Properties.Settings.Default.PKSOutQueGate, true);
        }

        /// <summary>
        /// Метод получения коллекции модулей
        /// </summary>
        /// <returns>Коллекция модулей</returns>
        public static List<Module> GetModules()
        {
            if (_modules != null) return _modules;

            try
            {
                var pathInstall = Option.BinPath.Value.Get<string>();

                _modules = Module.Initialize(GetModulesKey(), false, pathInstall);

                return _modules;
            }
            catch (System.Exception ex)
            {
                // Запись в лог
                Core.Event.Logging.Instance.Put(ex);

                return new List<Module>(0);
            }
        }

        /// <summary>
        /// Метод получения списка обработчиков согласно установленным настройкам
        /// </summary>
        /// <returns>Список обработчиков</returns>
        public static List<Handler> GetHandlers()
        {
            if (_handlers != null) return _handlers;

            try
            {
                var pathInstall = Option.BinPath.Value.Get<string>();

                if (pathInstall != null)
                {
                    var initializeList = Handler.Initialize(GetHandlersKey(), true, pathInstall);

                    _handlers = initializeList.Where(n => n.Enable).OrderBy(n => n.Name).ToList();
                }
            }
            catch (System.Exception ex)
            {
                // Запись в лог
                Core.Event.Logging.Instance.Put(ex);

                return new List<Handler>(0);
            }

            return _handlers != null ? _handlers.ToList<Handler>() : new List<Handler>(0);
        }

        /// <summary>
        /// Метод получения типа работы службы
        /// </summary>
        /// <returns>Тип работы службы</returns>
        public static TypeOfService GetServiceType()
        {
            return TypeOfService.PKS;
        }

        #endregion
    }
}
