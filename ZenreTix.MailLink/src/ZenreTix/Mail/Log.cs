/*
 * Provides a process-wide log file, configured by an XML settings file that LogSettings reads and
 * writes. The static Log constructor loads settings from DefaultLogSettingsFile under %appdata%,
 * saving defaults when none can be read, so settings exist before any other Log member runs. Trace
 * writes only when EnableDebug is on, TraceError always writes, and both go through WriteToFile,
 * which prepares the directory lazily and appends a timestamped line. Timer blocks wrap code in
 * using statements and log indented START and COMPLETED lines with durations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;

namespace ZenreTix.Mail
{
    /// <summary>
    /// XmlSerializer persists only the public read/write properties EnableDebug and LogFile;
    /// _fileName is never written to the file.
    /// </summary>
    [Serializable]
    public class LogSettings
    {
        [NonSerialized]
        private bool _isSerializing;

        [NonSerialized]
        private string _logFile;

        /// <summary>
        /// Path of the settings file Save writes to; set by the string constructor or OpenSettings,
        /// null after the parameterless constructor.
        /// </summary>
        private string _fileName;

        public bool EnableDebug
        {
            get;
            set;
        }

        public string LogFile
        {
            get
            {
                // True only while Save runs, so the serializer receives the raw value and tokens
                // such as %appdata% stay unexpanded in the file.
                if (_isSerializing)
                {
                    return _logFile;
                }
                // Null or empty comes back unchanged; otherwise environment variables are expanded
                // and the path is made absolute.
                return string.IsNullOrEmpty(_logFile) ? _logFile : GetExpandedFilename(_logFile);
            }
            set
            {
                _logFile = value;
            }
        }

        static readonly XmlSerializer serial = new XmlSerializer(typeof(LogSettings));

        public LogSettings()
        {
        }

        public LogSettings(string fileName)
        {
            _fileName = fileName;
        }

        /// <summary>
        /// Returns null on any failure, such as a missing file or malformed XML; the unexpanded
        /// filename is kept for later saves.
        /// </summary>
        public static LogSettings OpenSettings(string filename)
        {
            try
            {
                using (StreamReader reader = new StreamReader(GetExpandedFilename(filename)))
                {
                    LogSettings settings = serial.Deserialize(reader) as LogSettings;
                    if (settings != null)
                    {
                        settings._fileName = filename;
                    }

                    return settings;

                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Every exception, including the one from a null _fileName, is swallowed, so a failed save
        /// leaves no trace; _isSerializing is reset in finally either way.
        /// </summary>
        public void Save()
        {
            try
            {
                _isSerializing = true;
                using (StreamWriter writer = new StreamWriter(GetExpandedFilename(_fileName)))
                {
                    serial.Serialize(writer, this);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _isSerializing = false;
            }
        }

        private static string GetExpandedFilename(string filename)
        {
            return Path.GetFullPath(Environment.ExpandEnvironmentVariables(filename));
        }
    }

    /// <summary>
    /// Clase que permite grabar los distintos files de Log que se generan
    /// </summary>
    public static class Log
    {
        static string _defaultLogSettingsFile;

        /// <summary>
        /// Lazily builds %appdata%\ZenreTix\MailLink\Log\log_settings.xml, creating each directory
        /// level on the way, and caches the path with %appdata% still unexpanded.
        /// </summary>
        public static string DefaultLogSettingsFile
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultLogSettingsFile))
                {
                    var directories = new List<string>
                    {
                        "ZenreTix",
                        "MailLink",
                        "Log"
                    };

                    var directory = "%appdata%";
                    foreach (var dir in directories)
                    {
                        directory = Path.Combine(directory, dir);
                        var expandedDir = Environment.ExpandEnvironmentVariables(directory);
                        if (!Directory.Exists(expandedDir))
                        {
                            Directory.CreateDirectory(expandedDir);
                        }
                    }

                    directory = Path.Combine(directory, "log_settings.xml");
                    _defaultLogSettingsFile = directory;
                }

                return _defaultLogSettingsFile;
            }

            // The static constructor runs before this setter can execute, so settings are first
            // loaded from the default path whatever is assigned here.
            set
            {
                _defaultLogSettingsFile = value;
            }
        }

        static LogSettings _settings;

        public static bool LogToFile
        {
            get;
            set;
        }

        public static bool IsLogInitialized { get; private set; }

        public static LogSettings Settings
        {
            get
            {
                return _settings;
            }
            private set
            {
                _settings = value;
            }
        }

        static DateTime lastLogEntry;

        /// <summary>
        /// When no settings can be read, defaults are saved with debug off and LogFile set to
        /// log.txt beside the settings file, token still unexpanded.
        /// </summary>
        static Log()
        {
            _settings = LogSettings.OpenSettings(DefaultLogSettingsFile);
            if (_settings == null)
            {
                _settings = new LogSettings(DefaultLogSettingsFile);
                _settings.LogFile = Path.Combine(Path.GetDirectoryName(DefaultLogSettingsFile), "log.txt");
                _settings.Save();
            }

            if (_settings.EnableDebug)
            {
                InitLogLocation();
            }
        }

        /// <summary>
        /// Escribe un mensaje en el log con un detalle de bajo nivel
        /// </summary>
        /// <param name="msg">Mensaje a escribir</param>
        public static void Trace(string msg)
        {
            if (Settings.EnableDebug)
            {
                WriteToFile(msg);
            }
        }

        /// <summary>
        /// The message is formatted even when debug is off; the Func&lt;string&gt; overload builds
        /// its text only once debug is known to be on.
        /// </summary>
        public static void Trace(string formatString, params object[] args)
        {
            Trace(string.Format(formatString, args));
        }

        public static void Trace(Func<string> msgFunction)
        {
            if (Settings.EnableDebug)
            {
                Trace(msgFunction());
            }
        }

        /// <summary>
        /// Escribe un mensaje en el log con un detalle de error
        /// </summary>
        /// <param name="msg">Mensaje a escribir</param>
        public static void TraceError(string msg)
        {
            // Unlike Trace, written regardless of EnableDebug.
            WriteToFile(msg);
        }

        /// <summary>
        /// Escribe un mensaje en el log con un detalle de error y da detalles de la excepción
        /// </summary>
        /// <param name="msg">Mensaje a escribir</param>
        /// <param name="ex">Excepción que disparó el error</param>
        public static void TraceError(string msg, Exception ex)
        {
            // Produces two separate entries, each with its own timestamp and delta.
            WriteToFile(string.Format("{0} - Error: {1}.", msg, ex.Message));
            WriteToFile(string.Format("Stacktrace: {0}", ex.StackTrace));
        }

        public static void TraceStack()
        {
            if (Settings.EnableDebug)
            {
                try
                {
                    StackTrace st = new StackTrace(true);
                    Trace("StackTrace for Thread with thread-id = " + Thread.CurrentThread.ManagedThreadId + ": " + st.ToString());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Escribe un mensaje de log
        /// </summary>
        /// <param name="msg">Contenido del mensaje</param>
        private static void WriteToFile(string msg)
        {
            // The first write triggers InitLogLocation, which marks the log initialized even when
            // LogFile is empty; after that nothing is ever written.
            if (!IsLogInitialized)
            {
                InitLogLocation();
            }

            if (IsLogInitialized && !string.IsNullOrEmpty(Settings.LogFile))
            {
                FileStream fs = null;
                StreamWriter swLog = null;
                // Failures inside this block are swallowed and the entry is lost.
                try
                {
                    DateTime now = DateTime.Now;
                    // Delta is measured from the previous entry on any thread, and the first entry
                    // shows +0ms; entries at 10:00:00.000 and 10:00:01.250 print "(+1250ms)".
                    TimeSpan delta = lastLogEntry == DateTime.MinValue ? new TimeSpan(0) : now - lastLogEntry;
                    lastLogEntry = now;
                    int timeDifference = System.Convert.ToInt32(delta.TotalMilliseconds);
                    string moduleName = Process.GetCurrentProcess().MainModule.ModuleName;

                    string msgToPrint = string.Format("[{0:yyyy.MM.dd HH:mm:ss}] {1}: {2} (+{3}ms)", now, moduleName, msg, timeDifference);

                    var fileMode = FileMode.Append;
                    try
                    {
                        var fileInfo = new FileInfo(Settings.LogFile);
                        // Above 10,485,760 bytes the file is opened with Truncate, so it is
                        // emptied and old entries are discarded, not rotated; a failed size check
                        // keeps Append.
                        if (fileInfo.Exists && fileInfo.Length > (1024 * 1024 * 10)) // 10 MB limit
                        {
                            fileMode = FileMode.Truncate;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // FileShare.ReadWrite lets other handles use the file meanwhile; text is
                    // written as UTF-16 via Encoding.Unicode.
                    fs = new FileStream(Settings.LogFile, fileMode, FileAccess.Write, FileShare.ReadWrite);
                    swLog = new StreamWriter(fs, System.Text.Encoding.Unicode);
                    swLog.WriteLine(msgToPrint);
                }
                catch
                {
                }
                finally
                {
                    if (swLog != null)
                    {
                        swLog.Close();
                        swLog.Dispose();
                    }
                    if (fs != null)
                    {
                        fs.Close();
                        fs.Dispose();
                    }
                }
            }
        }

        private static void InitLogLocation()
        {
            if (IsLogInitialized)
            {
                return;
            }

            // Set before the LogFile check so the setup runs at most once; the directory comes
            // from the expanded LogFile.
            IsLogInitialized = true;
            if (string.IsNullOrEmpty(Settings.LogFile))
            {
                return;
            }

            string dir = Path.GetDirectoryName(Settings.LogFile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// Returns a timerblock that can be inserted in a using statement, as in
        /// using(GetTimerBlock("My block")) { //my code }
        /// </summary>
        /// <param name="sectionName">The name of this block, Eg. "CompanyGet"</param>
        public static IDisposable GetTimerBlock(string sectionName)
        {
            IDisposable result;
            // Null is returned when debug is off; using (null) is legal C# and skips Dispose, so
            // callers need no check. EnableDebug is read when the block is requested.
            if (!Settings.EnableDebug)
            {
                result = null;
            }
            else
            {
                result = new DisposableLogBlock(sectionName);
            }
            return result;
        }

        /// <summary>
        /// CallerMemberName fills sectionName with the calling member's name when the caller omits
        /// it.
        /// </summary>
        public delegate IDisposable TimerBlockGenerator([CallerMemberName] string sectionName = "Unknown block", params object[] parameters);

        /// <summary>
        /// Debug is checked once: a generator created while debug is off keeps returning null
        /// later. E.g. unit "CompanyService" called from Load with (5, null) names the block
        /// "CompanyService.Load (5, null)".
        /// </summary>
        public static TimerBlockGenerator GetTimerBlockGenerator(string UnitName)
        {
            if (!Settings.EnableDebug)
            {
                return delegate (string sectionName, object[] parameters) { return null; };
            }
            else
            {
                return (sectionName, parameters) =>
                {
                    string fullName;
                    if (!parameters.Any())
                    {
                        fullName = sectionName;
                    }
                    else
                    {
                        var parameterString = string.Join(", ", parameters.Select(x => x == null ? "null" : x.ToString()).ToArray());
                        fullName = string.Format("{0} ({1})", sectionName, parameterString);
                    }

                    return GetTimerBlock(UnitName + "." + fullName);
                };
            }
        }

        /// <summary>
        /// Logs START when created and COMPLETED with duration on Dispose. _indent is one static
        /// counter shared by every block on every thread, starting at -1 so the outermost block
        /// gets no indent.
        /// </summary>
        private class DisposableLogBlock : IDisposable
        {
            private string _title;
            private DateTime _created;
            private static int _indent = -1;

            public DisposableLogBlock(string title)
            {
                Interlocked.Increment(ref _indent);

                _title = title;
                _created = DateTime.Now;
                // Log here is the instance method below, not the enclosing Log class.
                Log("START");
            }

            private void Log(string action)
            {
                IndentedLog(string.Format("{0} - {1}", action, _title));
            }

            private void Log(string action, string suffix)
            {
                IndentedLog(string.Format("{0} - {1}: {2}", action, _title, suffix));
            }

            void IndentedLog(string text)
            {
                // Binds to Trace(Func<string>), which runs the lambda at once only when debug is
                // on; thread 12 inside one outer block prints "(12)  START - title".
                Trace(() =>
                {
                    string indent = string.Empty;
                    for (int i = 0; i < _indent; i++)
                    {
                        indent += " "; // spaces;
                    }

                    return "(" + Thread.CurrentThread.ManagedThreadId + ") " + indent + text;
                });
            }

            public void Dispose()
            {
                TimeSpan execution = DateTime.Now - _created;
                int time = System.Convert.ToInt32(execution.TotalMilliseconds);

                string speed;
                // Below 100 ms there is no label, 100 to 999 ms adds " SLOWLY", and 1000 ms or
                // more " WITH HALT"; 250 ms logs "COMPLETED SLOWLY - title: Total duration 250ms".
                if (time < 100)
                {
                    speed = "";
                }
                else if (time < 1000)
                {
                    speed = " SLOWLY";
                }
                else
                {
                    speed = " WITH HALT";
                }

                string action = "COMPLETED" + speed;
                string suffix = string.Format("Total duration {0}ms", time);
                Log(action, suffix);

                // Decremented after the COMPLETED line, so it prints at the same depth as its
                // START.
                Interlocked.Decrement(ref _indent);
            }
        }
    }
}
