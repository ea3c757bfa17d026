/*
 * Exposes the PKS settings held in the inherited Option object as typed properties for a property
 * grid. Each property reads and writes one Option entry through Value.Get<T> and Value.Set,
 * converting along the way. Flags stored as 0/1 integers appear as bool, and the port stored as
 * int appears as string. Folder paths pass through AddEndSlash when stored and RemoveEndSlash when
 * read, and Gate_MQM is derived from GateID. Attributes supply the grid category, display name,
 * description, converters, folder editors, visibility and read-only state, while some setters call
 * Validators before storing and the two signature flags clear each other when set true.
 */
using System;
using System.ComponentModel;
using ZenroTo.Common.ControlSnapIn.Property.PropertyConverters;
using ZenroTo.Common.ControlSnapIn.Util;
using ZenroTo.Core.Extensions;

namespace ZenroTo.Common.ControlSnapIn.PKS.Property
{
    /// <summary>
    /// Holds only constants and properties, so every read and write goes straight to Option, which
    /// this class does not declare itself.
    /// </summary>
    public class PKSPropertyList : ControlSnapIn.Property.PropertyListBase
    {
        #region Группы свойств.
        /// <summary>
        /// Leading tab characters sort ahead of letters, so when the grid orders categories
        /// alphabetically the two-tab groups come first, then the one-tab groups, then the untabbed
        /// group last.
        /// </summary>
        protected const string CAT_MqSettings = @"		Настройки MQ";
        protected const string CAT_Common = @"		Общие";
        protected const string CAT_TransferClientFile = @"		Передача файлов клиента";
        protected const string CAT_TransferFinDoc = @"		Передача финансовых документов";
        protected const string CAT_OutputFile = @"	Выходные файлы";
        protected const string CAT_FileTransfer = @"	Передача файлов из каталога в каталог";
        protected const string CAT_NsiLetterTelexSettings = @"Настройки для НСИ, писем, телексов";
        #endregion Группы свойств.

        #region Type description.

        /// <summary>
        /// The Category text here and on every property below is a literal equal to one of the CAT_
        /// constants, not a reference to it, so editing a constant alone moves no property to
        /// another group.
        /// </summary>
        [Description (@"Тип менеджера MQ")]
        [Category   (@"		Настройки MQ")]
        [TypeConverter (typeof(MQMTypeConverter))]
        [DisplayName   ("MQMType")]
        public string MQMType
        {
            get { return Option.MQMType.Value.Get <string>(); }
            set { Option.MQMType.Value.Set (value); }
        }

        /// <summary>
        /// Browsable(false) keeps this and the other hidden MQ properties out of the grid while
        /// leaving them readable and writable from code.
        /// </summary>
        [Browsable     (false)]
        [Description   (@"Тип протокола для работы с клиентским каналом")]
        [TypeConverter (typeof(ProtocolOfChannelConverter))]
        [DisplayName   ("ProtocolOfChannel")]
        [Category      (@"		Настройки MQ")]
        public string ProtocolOfChannel
        {
            get { return Option.ProtocolOfChannel.Value.Get <string>(); }
            set { Option.ProtocolOfChannel.Value.Set (value); }
        }

        [Browsable    (false)]
        [DisplayName  ("GateIP")]
        [Description  (@"IPv4-адрес ПЭВМ, на которой установлен сервер WebSphere MQ")]
        [Category     (@"		Настройки MQ")]
        public string GateIP
        {
            get { return Option.GateIP.Value.Get <string>(); }
            set
            {
                // Validation runs before Set, so if ValidateIPv4 throws on a bad address the
                // stored GateIP keeps its previous value.
                Validators.ValidateIPv4 (value);
                Option.GateIP.Value.Set (value);
            }
        }

        [Browsable     (false)]
        [DisplayName   ("NumberOfPort")]
        [Description   (@"Номер порта сервера WebSphere MQ")]
        [Category      (@"		Настройки MQ")]
        [TypeConverter (typeof(MQPortConverter))]
        public string NumberOfPort
        {
            // Stored as int but exposed as string for MQPortConverter; a stored 1500 reads as
            // "1500".
            get { return Option.NumberOfPort.Value.Get <int>().ToString(); }
            // Int32.Parse throws ArgumentNullException on null, FormatException on text such as
            // "12a" and OverflowException above 2147483647, each before Set runs, so the stored
            // port stays unchanged.
            set { Option.NumberOfPort.Value.Set (Int32.Parse (value)); }
        }

