#region

using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using BRIMEBEX.Framework.Services;

#endregion

namespace BRIMEBEX.Framework.Configuration
{
    /// <summary>
    /// This static class provides access to specific configuration entries.
    /// </summary>
    public static class Configurator
    {
        #region fields

        /// <summary>
        /// Guards the cached collection and the read-merge of the file; every read and write of
        /// ConfigurationItems in this class goes through this lock.
        /// </summary>
        private static readonly object padLock = new object();

        #endregion

        #region properties

        /// <summary>
        /// Returns true if the class has been initialized via
        /// the InitializeService method.
        /// </summary>
        public static bool Initialized { get; private set; }

        /// <summary>
        /// Gets the application id that defines what configuration
        /// entries are looked up.
        /// </summary>
        public static Guid ApplicationId { get; private set; }

        /// <summary>
        /// Gets the full path and name of the configuration file that
        /// is used to load configuration entries from.
        /// </summary>
        public static string ConfigurationFilePath { get; private set; }

        /// <summary>
        /// Gets the <see cref="FileSystemWatcher"/> that observes
        /// the configuration file so that changes can directly reloaded.
        /// </summary>
        public static FileSystemWatcher DependencyWatcher { get; private set; }

        /// <summary>
        /// Gets the list of configuration entries wrapped into
        /// a <see cref="ConfigurationCollection"/> instance.
        /// </summary>
        private static ConfigurationCollection ConfigurationItems { get; set; }

        #endregion

        #region publics

        /// <summary>
        /// Initializes this instance by defining the application id
        /// (that identifies this application) and the configuration
        /// file and path to be loaded.
        /// </summary>
        /// <param name="applicationId">The new application id</param>
        /// <param name="configurationFilePath">The configuration file path</param>
        public static void InitializeService(
            Guid applicationId, string configurationFilePath)
        {
            // check if this class was alrady initialized
            if (Initialized)
            {
                // Initialization is one-shot for the process; a second call always throws, even
                // with the same arguments.
                throw new ServiceAlreadyInitializedException();
            }

            // check that the given applicationId is unique enough
            if (applicationId == Guid.Empty)
            {
                // Guid.Empty is refused because ConfigurationCollection.AddOrUpdate treats an
                // empty id as "use the collection's own id", so it cannot stand for an
                // application.
                throw new InitializationParameterIsNotValidException(
                    applicationId.ToString(), "applicationId");
            }

            // check that the configuration file path is a rooted path
            // and can be enrolled
            // @see http://msdn.microsoft.com/de-de/library/ms143432.aspx
            if (string.IsNullOrWhiteSpace(configurationFilePath)
                || Path.IsPathRooted(configurationFilePath) == false
                || Path.GetInvalidPathChars().Any(
                    invalid => configurationFilePath.Any(
                        letter => letter == invalid)))
            {
                // Rejects null, blank, relative paths and any character from
                // Path.GetInvalidPathChars, so the directory and file calls below get an absolute
                // path.
                throw new InitializationParameterIsNotValidException(
                    configurationFilePath, "configurationFilePath");
            }

            // These must be set before the file steps below, because InitializeConfigurationFile,
            // PersistConfigurationFile and InitializeConfigurationEntries all read
            // ConfigurationFilePath and ApplicationId.
            Configurator.ApplicationId = applicationId;
            Configurator.ConfigurationFilePath = configurationFilePath;

            // initialize the configuration file
            Configurator.InitializeConfigurationFile();

            // load configuration entries from file
            Configurator.InitializeConfigurationEntries();

            // observe changes within that directory
            Configurator.InitializeDependencyWatcher();

            // Set last, so that a failed file step leaves the service open to another attempt.
            Configurator.Initialized = true;
        }

