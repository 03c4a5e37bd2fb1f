/*
 * Plain store of logger options that ZalvaTra fills from its INI file and reads on every write.
 * Each property just gets and sets its field, except IsDebug, which is the inverse of the stored
 * _Crypted flag.
 */
namespace DaldeRex
{
    internal class Settings
    {
        #region Private Members

        /// <summary>
        /// Defaults used when the INI omits a key: INFO as the configured level, and one file of at
        /// most 5, a size ZalvaTra treats as megabytes.
        /// </summary>
        private LogLevel _LogLevel = LogLevel.INFO;
        private int _MaxFileNumber = 1;
        private int _MaxFileSize = 5;
        private bool _isValidKey = false;

        #endregion

        #region Public Data Members

        /// <summary>
        /// True by default, so IsDebug starts false and non-debug lines are encrypted unless
        /// IsValidKey is set.
        /// </summary>
        private bool _Crypted = true;
        public bool ShowThreadInfo { get { return this._Thread; } set { _Thread = value; } }
        // Modules to be excluded
        public string ExcludedModules { get { return this._ExcludedModules; } set { _ExcludedModules = value; } }
        // Modules to be included
        public string IncludedModules { get { return this._IncludedModules; } set { _IncludedModules = value; } }
        // Name of the Logfile
        public string LogFileName { get { return this._LogFileName; } set { _LogFileName = value; } }
        // Folder in which logs are saved
        public string LogFolder { get { return this._LogFolder; } set { _LogFolder = value; } }
        public bool ShowInConsoleProp { get { return this._Console; } set { _Console = value; } }
        /// <summary>
        /// Set by ZalvaTra from its private key test; when true, lines are written without
        /// encryption.
        /// </summary>
        public bool IsValidKey { get { return this._isValidKey; } set { _isValidKey = value; } }
        public bool IsDebug { get { return !_Crypted; } set { _Crypted = !value; } }
        public int MaxFileNumber { get { return _MaxFileNumber; } set { _MaxFileNumber = value; } }
        public int MaxFileSize { get { return _MaxFileSize; } set { _MaxFileSize = value; } }
        public LogLevel LogLevel
        {
            get
            {
                return this._LogLevel;
            }
            set
            {
                this._LogLevel = value;
            }
        }

        private string _LogFolder = "";
        private string _LogFileName = "";
        private bool _Console;
        private bool _Thread;
        /// <summary>
        /// IncludedModules and ExcludedModules hold comma-separated module names; a null or empty
        /// include list lets every module through.
        /// </summary>
        private string _IncludedModules;
        private string _ExcludedModules;
        private string _PrivateKeyLocation;
        private bool _IsLoggingEnabled;

        public string PrivateKeyLocationProp
        {
            get { return this._PrivateKeyLocation; }
            set { this._PrivateKeyLocation = value; }
        }
        public bool IsLoggingEnabled { get => _IsLoggingEnabled; internal set => _IsLoggingEnabled = value; }
        #endregion
    }
}
