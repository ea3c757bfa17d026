namespace ZenroTo.Common.ControlSnapIn.PKS
{
    using ZenroTo.Core.Extensions;

    /// <summary>
    /// Параметр ПК из ветки настроек
    /// </summary>
    internal sealed class Option
    {
        /// <summary>
        /// Путь к исполняемым модулям ПК
        /// </summary>
        public static readonly Option BinPath = new Option("BinPath");

        private Option(string name)
        {
            Value = new OptionValue(name);
        }

        /// <summary>
        /// Значение параметра
        /// </summary>
        public OptionValue Value { get; private set; }

        internal sealed class OptionValue
        {
            private readonly string _name;

            public OptionValue(string name)
            {
                _name = name;
            }

            /// <summary>
            /// Чтение значения из ветки настроек; null, если значения нет
            /// </summary>
            public T Get<T>()
            {
                return Config.GetOptionsKey().GetValueEx<T>(_name, default(T));
            }
        }
    }
}
