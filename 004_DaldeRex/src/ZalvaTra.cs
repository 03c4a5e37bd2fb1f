/*
 * Writes log lines from the whole process to rotating files through one shared instance. Instance
 * builds that instance once. Its constructor loads settings from an INI file found beside the
 * executable, beside the assembly, through a registry value or in the base directory, then tests
 * whether a private key file can decrypt a string made with the built-in public key. Each Write
 * holds one shared lock while it filters by enabled flag, level and module lists, chooses a file
 * by size and count limits, formats the line and RSA-encrypts it unless debug output or a working
 * key applies.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.Security.Principal;

using System.Collections;

namespace DaldeRex
{
    internal class ZalvaTra
    {
        #region Private Members

        /// <summary>
        /// Set only by Instance, on first access; the private constructor keeps other code from
        /// making a second object.
        /// </summary>
        private static ZalvaTra _instance = null;
        /// <summary>
        /// Stays null until a caller assigns RegistryKeyToSettingsPath; while it is null, the
        /// registry step of the settings-file search returns an empty path.
        /// </summary>
        private RegistryLocation _RegistryKeyToSettingsPath = null;
        /// <summary>
        /// Starts with the Settings defaults; LoadConfiguration overwrites only the keys found in
        /// the INI file, so most values survive between reloads.
        /// </summary>
        private Settings _Settings = new Settings();
        /// <summary>
        /// Static, and used both to guard singleton creation and to serialize every Write, so lines
        /// from different threads of this process do not interleave in a file.
        /// </summary>
        private static Object logWriteLock = new Object();

        /// <summary>
        /// Module name stamped on lines from Debug and the two-argument Write. It starts empty, and
        /// against a non-empty IncludedModules list an empty name matches only an empty entry, such
        /// as one left by a trailing comma.
        /// </summary>
        private string _CurrentModule = "";

        #endregion

        #region public Members

        /**
		* Singleton pattern is used to prevent multiple instances of this class on the application
		* In the program if you would like to use Write the the log file and you are working in an object
		* first asign an instance of THWlog to it then you can call Debug or Write method
		* for example:
		* ZalvaTra _loggerInstance = ZalvaTra.Instance;
		*/

        internal RegistryLocation RegistryKeyToSettingsPath
        {
            get
            { 
                return _RegistryKeyToSettingsPath; 
            }
            set
            {
                _RegistryKeyToSettingsPath = value;
                // Assigning a location reruns the whole configuration load, so an INI file named
                // in the registry is considered only from this point on; the load in the
                // constructor ran with no registry location.
                Initialize();
            }
        }
        public static ZalvaTra Instance
        {
            get
            {
                // Locked, so two threads hitting this first at the same time build one instance.
                lock (logWriteLock)
                {
                    if (_instance == null)
                    {
                        // The constructor loads the configuration and runs the key test while the
                        // lock is held, so the first caller pays for the file and RSA work.
                        _instance = new ZalvaTra();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Method to retrieve the systme info
        /// </summary>
        public static List<string> GetSystemInfo()
        {
            List<string> textLines = new List<string>();

            // Each probe adds one text line; if one throws, the outer catch adds an error line and
            // the lines gathered so far are still returned.
            try
            {
                Assembly asm = Assembly.GetExecutingAssembly();
                var asmName = asm.GetName();
                var asmFileVersion = FileVersionInfo.GetVersionInfo(asm.Location);

                textLines.Add($"Assembly full name={asm.FullName}");
                textLines.Add($"Program version={ asmFileVersion.ProductVersion}");
                textLines.Add($"commandLine= {Environment.CommandLine}");
                textLines.Add($"currentDirectory={Environment.CurrentDirectory}");
                textLines.Add($"OSVersion={Environment.OSVersion}");
                textLines.Add($"User running the process={System.Security.Principal.WindowsIdentity.GetCurrent().Name}");
                textLines.Add($"Environment.UserName ={Environment.UserName}");
                textLines.Add($"Environment.UserDomainName={Environment.UserDomainName}");
                textLines.Add($"Current process is running in user interactive mode={Environment.UserInteractive}");
                textLines.Add($"Environment.NET version major={Environment.Version.Major} minor={Environment.Version.Minor}");
                textLines.Add($"Assembly.ImageRuntimeVersion = " + asm.ImageRuntimeVersion);
                // A pointer size of 4 bytes means a 32-bit process.
                textLines.Add($"Is running app 32 bit={IntPtr.Size == 4}");
                textLines.Add($"Assembly.ProcessorArchitecture = " + asmName.ProcessorArchitecture);

                try
                {
                    // Walk through each loaded assembly and check the assembly name..., because that is the the System.dll 
                    var dllFound = AppDomain.CurrentDomain.GetAssemblies();
                    // Only the first loaded assembly whose name starts with System is reported, so
                    // which one appears depends on the order GetAssemblies returns.
                    foreach (var itemFound in dllFound)
                    {
                        var assemblyName = itemFound.GetName();
                        if (assemblyName.Name.StartsWith("System"))
                        {
                            textLines.Add($"AppDomain.CurrentDomain .NET version = " + assemblyName.Version);
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    textLines.Add($"Problem reading AppDomain.CurrentDomain .NET version. Error = " + ex.Message);
                }

                var environmentVariables = Environment.GetEnvironmentVariables();

                ArrayList envVariableList = new ArrayList();

                envVariableList.Add("ProgramFiles(x86)");
                envVariableList.Add("ProgramW6432");
                envVariableList.Add("ProgramFiles");
                envVariableList.Add("PROCESSOR_ARCHITECTURE");
                envVariableList.Add("PROCESSOR_IDENTIFIER");

                // Lines come out in the environment table's enumeration order, not the order of
                // the list. A variable that is not set produces no line, and names must match
                // exactly, case included.
                foreach (DictionaryEntry varItem in environmentVariables)
                {
                    if (envVariableList.Contains(varItem.Key.ToString()))
                    {
                        textLines.Add(string.Format("{0}={1}", varItem.Key, varItem.Value));
                    }
                }
            }
            catch (Exception ex)
            {
                textLines.Add($"Problem reading GetSystemInfo. Error = " + ex.Message);
            }

            return textLines;
        }


        /// <summary>
        /// Method to write the system info.
        /// </summary>
        public void WriteSystemInfo(LogLevel selectedLogLevel)
        {
            // The start and end markers are logged at INFO while the collected lines use
            // selectedLogLevel, so Write's level filter can keep the markers and drop the lines,
            // or the reverse.
            ZalvaTra.Instance.Write("Helper.WriteSystemInfo start", LogLevel.INFO);// Force wirte, independent of selected log level

            List<string> textLines = GetSystemInfo();

            foreach (var line in textLines)
            {
                ZalvaTra.Instance.Write(line, selectedLogLevel);
            }

            ZalvaTra.Instance.Write("Helper.WriteSystemInfo end", LogLevel.INFO);// Force wirte, independent of selected log level
        }

        #endregion

        #region Constructors / Destructor

        /// <summary>
        /// Private, so the only way to get an object is Instance; the configuration is loaded here
        /// once and again on each RegistryKeyToSettingsPath assignment.
        /// </summary>
        private ZalvaTra()
        {

            Initialize();
        }

        #endregion

        #region Private Methods

        public void Initialize()
        {
            // Swallows every exception, so a broken settings file or registry read cannot make
            // construction or the registry setter throw; the logger then runs on the settings
            // already in place.
            try
            {
                LoadConfiguration();
            }
            catch (Exception)
            {
            }
        }

        string ThisAssemblyDirectory
        {
            get
            {
                // CodeBase is a file URI, so the URI path is unescaped, for example %20 back to a
                // space, before the directory part is taken.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// Method use to find the settings ini file and return its full path
        /// </summary>
        /// <returns></returns>
        private string GetSettingsFilePath()
        {
            // The base-directory path is the fallback. The checks below replace it with the first
            // existing file in this order: executable name plus .ini, the INI beside this
            // assembly, then the registry path. The fallback is returned even when missing, and
            // LoadConfiguration then skips reading.
            string SettingsFilePath = AppDomain.CurrentDomain.BaseDirectory + "tw2016log.ini";
            // For an executable app.exe this yields app.exe.ini beside it.
            string SettingsFilePath2 = Process.GetCurrentProcess().MainModule.FileName + ".ini";
            string SettingsFilePath3 = ThisAssemblyDirectory+ "\\tw2016log.ini";
            // Empty when no registry location is set or the lookup fails; File.Exists is false for
            // an empty or null path, so this candidate is not chosen then.
            string SettingsFilePath4 = GetSettingFilePathFromRegistry();

            if(File.Exists(SettingsFilePath2))
            {
                SettingsFilePath = SettingsFilePath2;
            }
            else if(File.Exists(SettingsFilePath3))
            {
                SettingsFilePath = SettingsFilePath3;
            }
            else if (File.Exists(SettingsFilePath4))
            {
                SettingsFilePath = SettingsFilePath4;
            }

            return SettingsFilePath;
        }

        private string GetSettingFilePathFromRegistry()
        {
            string path = "";
            RegistryKey sKey = null;
            try
            {
                if (this.RegistryKeyToSettingsPath == null)
                    return path;
                // Only the current-user and local-machine hives are searched; any other hive
                // leaves sKey null and the result empty.
                switch (this.RegistryKeyToSettingsPath.Hive)
                {
                    case RegistryHive.CurrentUser:
                        sKey = Registry.CurrentUser.OpenSubKey(this.RegistryKeyToSettingsPath.Path);
                        break;
                    case RegistryHive.LocalMachine:
                        sKey = Registry.LocalMachine.OpenSubKey(this.RegistryKeyToSettingsPath.Path);
                        break;
                    default:
                        break;
                }
                if (sKey != null)
                {
                    // A value missing under the key gives null and leaves the path empty; a value
                    // that is not a string becomes null through the as cast.
                    object objFromRegistry = sKey.GetValue(this.RegistryKeyToSettingsPath.Value);
                    if (objFromRegistry != null)
                        path = objFromRegistry as string;
                    sKey.Close();
                }
            }
            catch (Exception)
            {

            }
            return path;
        }


        /// <summary>
        ///  Method used to populate the Settings class from the ini file.
        /// </summary>
        private void LoadConfiguration()
        {
            try
            {
                // Every key is read with the current setting as its default, so a key absent from
                // the file leaves that setting as it was.
                string SettingsFilePath = GetSettingsFilePath();

                if(File.Exists(SettingsFilePath))
                {
                    IniFile settingsIniFile = new IniFile(SettingsFilePath);

                    _Settings.IncludedModules = settingsIniFile.IniReadValue("Log", "IncludedModules", _Settings.IncludedModules);
                    _Settings.ExcludedModules = settingsIniFile.IniReadValue("Log", "ExcludedModules",_Settings.ExcludedModules);
                    _Settings.LogFileName = settingsIniFile.IniReadValue("Log", "FileName", _Settings.LogFileName);
                    _Settings.LogFolder = settingsIniFile.IniReadValue("Log", "Folder", _Settings.LogFolder);
                    // A value that does not parse keeps the current one, and the keys after it are still read.
                    _Settings.MaxFileNumber = int.TryParse(settingsIniFile.IniReadValue("Log", "MaxFileNumber", _Settings.MaxFileNumber.ToString()), out int maxFileNumber) ? maxFileNumber : _Settings.MaxFileNumber;
                    _Settings.MaxFileSize = int.TryParse(settingsIniFile.IniReadValue("Log", "MaxFileSize", _Settings.MaxFileSize.ToString()), out int maxFileSize) ? maxFileSize : _Settings.MaxFileSize;
                    _Settings.ShowThreadInfo = bool.TryParse(settingsIniFile.IniReadValue("Log", "ShowThreadInfo", _Settings.ShowThreadInfo.ToString()), out bool showThreadInfo) ? showThreadInfo : _Settings.ShowThreadInfo;
                    _Settings.ShowInConsoleProp = bool.TryParse(settingsIniFile.IniReadValue("Log", "ShowInConsole", _Settings.ShowInConsoleProp.ToString()), out bool showInConsole) ? showInConsole : _Settings.ShowInConsoleProp;
                    // The current level is turned into text to act as the default; text other than
                    // INFO, MEDIUM or ERROR in that exact case becomes UNKNOWN.
                    _Settings.LogLevel = LogLevelFromString(settingsIniFile.IniReadValue("Log", "Level", LogLevelToString(_Settings.LogLevel)));
                    _Settings.PrivateKeyLocationProp = settingsIniFile.IniReadValue("Log", "PrivateKeyLocation", _Settings.PrivateKeyLocationProp);
                    // Unlike the other keys, this ignores the current value and defaults to False
                    // on every reload, as does a value that does not parse.
                    _Settings.IsLoggingEnabled = bool.TryParse(settingsIniFile.IniReadValue("Log", "Enabled", "False"), out bool isLoggingEnabled) && isLoggingEnabled;
                    // Environment references are expanded after reading, so %TEMP% in Folder or
                    // FileName becomes that variable's value.
                    _Settings.LogFolder = CheckEnvironmentVaribales(_Settings.LogFolder);
                    _Settings.LogFileName = CheckEnvironmentVaribales(_Settings.LogFileName);
                    
                    // Runs after both limits are read, so the cap sees the final pair.
                    CheckLogsMaxSize();
                }
                // Runs whether or not an INI file was found, because the key location can also
                // come from the PrivateKeyLocation environment variable.
                _Settings.IsValidKey = CheckPrivateKeyValidity();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// return if the private is valid or not, valid means if it can be used to decrypt informations
        /// </summary>
        /// <returns></returns>
        private bool CheckPrivateKeyValidity()
        {
            bool ret = false;
            string privateKeyLocationProp = string.Empty;
            // A location from the INI wins over the environment variable; with neither, the path
            // stays empty and Decrypt finds no file.
            if (!string.IsNullOrEmpty(_Settings.PrivateKeyLocationProp))
            {
                privateKeyLocationProp = _Settings.PrivateKeyLocationProp;
            }
            else if(Environment.GetEnvironmentVariable("PrivateKeyLocation") != null)
            {
                privateKeyLocationProp = Environment.GetEnvironmentVariable("PrivateKeyLocation");
            }
            // The short test text encrypts to a single block, which Decrypt can restore only when
            // the file holds the private half of the built-in public key; otherwise Decrypt
            // returns the cipher text, which is not equal to the test text.
            string plainText = "test";
            string encrypt = Encrypt(plainText);
            string decrypt = Decrypt(encrypt, privateKeyLocationProp);

            if (decrypt.Equals(plainText))
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Avoid to have more than 2 GB of spnace on the local machine, this log is not really made to turn on for a long time - just for debugging.
        /// </summary>
        private void CheckLogsMaxSize()
        {
            // Caps the product of count and size at 2000 MB. With 10 files of 500 MB the product
            // is 5000, so each file is cut to 2000 / 10 = 200 MB; with 3 files, integer division
            // gives 666 MB each.
            if(_Settings.MaxFileNumber > 0 && _Settings.MaxFileSize > 0 && (_Settings.MaxFileNumber * _Settings.MaxFileSize) > 2000)
            {
                if(_Settings.MaxFileNumber == 1)
                {
                    // A single file takes the whole 2000 MB.
                    _Settings.MaxFileSize = 2000;
                }
                else
                {
                    int size = 2000 / _Settings.MaxFileNumber;
                    _Settings.MaxFileSize = size;
                }
            }
        }


        private string CheckEnvironmentVaribales(string logFileName)
        {
            string ret = logFileName;
            try
            { 
                // Example: for %TEMP%\logs the match is %TEMP%, the name TEMP is looked up, and
                // its value replaces the reference.
                Regex rex = new Regex(@"(%[^%]+%)+", RegexOptions.IgnoreCase);
                
                for(Match match = rex.Match(logFileName);match.Success;match = match.NextMatch())
                {
                    string environmentVar = match.Value.Replace("%", "");
                    string environmentVarValue = Environment.GetEnvironmentVariable(environmentVar);
                    // An undefined variable gives null, and Replace with null removes the
                    // reference from the text; on any exception the text replaced so far is
                    // returned.
                    ret = ret.Replace(match.Value, environmentVarValue);
                }
            }
            catch(Exception)
            {
            }
            return ret;
        }

        private LogLevel LogLevelFromString(String sLogLevel)
        {
            // Exact, case-sensitive match; any other text, lower-case names included, maps to
            // UNKNOWN.
            switch(sLogLevel)
            {
                case "INFO":
                    return LogLevel.INFO;
                case "MEDIUM":
                    return LogLevel.MEDIUM;
                case "ERROR":
                    return LogLevel.ERROR;
            }
            return LogLevel.UNKNOWN;

        }

        /*==================================================================    
       Function Name: LogLevelToString                           
       Inputs       : LogLevel LogLevel                    
       Outputs      : String             
       Version No   : 1.0                                                          
       Description  : LogLevelToString  converts typed LogLevel to String representation.                           
       Usage        : LogLevelToString(LogLevel)    
      ===================================================================*/
        private string LogLevelToString(LogLevel LogLevel)
        {
            // Inverse of LogLevelFromString for the three named levels; any other value is written
            // as UNKNOWN, both in log lines and as an INI default.
            switch (LogLevel)
            {
                case LogLevel.INFO:
                    return "INFO";

                case LogLevel.MEDIUM:
                    return "MEDIUM";

                case LogLevel.ERROR:
                    return "ERROR";

                default:
                    return "UNKNOWN";
            }
        }

        /*==================================================================    
       Function Name: Encrypt                           
       Inputs       : String toEncrypt                    
       Outputs      : String             
       Version No   : 1.0                                                          
       Description  : Encrypt  passes a toEncrypt to a public key and returns a cryptic string                           
       Usage        : Encrypt(String toEncrypt)    
      ===================================================================*/
        private static String Encrypt(String toEncrypt)
        {
            String publicKeyXML = @"<RSAKeyValue><Modulus>4P7ckXZ5aL9rNocH2K62nR9aDVTipkhZu3WpvsiDSji3NaASWCx03Et5Peu16rNDWKZ4VRWyoEAFSppqhgtOHXL3NTWgeMuznyF2j+PITcZMHMHMtrfkOLt+u7zhP5gHAdOa/LtkqzA03DgVyFRFcIJLo7s10faIy1fUI5HoeFg9mw3JmmH5X0jkOOlB6dCuNjI28azm2VnZJkkVaJHB3gtL6xCpXrENJu1rjGofbiAMutMx4FIXVa9lOznPBi4xD3NUZeJXiakhKdpVo6vI34CHgV4D/VTIJwa0Q4I1jlg7+3zH9aqrpnku6+0nlSQmATWN61Oz3IykK7rbWUZsGQiYg7MfLbmnC6z1VnniIdXjNLkq0d/tSDiMkeEc64rG6ISLSchSDrYEY8TH4pd2+6Jj+4ZGSboSpmHzPBtAcHoLoMucI3HS14u9YE3fG3R4bs0tU2MGaGasdb9jkWDECxjkGfpRdkJlrKL3i7ygpFxf4vpppkzv9tWs6Y4w87qSUNIY+1jVW7/mGVYDHVhcYvD2f2AEgY6aArc0iDyEvo8NqgeA+zZWSWjDedAcdmYwSlE1Az1/lPaQFbaBrLKdcQjaDvTmphX7dxv65ypyYDu0KG4REN6Hwn0a6Bs+7dCC6qw/DDu3b8alcgJlybXnv2bxsLG5o12kmtN+eEPef2aKuoIZoa5ixnw+Bgx+FsQDphOYFp8enNVLTjsrp6Vy3edFKTcFSkOFiLryBSYbE9uutjvp2sgN/80PIgk1oAuf65Yo+zb157Db2SsU4Tp+qW3LFa1sRpBZAxNvKs+uxupQxKYGEviQkNJ64m70lkupoq6ed0fJlfxmcRdvPLwfCQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

            // The text is encrypted as UTF-8 bytes, which is why the piece cuts below watch for
            // UTF-8 continuation bytes.
            var bytesToEncrypt = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

            // The key size given here is replaced by the imported public key. RSA with OAEP
            // padding fits at most KeySize / 8 - 42 bytes, so a longer entry is encrypted in
            // pieces cut between UTF-8 characters, one line each.
            using (var rsa = new RSACryptoServiceProvider(5120))
            {
                try
                {
                    rsa.FromXmlString(publicKeyXML.ToString());
                    var base64Lines = new List<string>();
                    // The Count test makes empty input still produce one encrypted line, so the
                    // result is never empty.
                    for (int start = 0, length; start < bytesToEncrypt.Length || base64Lines.Count == 0; start += length)
                    {
                        length = Math.Min(rsa.KeySize / 8 - 42, bytesToEncrypt.Length - start);
                        // A byte of the form 10xxxxxx continues a multi-byte character, so the cut
                        // moves back until the next piece starts on a character boundary. For
                        // example, with 214-byte pieces and a 3-byte character at byte 213, length
                        // drops to 213 and the whole character starts the next piece.
                        while (start + length < bytesToEncrypt.Length && (bytesToEncrypt[start + length] & 0xC0) == 0x80)
                            length--;
                        // The true argument selects OAEP padding; Decrypt passes true as well, so
                        // both sides use the same padding.
                        var encryptedData = rsa.Encrypt(bytesToEncrypt.Skip(start).Take(length).ToArray(), true);
                        base64Lines.Add(Convert.ToBase64String(encryptedData));
                    }
                    // Pieces are joined with newlines, so one log entry can span several base64
                    // lines.
                    var base64Encrypted = string.Join(Environment.NewLine, base64Lines);
                    return base64Encrypted;
                }
                finally
                {
                    // Keeps the imported key from staying in the provider's key store once the
                    // object is disposed.
                    rsa.PersistKeyInCsp = false;
                }
            }
        }

        private static String Decrypt(String cipherString, string privateKeyLocation)
        {

            // A missing or empty path returns the input unchanged, so a caller comparing against
            // plain text sees a mismatch instead of an exception.
            if (!File.Exists(privateKeyLocation))
            {
                return cipherString;
            }

            // Read outside the try, so a file that exists but cannot be read throws to the caller;
            // through CheckPrivateKeyValidity it reaches LoadConfiguration's catch, and IsValidKey
            // keeps its previous value.
            string privateKeyContent = File.ReadAllText(privateKeyLocation);

            using (var rsa = new RSACryptoServiceProvider(5120))
            {
                try
                {
                    rsa.FromXmlString(privateKeyContent);
                    var resultBytes = Convert.FromBase64String(cipherString);
                    var decryptedBytes = rsa.Decrypt(resultBytes, true);
                    var decryptedData = System.Text.Encoding.UTF8.GetString(decryptedBytes);
                    return decryptedData.ToString();
                }
                catch (Exception)
                {
                    // Any decoding or decryption failure returns the input as given.
                    return cipherString;
                }
                finally
                {
                    rsa.PersistKeyInCsp = false;
                }
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// The default isDebug of true sends the line to the .dbg.log file and leaves it
        /// unencrypted.
        /// </summary>
        public void Debug(string message, LogLevel logLevel = LogLevel.INFO, bool isDebug = true)
        {
            Write(message,_CurrentModule, logLevel, isDebug);
        }

        /// <summary>
        /// Uses the current Module and takes the debug path only when the settings turn debug on.
        /// </summary>
        public void Write(string message, LogLevel logLevel = LogLevel.INFO)
        {
            Write(message, _CurrentModule, logLevel, false);
        }

        public void Write(String message, String module, LogLevel logLevel = LogLevel.INFO, bool isDebug = false)
        {
            StreamWriter sw = null;
            try
            {
                // Entered inside the try so that the finally releases it on the early returns and
                // errors below.
                Monitor.Enter(logWriteLock);

                // Filters run in this order: enabled flag, level, include list, then exclude list;
                // a dropped line touches no file.
                if (_Settings.IsLoggingEnabled == false)
                    return;

                // Compares enum values, so a level whose value is below the configured one is
                // dropped.
                if (logLevel < _Settings.LogLevel)
                {
                    return;
                }

                if (IsModuleIncluded(module) == false)
                {
                    return; // continue
                }

                // excludedModules are evaluated after Included
                if (IsModuleExcluded(module) == true)
                {
                    return; // continue
                }


                DateTime timeStamp = DateTime.Now;
                string sLogFilePath = "";
                // Either the settings or the call can choose debug output, which goes to a
                // separate .dbg.log file name.
                if (_Settings.IsDebug || isDebug)
                {
                    sLogFilePath = GetLogFileName(true);
                }
                else
                {
                    sLogFilePath = GetLogFileName();
                }

                // When the file is missing, an empty one is created and closed first; AppendText
                // then opens it for appending.
                if (!File.Exists(sLogFilePath))
                {
                    FileStream fs = File.Create(sLogFilePath);
                    fs.Close();
                }

                sw = File.AppendText(sLogFilePath);
                // Pads to eight characters, so [INFO] gets two trailing spaces and the columns
                // line up.
                string _logLevel = string.Format("{0,-8}","["+LogLevelToString(logLevel)+"]");
                String processID = string.Format("{0,-8}","["+Process.GetCurrentProcess().Id+"]");
                // Line layout: dd/MM/yyyy HH:mm:ss.ffff, process id, level, [module] -> message,
                // then the optional thread suffix.
                String formattedMessage = timeStamp.ToString("dd/MM/yyyy HH:mm:ss.ffff") + " " + processID + _logLevel + "[" + module + "] -> " + message + GetThreadInfo();

                // Lines are encrypted only on the non-debug path and only when no working private
                // key was found; with a valid key they are written as plain text.
                if (_Settings.IsDebug == false && !isDebug)
                {
                    if (_Settings.IsValidKey == false)
                    {
                        formattedMessage = Encrypt(formattedMessage);
                    }
                }

                if (_Settings.ShowInConsoleProp)
                {
                    // The console gets the same text as the file, encrypted or not.
                    Console.WriteLine(formattedMessage);
                }

                sw.WriteLine(formattedMessage);
                sw.Flush();
            }
            catch (Exception e)
            {
                // Errors are written to the console instead of being thrown, so a logging failure
                // does not reach the caller.
                Console.WriteLine("ZalvaTra error:" + e.Message.ToString());
            }
            finally
            {
                try
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("ZalvaTra error:" + e.Message.ToString());
                }

                // Released last, after the writer is closed, so the next writer finds the file
                // complete.
                Monitor.Exit(logWriteLock);
            }
        }

        private String GetThreadInfo()
        {
            if (_Settings.ShowThreadInfo == false)
            {
                return "";
            }

            String threadInfo = "thread= ";
            try
            {
                // A null name concatenates as empty, and the id follows with no separator: a
                // thread named Worker with id 5 gives [thread= Worker5], an unnamed one [thread=
                // 5].
                threadInfo += Thread.CurrentThread.Name;
                threadInfo += Thread.CurrentThread.ManagedThreadId;
            }
            catch (Exception)
            {

            }

            return " [" + threadInfo + "]";

        }

        private bool IsDirPathValid(string a_path)
        {
            if (a_path.Trim() == string.Empty)
                return false;

            string pathRootPath;

            try
            {
                // GetPathRoot(C:\)='C:\' GetPathRoot(C:)='C:' 
                pathRootPath = System.IO.Path.GetPathRoot(a_path);
            }
            catch (ArgumentException)
            {
                return false;
            }

            // le premier element doit etre le disque (ex:c:)
            // ou un anti slash si chemin reseau (ex:\\server\share)
            if (pathRootPath.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
                return false;
            return true;
        }
        /// <summary>
		/// first try System.IO.DirectoryInfo( path ).Create(), but it gives 
		/// error on network, so i create my version
		/// </summary>
		/// <param name="path"></param>
		private void CreateDirectoryRecursively(string path)
        {
            // verifier le pathname
            if (!IsDirPathValid(path))
                return;

            try
            {
                string aa = "";
                // Builds the path one backslash segment at a time. For a UNC path the leading
                // empty segments make "\" and "\\" probes first; a segment that cannot be
                // created is skipped, so the ones after it are still made.
                foreach (string s in path.Split(new Char[] { '\\' }))
                {
                    // Each pass adds one segment plus a backslash, so C:\logs\app probes C:\,
                    // C:\logs\ and C:\logs\app\ in turn.
                    aa += s + '\\';
                    try
                    {
                        if (!Directory.Exists(aa))
                            Directory.CreateDirectory(aa);
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Method to retrieve the LogDirectory value from logSettings File (INI) and return the folder where log files should be written.
        /// </summary>
        /// <returns></returns>
        private string GetLoggerDirectory()
        {
            try
            {
                // No folder configured means the application base directory.
                if (_Settings.LogFolder == null || _Settings.LogFolder.Equals(""))
                {
                    return AppDomain.CurrentDomain.BaseDirectory;
                }
                else
                {
                    if (_Settings.LogFolder != null && !_Settings.LogFolder.Equals(""))
                        CreateDirectoryRecursively(_Settings.LogFolder);

                    // A folder that still does not exist after the creation attempt also falls
                    // back to the base directory.
                    if (Directory.Exists(_Settings.LogFolder))
                        return _Settings.LogFolder;
                }
            }
            catch (Exception)
            {
            }

            return AppDomain.CurrentDomain.BaseDirectory;
        }

        private String GetLogFileName(bool isDebug=false)
        {
            string windowsUser = WindowsIdentity.GetCurrent().Name;
            windowsUser = windowsUser.Replace("\\", ".");
            string ext = ".log";
            if (isDebug)
            {
                ext = ".dbg.log";
            }
            // Default name of the first numbered file, built from the account name; it is returned
            // as is when MaxFileNumber is 0 or less and no FileName is set, since the loop below
            // does not run.
            String logFileName = GetLoggerDirectory() + "\\" + windowsUser + "-" + 0  + ext;
            if (!String.IsNullOrEmpty(_Settings.LogFileName))
            {
                // A configured FileName replaces the account name as the base of the numbered
                // names.
                windowsUser = _Settings.LogFileName;
            }

            // Single-file mode: one file named FileName plus the extension, emptied in place once
            // it reaches MaxFileSize megabytes.
            if(_Settings.MaxFileNumber <= 1 && !string.IsNullOrEmpty(_Settings.LogFileName))
            {
                logFileName = GetLoggerDirectory() + "\\" + _Settings.LogFileName + ext;

                FileInfo fi = new FileInfo(logFileName);
                if (File.Exists(logFileName) && fi.Length >= _Settings.MaxFileSize * 1048576)
                {
                    try
                    {
                        File.WriteAllText(logFileName, string.Empty);
                    }
                    catch(Exception)
                    {

                    }
                }
                return logFileName;
            }

            // Numbered mode takes the first index whose file is missing or still under the size
            // limit. With 3 files of 5 MB, if -0 and -1 are full and -2 is missing, -2 is used; if
            // all three are full, the least recently written matching file is deleted and its name
            // returned, so Write recreates it empty.
            for (int increment = 0; increment < _Settings.MaxFileNumber; increment++)
            {
                logFileName = GetLoggerDirectory() + "\\" + windowsUser + "-" + increment  + ext;
                FileInfo fi = new FileInfo(logFileName);
                if (File.Exists(logFileName) && fi.Length < _Settings.MaxFileSize * 1048576) // since max size is in MB then must multiply * 1024*1024
                {
                    break;
                }
                else if (!File.Exists(logFileName))
                {
                    break;
                }
                else
                {
                    if(increment + 1 == _Settings.MaxFileNumber)
                    {
                        logFileName = GetOldestFile(GetLoggerDirectory(),windowsUser + "-*" + ext);
                        try
                        {
                            File.Delete(logFileName);
                        }
                        catch(Exception)
                        {
                        }
                        break;
                    }
                }
            }
            return logFileName;
        }
        private string GetOldestFile(string LogsDirectory,string pattern)
        {
            // Fallback returned when listing or sorting fails, or when no file matches, because
            // indexing an empty array throws into the catch.
            string filepath = LogsDirectory + "\\user-" + 0 + ".log";
            try
            {
                var fileInfos = Directory.GetFiles(LogsDirectory, pattern);
                var arrayTimes = new DateTime[fileInfos.Length];
                for (int i = 0; i < fileInfos.Length; i++)
                {
                    arrayTimes[i] = new FileInfo(fileInfos[i]).LastWriteTime;
                }
                // Sorts the paths by their write times, oldest first, so index 0 is the oldest
                // file.
                Array.Sort(arrayTimes, fileInfos);

                return fileInfos[0];
            }
            catch(Exception)
            {
            }
            return filepath;
        }
        private bool IsModuleExcluded(string module)
        {
            bool ret = false;
            if (_Settings != null && !string.IsNullOrEmpty(_Settings.ExcludedModules))
            {
                // Entries are compared whole and case-insensitively after splitting on commas,
                // with no trimming, so "a, b" holds " b" and does not exclude b.
                string[] excludedModulesCollection = _Settings.ExcludedModules.ToLower().Split(',');
                foreach (string current in excludedModulesCollection)
                {
                    if (current.Equals(module.ToLower()))
                    {
                        return true;
                    }

                }
            }
            return ret;
        }

        private bool IsModuleIncluded(string module)
        {
            bool ret = false;
            if (_Settings != null && !string.IsNullOrEmpty(_Settings.IncludedModules))
            {
                // Same matching as the exclude list; a module absent from a non-empty list is
                // rejected.
                string[] includedModulesCollection = _Settings.IncludedModules.ToLower().Split(',');
                foreach (string current in includedModulesCollection)
                {
                    if (current.Equals(module.ToLower()))
                    {
                        return true;
                    }
                }
            }
            else if (_Settings != null)
            {
                // A null or empty list includes every module.
                if (_Settings.IncludedModules == null || _Settings.IncludedModules.Equals(""))
                {
                    return true;
                }
            }
            return ret;
        }

        #endregion
        #region Public Properties
        /// <summary>
        /// One value shared by every user of the singleton and set without the lock, so a module
        /// name set on one thread applies to lines written from others.
        /// </summary>
        public String Module { get { return this._CurrentModule; } set { this._CurrentModule = value; } }
        /// <summary>
        /// Returns the live object, so changes made through it affect the next Write until a reload
        /// overwrites them with INI values.
        /// </summary>
        internal Settings Settings { get { return this._Settings; } }
        #endregion
    }
}