        /// <summary>
        /// Add or update an existing configuration entry in the file
        /// with the given key.
        /// </summary>
        /// <param name="key">The unique key of the confiuration entry</param>
        /// <param name="value">The actual value of the entry</param>
        public static void AddOrUpdateConfigurationEntry(
             string key, string value)
        {
            // An empty customization stores the entry as the general variant for this key.
            AddOrUpdateConfigurationEntry(string.Empty, key, value);
        }

        /// <summary>
        /// Add or update an existing configuration entry in the file
        /// with the given customization and key.
        /// </summary>
        /// <param name="customization">
        /// An optional customization value that further differentiates this entry with other customizations
        /// </param>
        /// <param name="key">The unique key of the configuration entry</param>
        /// <param name="value">The actual value of the entry</param>
        public static void AddOrUpdateConfigurationEntry(
            string customization, string key, string value)
        {
            // The change and the file write both run under the lock, as reloads do, so writers
            // and readers never meet on the collection or the file.
            lock (padLock)
            {
                Configurator.ConfigurationItems.AddOrUpdate(
                    customization, key, value);

                // Writes the whole cached collection back to disk, so the file always reflects the
                // cache after each add or update.
                Configurator.PersistConfigurationFile();
            }
        }

        /// <summary>
        /// Returns the specific value of a configuration entry by
        /// given type.
        /// </summary>
        /// <typeparam name="TValue">The type the entry value should be converted into</typeparam>
        /// <param name="key">The key of a configuration entry</param>
        /// <returns>The configuration entry or a default value</returns>
        public static TValue GetConfigurationByKey<TValue>(string key)
        {
            // Asks for the general variant; the fallback below still finds an entry stored under
            // any customization.
            return GetConfigurationByKey<TValue>(string.Empty, key);
        }

        /// <summary>
        /// Returns the specific value of a configuration entry by
        /// given type.
        /// </summary>
        /// <typeparam name="TValue">The type the entry value should be converted into</typeparam>
        /// <param name="customization">
        /// An optional customization value that further differentiates this entry with other customizations
        /// </param>
        /// <param name="key">The key of a configuration entry</param>
        /// <returns>The configuration entry or a default value</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This procedure must be failsafe enough.")]
        public static TValue GetConfigurationByKey<TValue>(string customization, string key)
        {
            // check if service was initialized
            if (Configurator.ConfigurationItems == null)
            {
                // Before InitializeService has loaded entries, every lookup yields
                // default(TValue), e.g. null for string, 0 for int and false for bool.
                return default(TValue);
            }

            // Enumerating ConfigurationItems already yields only entries whose ApplicationId
            // equals the collection's id, sorted by key, then customization.
            lock (padLock)
            {
                // try and read the non-general version first
                var entry =
                    ConfigurationItems
                        .Where(d =>
                            d.ApplicationId == Configurator.ApplicationId &&
                            d.Customization == customization &&
                            d.Key == key)
                        .FirstOrDefault();

                // Fallback ignores customization; because of the sort order, an entry with a null
                // or empty customization is found before a named variant of the same key.
                if (entry == null)
                {
                    // try and read the general version then
                    entry =
                        ConfigurationItems
                            .Where(d =>
                                d.ApplicationId == Configurator.ApplicationId &&
                                d.Key == key)
                            .FirstOrDefault();
                }

                // A missing key and a failed conversion both end in default(TValue), so callers
                // cannot tell them apart.
                if (entry == null)
                {
                    return default(TValue);
                }

                var value = default(TValue);

                // convert value into the requested format
                try
                {
                    // Invariant culture makes "1.5" parse as one and a half on every machine;
                    // booleans accept "True" or "false" in any case.
                    value = (TValue)System.Convert.ChangeType(
                        entry.Value, typeof(TValue), CultureInfo.InvariantCulture);
                }
                catch
                {
                    // Any conversion failure, e.g. "abc" read as int, gives default(TValue)
                    // instead of an exception.
                    return default(TValue);
                }
            
                return value;
            }
        }