        [Browsable     (false)]
        [DisplayName   ("TypeOfChannel")]
        [Description   (@"Тип канала")]
        [Category      (@"		Настройки MQ")]
        [TypeConverter (typeof(TypeOfChannelConverter))]
        public string TypeOfChannel
        {
            get { return Option.TypeOfChannel.Value.Get <string>(); }
            set { Option.TypeOfChannel.Value.Set (value); }
        }

        /// <summary>
        /// DefaultValue(true) only tells the grid which value counts as default for bold display
        /// and Reset; it does not put true into the stored flag.
        /// </summary>
        [Browsable     (false)]
        [DisplayName   ("LinkEncryption")]
        [Description   (@"Признак канального шифрования")]
        [Category      (@"		Настройки MQ")]
        [TypeConverter (typeof(BooleanTypeConverter))]
        [DefaultValue  (true)]
        public bool LinkEncryption
        {
            // Stored as an integer flag where only 1 reads as true, so 0 or any other stored
            // number such as 2 shows as false; the setter writes back only 1 or 0.
            get { return Option.LinkEncryption.Value.Get<int>() == 1; }
            set { Option.LinkEncryption.Value.Set (value == true ? 1 : 0); }
        }

        /// <summary>
        /// ReadOnly(true) blocks editing in the grid only; the setter still stores whatever calling
        /// code passes in.
        /// </summary>
        [Category     (@"		Общие")]
        [DisplayName  ("BinPath")]
        [Description  (@"Путь к исполняемым модулям ПК ""Связь""")]
        [ReadOnly     (true)]
        public string BinPath
        {
            // The value is kept in Option with AddEndSlash applied and shown with RemoveEndSlash
            // applied; every folder property below uses the same pairing, so code reading Option
            // directly gets the stored form.
            get { return Option.BinPath.Value.Get <string>().RemoveEndSlash(); }
            set { Option.BinPath.Value.Set (value.AddEndSlash()); }
        }

        [Category    (@"		Общие")]
        [ReadOnly    (true)]
        [DisplayName ("ClientID")]
        [Description (@"Идентификатор ПК ""Связь""")]
        public string ClientID
        {
            get { return Option.ClientID.Value.Get <string>(); }
            set { Option.ClientID.Value.Set (value); }
        }

        [Category    (@"		Общие")]
        [DisplayName ("GateID")]
        [Description (@"Идентификатор ПТК ""Шлюз""")]
        [ReadOnly    (true)]
        public string GateID
        {
            get { return Option.GateID.Value.Get<string>(); }
            set { Option.GateID.Value.Set (value); }
        }

        [Category    (@"		Общие")]
        [DisplayName ("Gate_MQM")]
        [Description (@"Имя MQ менеджера ПТК ""Шлюз""")]
        [ReadOnly    (true)]
        public string Gate_MQM
        {
            // Derived, not stored: the name is GateID with _MQM appended, so a GateID of "G01"
            // reads as "G01_MQM".
            get { return String.Format (@"{0}_MQM", Option.GateID.Value.Get <string>()); }
            // Writes back to GateID after removing every occurrence of _MQM, so "G01_MQM" stores
            // "G01" and a name without the suffix is stored unchanged; setting this property
            // therefore changes GateID as well.
            set { Option.GateID.Value.Set (value.Replace (@"_MQM", "")); }
        }