        /// <summary>
        /// Return a function that resolves when called into the value
        /// of the corresponding property in the configuration.
        /// </summary>
        /// <param name="key">The key of the configuration property</param>
        /// <returns>A lambda expression providing the string value</returns>
        public static Func<string> NewLoaderForExpression(string key)
        {
            // The value is looked up on each call, not captured here, so a later file reload is
            // seen by callers.
            Func<string> function = () =>
            {
                return Configurator.GetConfigurationByKey<string>(key);
            };

            return function;
        }

        /// <summary>
        /// Return a function that resolves when called into the value
        /// of the corresponding property in the configuration.
        /// </summary>
        /// <param name="key">The key of the configuration property</param>
        /// <returns>A lambda expression providing the number value</returns>
        public static Func<int> NewLoaderForNumber(string key)
        {
            // Yields 0 when the key is missing or not an integer in invariant format.
            Func<int> function = () =>
            {
                return Configurator.GetConfigurationByKey<int>(key);
            };

            return function;
        }

        /// <summary>
        /// Return a function that resolves when called into the value
        /// of the corresponding property in the configuration.
        /// </summary>
        /// <param name="key">The key of the configuration property</param>
        /// <returns>A lambda expression providing the boolean value</returns>
        public static Func<bool> NewLoaderForSwitch(string key)
        {
            // Yields false when the key is missing or not "true"/"false".
            Func<bool> function = () =>
            {
                return Configurator.GetConfigurationByKey<bool>(key);
            };

            return function;
        }

        /// <summary>
        /// Return a function that resolves when called into the value
        /// of the corresponding property in the configuration.
        /// </summary>
        /// <param name="key">The key of the configuration property</param>
        /// <returns>A lambda expression providing the URL value</returns>
        public static Func<Uri> NewLoaderForUri(string key)
        {
            Func<Uri> function = () =>
            {
                // Only absolute URIs are accepted; a missing, empty or relative value such as
                // "/path" yields null.
                Uri value = null;
                var expression = Configurator.GetConfigurationByKey<string>(key);

                if (Uri.TryCreate(expression, UriKind.Absolute, out value) == false)
                {
                    return null;
                }

                return value;
            };

            return function;
        }

        /// <summary>
        /// Return a function that resolves when called into the value
        /// of the corresponding property in the configuration.
        /// </summary>
        /// <param name="keyForLogin">The key of the login property in the configuration</param>
        /// <param name="keyForPassword">The key of the password property in the configuration</param>
        /// <returns>A lambda expression providing the <see cref="NetworkCredential"/></returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1726:UsePreferredTerms", MessageId = "Login", Justification = "This is our standard term.")]
        public static Func<NetworkCredential> NewLoaderForCredential(string keyForLogin, string keyForPassword)
        {
            Func<NetworkCredential> function = () =>
            {
                // Both values are read on each call, so login and password come from the same
                // reload only if no reload happens in between.
                var login =
                    Configurator.GetConfigurationByKey<string>(keyForLogin);

                var password =
                    Configurator.GetConfigurationByKey<string>(keyForPassword);

                // A credential is returned only when both login and password are non-blank;
                // otherwise the result is null.
                if (string.IsNullOrWhiteSpace(login)
                    || string.IsNullOrWhiteSpace(password))
                {
                    return null;
                }

                return new NetworkCredential(login, password);
            };

            return function;
        }

        #endregion

        #region privates

        /// <summary>
        /// Check if the given file and directory exists and creates
        /// the default configuration file as well as the containing directory.
        /// </summary>
        private static void InitializeConfigurationFile()
        {
            // retreive the directory of the given file
            var directory = Path.GetDirectoryName(Configurator.ConfigurationFilePath);

            // create directory path if it does not exists
            if (Directory.Exists(directory) == false)
            {
                // CreateDirectory also creates any missing parent directories.
                Directory.CreateDirectory(directory);
            }

            // create default configuration file
            if (File.Exists(Configurator.ConfigurationFilePath) == false)
            {
                // At this point ConfigurationItems is still null, so the new file holds only the
                // seeded default entry.
                Configurator.PersistConfigurationFile();
            }
        }