        [Category      (@"		Общие")]
        [DisplayName   ("TTablePath")]
        [Editor        (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description   (@"Каталог для технологических таблиц")]
        public string TTablePath
        {
            get { return Option.TTablePath.Value.Get <string>().RemoveEndSlash(); }
            set { Option.TTablePath.Value.Set (value.AddEndSlash()); }
        }

        [Category    (@"		Общие")]
        [DisplayName ("ProtocolPath")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description (@"Каталог для файлов протоколов")]
        public string ProtocolPath
        {
            get { return Option.ProtocolPath.Value.Get <string>().RemoveEndSlash(); }
            set { Option.ProtocolPath.Value.Set (value.AddEndSlash()); }
        }

        /// <summary>
        /// The grid shows this as IntervalBrowse through DisplayName, but code that binds by
        /// property name must use BissIntervalBrowse.
        /// </summary>
        [Category    (@"		Общие")]
        [DefaultValue(3)]
        [DisplayName ("IntervalBrowse")]
        [Description (@"Интервал (в секундах) просмотра входных каталогов/очередей MQ (3 - 3600)")]
        public int BissIntervalBrowse
        {
            get { return Option.IntervalBrowse.Value.Get<int>(); }
            set
            {
                // The bounds 3 and 3600 match the range in the description; because validation
                // comes first, a value the validator rejects never reaches Option.
                Validators.ValidateInterval (value, 3, 3600);
                Option.IntervalBrowse.Value.Set (value);
            }
        }

        [Category      (@"		Общие")]
        [DisplayName   ("OpenNewDay")]
        [Description   (@"Признак открытия нового дня в начале работы ПК ""Связь""")]
        [TypeConverter (typeof(OpenNewDayConverter))]
        public int OpenNewDay
        {
            // Kept as the raw int; OpenNewDayConverter decides how the number is shown and parsed
            // in the grid.
            get { return Option.OpenNewDay.Value.Get<int>(); }
            set { Option.OpenNewDay.Value.Set (value); }
        }

        [Category      (@"		Общие")]
        [DisplayName   ("QueryBaseOfKeys")]
        [Description   (@"Признак получения базы ключей в начале работы ПК ""Связь""")]
        [TypeConverter (typeof(QueryBaseOfKeysConverter))]
        public int QueryBaseOfKeys
        {
            get { return Option.QueryBaseOfKeys.Value.Get<int>(); }
            set { Option.QueryBaseOfKeys.Value.Set (value); }
        }

        [Category      (@"		Общие")]
        [DisplayName   ("KeyUnit")]
        [Description   (@"Тип носителя ключевой информации")]
        [TypeConverter (typeof(TokenTypeConverter))]
        public string KeyUnit
        {
            get { return Option.KeyUnit.Value.Get <string>(); }
            set { Option.KeyUnit.Value.Set (value); }
        }

        [Category    (@"		Общие")]
        [DefaultValue(5)]
        [DisplayName ("IntervalCheckNullFile")]
        [Description (@"Интервал (в секундах) просмотра файлов с нулевой длиной (1 - 60)")]
        public int IntervalCheckNullFile
        {
            get { return Option.IntervalCheckNullFile.Value.Get<int>(); }
            set
            {
                // The bounds 1 and 60 match the description's range and are checked before the
                // store, as in the other validated setters.
                Validators.ValidateInterval (value, 1, 60);
                Option.IntervalCheckNullFile.Value.Set (value);
            }
        }

        [Category    (@"		Общие")]
        [DefaultValue(5)]
        [DisplayName ("CheckCountNullFile")]
        [Description (@"Количество проверок файлов на нулевую длину (1 - 50)")]
        public int CheckCountNullFile
        {
            get { return Option.CheckCountNullFile.Value.Get<int>(); }
            set
            {
                // This is a count rather than a time, but it reuses ValidateInterval with the
                // bounds 1 and 50 from the description.
                Validators.ValidateInterval (value, 1, 50);
                Option.CheckCountNullFile.Value.Set (value);
            }
        }

        [Category    (@"		Общие")]
        [DisplayName ("MaxMsgLenOfChannel")]
        [Description (@"Максимальный размер сообщения в байтах (4 194 304 - 104 857 600)")]
        [ReadOnly (true)]
        public int MaxMsgLenOfChannel
        {
            get { return Option.MaxMsgLenOfChannel.Value.Get<int>(); }
            set { Option.MaxMsgLenOfChannel.Value.Set (value); }
        }

        [Category      (@"		Общие")]
        [DisplayName   ("ArcInMsg")]
        [DefaultValue  (true)]
        [Description   (@"Признак архивирования файлов, отправляемых ПК ""Связь""")]
        [TypeConverter (typeof(BooleanTypeConverter))]
        public bool ArcInMsg
        {
            // Uses the same 0/1 integer encoding as LinkEncryption, so only a stored 1 shows as
            // true.
            get { return Option.ArcInMsg.Value.Get<int>() == 1; }
            set { Option.ArcInMsg.Value.Set (value == true ? 1 : 0); }
        }

        [Category    (@"		Общие")]
        [DisplayName ("GroupCodeCrypto")]
        [Description (@"Групповой код (3 символа)")]
        public string GroupCodeCrypto
        {
            get { return Option.GroupCodeCrypto.Value.Get <string>(); }
            set
            {
                // ValidateLength is given 3, matching the three-character group code in the
                // description, and checking before Set keeps a rejected code out of Option.
                Validators.ValidateLength (value, 3);
                Option.GroupCodeCrypto.Value.Set (value);
            }
        }

        /// <summary>
        /// The display names InDirPath and DirName appear in both transfer groups, so the grid
        /// tells the two pairs apart only by category.
        /// </summary>
        [Description   (@"Путь к каталогу для передачи файлов КЛИЕНТА")]
        [Category      (@"		Передача файлов клиента")]
        [DisplayName   ("InDirPath")]
        [Editor        (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string PKSInClient_InDirPath
        {
            get { return Option.PKSInClient_InDirPath.Value.Get <string>().RemoveEndSlash(); }
            set { Option.PKSInClient_InDirPath.Value.Set (value.AddEndSlash()); }
        }

        /// <summary>
        /// Stored separately from InDirPath; no property here joins the two into the full path the
        /// description mentions.
        /// </summary>
        [Category    (@"		Передача файлов клиента")]
        [DisplayName ("DirName")]
        [Description (@"Имя каталога для передачи файлов клиента. Полный путь к каталогу создается из параметров ""InDirPath"" и ""DirName""")]
        public string PKSInClien_DirName
        {
            get { return Option.PKSInClien_DirName.Value.Get<string>(); }
            set
            {
                // Checked by ValidateDirName before the store, so a rejected name leaves the
                // previous directory name in place.
                Validators.ValidateDirName (value);
                Option.PKSInClien_DirName.Value.Set (value);
            }
        }

        [Description   (@"Путь к каталогу для передачи Финансовых Документов")]
        [Category      (@"		Передача финансовых документов")]
        [DisplayName   ("InDirPath")]
        [Editor        (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string PKSInFin_InDirPath
        {
            get { return Option.PKSInFin_InDirPath.Value.Get <string>().RemoveEndSlash(); }
            set { Option.PKSInFin_InDirPath.Value.Set (value.AddEndSlash()); }
        }

        [Category	 (@"		Передача финансовых документов")]
        [DisplayName ("DirName")]
        [Description (@"Имя каталога для передачи Финансовых Документов. Полный путь к каталогу создается из параметров ""InDirPath"" и ""DirName""")]
        public string PKSInFin_DirName
        {
            get { return Option.PKSInFin_DirName.Value.Get<string>(); }
            set
            {
                Validators.ValidateDirName (value);
                Option.PKSInFin_DirName.Value.Set (value);
            }
        }

        /// <summary>
        /// Each of the four output folders is shown under its short name but stored in the Option
        /// entry with the PKSOut_ prefix, for example F_GATETOCL in PKSOut_F_GATETOCL.
        /// </summary>
        [Category	 (@"	Выходные файлы")]
        [DisplayName ("F_GATETOCL")]
        [Description (@"Выходной каталог для файлов, передаваемых ПТК ""Шлюз""")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string F_GATETOCL
        {
            get { return Option.PKSOut_F_GATETOCL.Value.Get <string>().RemoveEndSlash(); }
            set { Option.PKSOut_F_GATETOCL.Value.Set (value.AddEndSlash()); }
        }

        [Category	 (@"	Выходные файлы")]
        [DisplayName ("F_EXCHANGE")]
        [Description (@"Выходной каталог для финансовых документов с форматом EXCHANGE")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string F_EXCHANGE
        {
            get { return Option.PKSOut_F_EXCHANGE.Value.Get <string>().RemoveEndSlash(); }
            set { Option.PKSOut_F_EXCHANGE.Value.Set (value.AddEndSlash()); }
        }

        [Category	 (@"	Выходные файлы")]
        [DisplayName ("F_CLIENT__")]
        [Description (@"Выходной каталог для файлов клиента")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string F_CLIENT__
        {
            get { return Option.PKSOut_F_CLIENT__.Value.Get <string>().RemoveEndSlash(); }
            set { Option.PKSOut_F_CLIENT__.Value.Set (value.AddEndSlash()); }
        }

        [Category	 (@"	Выходные файлы")]
        [DisplayName ("F_FINANCES")]
        [Description (@"Выходной каталог для финансовых документов с форматом FINANCES")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string F_FINANCES
        {
            get { return Option.PKSOut_F_FINANCES.Value.Get <string>().RemoveEndSlash(); }
            set { Option.PKSOut_F_FINANCES.Value.Set (value.AddEndSlash()); }
        }

        [Category	 (@"	Выходные файлы")]
        [DefaultValue(true)]
        [Description (@"Признак формирования выходных файлов с ЭЦП")]
        [DisplayName ("UnlodingWithSign")]
        [TypeConverter (typeof(BooleanTypeConverter))]
        public bool UnlodingWithSign
        {
            get { return Option.UnlodingWithSign.Value.Get<int>() == 1; }
            set
            {
                Option.UnlodingWithSign.Value.Set (value == true ? 1 : 0);
                // Setting true also writes 0 to CreateExtraFileWithSign, so after a true write at
                // most one signature mode is on; setting false touches only this flag, so both can
                // end up off.
                if (value == true)
                    Option.CreateExtraFileWithSign.Value.Set (0);
            }
        }

        /// <summary>
        /// This property is hidden, so in the grid it changes only as a side effect of
        /// UnlodingWithSign; the mirror rule below applies when code sets it directly.
        /// </summary>
        [Browsable     (false)]
        [DefaultValue  (true)]
        [Description   (@"Признак формирования дополнительных файлов с ЭЦП")]
        [DisplayName   ("CreateExtraFileWithSign")]
        [TypeConverter (typeof(BooleanTypeConverter))]
        [Category      (@"	Выходные файлы")]
        public bool CreateExtraFileWithSign
        {
            get { return Option.CreateExtraFileWithSign.Value.Get<int>() == 1; }
            set
            {
                Option.CreateExtraFileWithSign.Value.Set (value == true ? 1 : 0);
                // Mirrors the rule in UnlodingWithSign: turning this flag on clears
                // UnlodingWithSign, and turning it off leaves UnlodingWithSign as it was.
                if (value == true)
                    Option.UnlodingWithSign.Value.Set (0);
            }
        }

        [Category      (@"	Передача файлов из каталога в каталог")]
        [DefaultValue  (true)]
        [Description   (@"Признак подписи файлов")]
        [DisplayName   ("SignOutMsg")]
        [TypeConverter (typeof(BooleanTypeConverter))]
        public bool SignOutMsg
        {
            // Uses the same 0/1 encoding as the other flags; a stored 1 means sign and anything
            // else reads as false.
            get { return Option.SignOutMsg.Value.Get<int>() == 1; }
            set { Option.SignOutMsg.Value.Set (value == true ? 1 : 0); }
        }

        [Category	   (@"	Передача файлов из каталога в каталог")]
        [DefaultValue  (true)]
        [Description   (@"Признак шифрования файлов")]
        [DisplayName   ("CryptoOutMsg")]
        [TypeConverter (typeof(BooleanTypeConverter))]
        public bool CryptoOutMsg
        {
            get { return Option.CryptoOutMsg.Value.Get<int>() == 1; }
            set { Option.CryptoOutMsg.Value.Set (value == true ? 1 : 0); }
        }

        /// <summary>
        /// These three folders use the same AddEndSlash/RemoveEndSlash pairing and folder-picker
        /// editor as the paths above.
        /// </summary>
        [Category	 (@"Настройки для НСИ, писем, телексов")]
        [DisplayName ("NsiCLRNCNT")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description (@"Каталог для файлов с НСИ для участников системы ""Централизованное ведение НСИ""")]
        public string NsiCLRNCNT
        {
            get { return Option.NsiCLRNCNT.Value.Get <string>().RemoveEndSlash(); }
            set { Option.NsiCLRNCNT.Value.Set (value.AddEndSlash()); }
        }

        [Category	 (@"Настройки для НСИ, писем, телексов")]
        [DisplayName ("LetterOutDir")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description (@"Каталог для выгрузки сообщений с письмами")]
        public string LetterOutDir
        {
            get { return Option.LetterOutDir.Value.Get <string>().RemoveEndSlash(); }
            set { Option.LetterOutDir.Value.Set (value.AddEndSlash()); }
        }

        [Category	 (@"Настройки для НСИ, писем, телексов")]
        [DisplayName ("TelexOutDir")]
        [Editor      (typeof(System.Windows.Forms.Design.FolderNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description (@"Каталог для выгрузки сообщений с телексами")]
        public string TelexOutDir
        {
            get { return Option.TelexOutDir.Value.Get <string>().RemoveEndSlash(); }
            set { Option.TelexOutDir.Value.Set (value.AddEndSlash()); }
        }
        #endregion Type description.
    }
}