        /// <summary>
        /// Initializes the file system watcher and attaches itself
        /// to the changed event.
        /// </summary>
        private static void InitializeDependencyWatcher()
        {
            // retreive the directory of the given file
            var directory = Path.GetDirectoryName(Configurator.ConfigurationFilePath);
            // The watcher filters on this exact file name inside the directory.
            var fileName = Path.GetFileName(Configurator.ConfigurationFilePath);

            // The watcher is created after the first load, so the initial read cannot trigger a
            // reload.
            var watcher = new FileSystemWatcher(directory, fileName);

            // check for any last write to the file
            watcher.NotifyFilter = NotifyFilters.LastWrite;

            // attach to events
            watcher.Changed += DependencyWatcher_Changed;

            // enable watching for changes
            watcher.EnableRaisingEvents = true;

            // Once this is set, the load and persist methods can switch the watcher off around
            // their own file access.
            Configurator.DependencyWatcher = watcher;
        }

        /// <summary>
        /// Load per file system configured entries and put them
        /// into the cache if any of the congigutation
        /// entries match this applicationId.
        /// </summary>
        private static void InitializeConfigurationEntries()
        {
            // The finally block below turns notifications back on even when reading or
            // deserializing throws.
            try
            {
                // The watcher test also covers the first call, when DependencyWatcher is still
                // null.
                lock (padLock)
                {
                    // disable change notifications first to avoid 
                    // circular calls to initialize this class again
                    if (Configurator.DependencyWatcher != null
                        && string.IsNullOrWhiteSpace(Configurator.DependencyWatcher.Path) == false)
                    {
                        // Notifications are switched off while the file is read so this access
                        // cannot raise another reload.
                        Configurator.DependencyWatcher.EnableRaisingEvents = false;
                    }

                    // Parsing happens outside the cached collection, so a malformed file throws
                    // before the cache is touched.
                    ConfigurationCollection collection = null;

                    // create stream reader and xml text reader implementations
                    using (var reader
                        = new StreamReader(Configurator.ConfigurationFilePath))
                    {
                        // The reader reads the file through a StreamReader, which detects the byte
                        // order mark, so the UTF-8 files written by PersistConfigurationFile load
                        // correctly.
                        var textReader
                            = new XmlTextReader(reader);

                        // do not process document type definitions or external entities
                        textReader.DtdProcessing = DtdProcessing.Prohibit;
                        // With no resolver, no external resource is fetched while parsing.
                        textReader.XmlResolver = null;

                        // XmlSerializer fills the collection through its public parameterless
                        // constructor and Add method, which is why those members exist.
                        var serializer
                            = new XmlSerializer(
                                typeof(ConfigurationCollection));

                        // deserialize from the XmlTextReader
                        collection = (ConfigurationCollection)serializer
                            .Deserialize(textReader);
                    }

                    // ensure that all entries have a application
                    // id set even if they have been wiped due xsd change
                    if (collection.ApplicationId == Guid.Empty)
                    {
                        // ApplicationId is XmlIgnore, so after deserialization it is always empty;
                        // setting it makes the collection enumerate only this application's
                        // entries.
                        collection.ApplicationId = Configurator.ApplicationId;
                    }

                    // also cache this configuration items
                    if (ConfigurationItems == null)
                    {
                        // The first load copies only this application's entries into the cache.
                        ConfigurationItems
                            = new ConfigurationCollection(
                                Configurator.ApplicationId, collection);
                    }
                    else
                    {
                        // A reload merges entries: values from the file overwrite cached ones, but
                        // a key removed from the file stays in the cache.
                        foreach (var entry in collection)
                        {
                            // Passing the entry's customization keeps variants separate; the
                            // entry's own application id is replaced by the cache's id.
                            ConfigurationItems.AddOrUpdate(
                                entry.Customization,
                                entry.Key,
                                entry.Value);
                        }
                    }
                }
            }
            finally
            {
                // re-enable change notifications 
                if (Configurator.DependencyWatcher != null
                    && string.IsNullOrWhiteSpace(Configurator.DependencyWatcher.Path) == false)
                {
                    // Notifications come back on after every load, successful or not.
                    Configurator.DependencyWatcher.EnableRaisingEvents = true;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread; one save by an editor can raise several Changed events,
        /// and each one reloads the file.
        /// </summary>
        private static void DependencyWatcher_Changed(
            object sender, FileSystemEventArgs e)
        {
            // The path check is an exact, case-sensitive string match against the path given to
            // InitializeService.
            if (e.FullPath == Configurator.ConfigurationFilePath
                && e.ChangeType == WatcherChangeTypes.Changed)
            {
                // prepare to refresh the service; a file still locked or half written keeps the
                // cached entries, and the change event of the finished write reloads it
                try
                {
                    Configurator.InitializeConfigurationEntries();
                }
                catch (IOException)
                {
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Persists the configuration file to disk.
        /// </summary>
        private static void PersistConfigurationFile()
        {
            // The finally block below turns notifications back on even if serialization throws.
            try
            {
                // disable change notifications first to avoid 
                // circular calls to initialize this class again
                if (Configurator.DependencyWatcher != null
                    && string.IsNullOrWhiteSpace(Configurator.DependencyWatcher.Path) == false)
                {
                    // Notifications are switched off so this process's own write does not trigger
                    // a reload.
                    Configurator.DependencyWatcher.EnableRaisingEvents = false;
                }

                // UTF-8 is also set on the writer settings, so the XML declaration names the same
                // encoding that is written.
                var encoding = Encoding.UTF8;
                // Until the cache exists, a fresh collection is used; this happens only when the
                // default file is first created.
                var defaultCollection = new ConfigurationCollection();

                if (ConfigurationItems != null)
                {
                    defaultCollection = ConfigurationItems;
                }

                // Count uses the filtered enumerator, so "empty" means no entries for this
                // application id.
                if (defaultCollection.Count() == 0)
                {
                    // The id must be set before AddOrUpdate, which stamps new entries with the
                    // collection's id.
                    defaultCollection.ApplicationId = Configurator.ApplicationId;
                    // Seeds a general entry so the created file has content;
                    // GetConfigurationByKey<bool>("Installed") then returns false.
                    defaultCollection.AddOrUpdate("Installed", "false");
                }

                // Indented output with platform line endings keeps the file readable for hand
                // edits, which the watcher then picks up.
                var settings = new XmlWriterSettings()
                {
                    NewLineChars = Environment.NewLine,
                    NewLineHandling = NewLineHandling.Replace,
                    NewLineOnAttributes = false,
                    Indent = true,
                    Encoding = encoding
                };

                var type = defaultCollection.GetType();

                // XmlWriter.Create overwrites any existing file at this path.
                using (var writer = XmlWriter.Create(
                    Configurator.ConfigurationFilePath, settings))
                {
                    var serializer = new XmlSerializer(type);

                    // Serialization walks the filtered enumerator, so only entries whose id equals
                    // this collection's id are written, sorted by key and customization.
                    serializer.Serialize(writer, defaultCollection);
                }
            }
            finally
            {
                // re-enable change notifications 
                if (Configurator.DependencyWatcher != null
                    && string.IsNullOrWhiteSpace(Configurator.DependencyWatcher.Path) == false)
                {
                    // Notifications come back on after every write, successful or not.
                    Configurator.DependencyWatcher.EnableRaisingEvents = true;
                }
            }
        }


        #endregion
    }
}
