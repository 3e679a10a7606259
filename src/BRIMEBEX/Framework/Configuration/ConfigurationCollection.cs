using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BRIMEBEX.Framework.Configuration
{
    /// <summary>
    /// This class provides a data structure for serialization
    /// of an IEnumerable per XML.
    /// </summary>
    [XmlRoot("configuration")]
    public sealed class ConfigurationCollection : IEnumerable<ConfigurationEntry>
    {
        #region properties

        /// <summary>
        /// Gets or sets the application id whose entries are
        /// exposed by this instance.
        /// </summary>
        [XmlIgnore]
        public Guid ApplicationId { get; set; }

        /// <summary>
        /// Gets the list of entries wrapped into the <see cref="ConfigurationCollection"/>
        /// instance.
        /// </summary>
        private IList<ConfigurationEntry> InnerList { get; set; }

        #endregion

        #region constructs

        /// <summary>
        /// Default or serialization constructor
        /// </summary>
        public ConfigurationCollection()
        {
            // initialize members
            this.InnerList = new List<ConfigurationEntry>();
        }

        /// <summary>
        /// Constructor of the <see cref="ConfigurationCollection"/>
        /// class by a given <see cref="Guid"/> (application id) and
        /// a collection of <see cref="ConfigurationEntry"/> instances.
        /// </summary>
        /// <param name="applicationId">The identifier of an application</param>
        /// <param name="currentEntries">A list of configuration entries</param>
        public ConfigurationCollection(Guid applicationId, IEnumerable<ConfigurationEntry> currentEntries)
            : this() // call default constructor which initializes this instance
        {
            // set fields
            this.ApplicationId = applicationId;

            // check list of configuration entries
            if (currentEntries != null)
            {
                // ToArray takes a snapshot, so if the source is a filtered
                // ConfigurationCollection, only the entries it yields at this moment are copied.
                var entries = currentEntries.ToArray();

                // add entries to local list
                foreach (var entry in entries)
                {
                    // Entries are added as given; no duplicate check is made here, unlike
                    // AddOrUpdate.
                    this.InnerList.Add(entry);
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Add a new <see cref="ConfigurationEntry"/> instance in this <see cref="ConfigurationCollection"/>.
        /// </summary>
        /// <param name="entry">A <see cref="ConfigurationEntry"/> instance to be added</param>
        /// <remarks>
        /// This method is only used by XML serialization.
        /// </remarks>
        [Obsolete("The method Add of the ConfigurationCollection should only be used for serialization.")]
        public void Add(ConfigurationEntry entry)
        {
            // add the specified entry in the internal list
            this.InnerList.Add(entry);
        }

        #endregion

        #region IEnumerator

        /// <summary>
        /// Gets the explicit enumerator for all instances wrapped
        /// into this <see cref="ConfigurationCollection"/>.
        /// </summary>
        /// <returns>The enumerable list with all instances in this instance</returns>
        public IEnumerator<ConfigurationEntry> GetEnumerator()
        {
            // Only entries matching the collection's own ApplicationId are yielded; entries with
            // another id stay in InnerList but are invisible to callers and to serialization.
            var enumerable =
                InnerList
                    .Where(d => d.ApplicationId == ApplicationId)
                    .OrderBy(d => d.ApplicationId)
                    .ThenBy(d => d.Key)
                    .ThenBy(d => d.Customization);

            // The query is deferred, so each enumeration reflects the list as it is when
            // enumerated; enumerating while the list is changed throws.
            return enumerable.GetEnumerator();
        }

        /// <summary>
        /// Explicit call to the non-generic version of the <see cref="IEnumerable"/>
        /// interface.
        /// </summary>
        /// <returns>The explicit <see cref="IEnumerable"/> instance, e.g. <see cref="ConfigurationCollection"/></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator returns the same filtered, sorted sequence.
            return GetEnumerator();
        }

        /// <summary>
        /// Removes all elements from the internal <see cref="InnerList"/>,
        /// effectively emptying this instance.
        /// </summary>
        internal void Clear()
        {
            // reset the list collecton
            InnerList.Clear();
        }

        /// <summary>
        /// Adds or updates an entry for the application id of this instance.
        /// </summary>
        /// <param name="customization">
        /// An customization value that further differentiates this entry with other customizations
        /// </param>
        /// <param name="key">The key of the configuration entry</param>
        /// <param name="value">The value of the configuration entry</param>
        /// <returns>The <see cref="ConfigurationEntry"/> instance created or updated</returns>
        internal ConfigurationEntry AddOrUpdate(string customization, string key, string value)
        {
            // Guid.Empty means the entry takes the collection's own ApplicationId.
            return
                AddOrUpdate(Guid.Empty, customization, key, value);
        }

        /// <summary>
        /// Adds or updates an entry without customization for the
        /// application id of this instance.
        /// </summary>
        /// <param name="key">The key of the configuration entry</param>
        /// <param name="value">The value of the configuration entry</param>
        /// <returns>The <see cref="ConfigurationEntry"/> instance created or updated</returns>
        internal ConfigurationEntry AddOrUpdate(string key, string value)
        {
            // An empty customization marks the general variant of the key.
            return
                AddOrUpdate(Guid.Empty, string.Empty, key, value);
        }

        /// <summary>
        /// Adds a new entry to this list of configuration entries. In case
        /// such an entry was already there, the first entry is updated
        /// with the given value (which could be empty).
        /// </summary>
        /// <param name="applicationId">
        /// An optional application id that differentiates this entry with other application entries
        /// </param>
        /// <param name="customization">
        /// An customization value that further differentiates this entry with other customizations
        /// </param>
        /// <param name="key">The name of the entry</param>
        /// <param name="value">The value of the entry</param>
        private ConfigurationEntry AddOrUpdate(
            Guid applicationId, string customization, string key, string value)
        {
            // set default application id
            if (applicationId == Guid.Empty)
            {
                // With the id filled in, the new entry always matches this collection's enumerator
                // filter.
                applicationId = this.ApplicationId;
            }

            // Matching uses exact equality on id, customization and key, so a null customization
            // and an empty one give two separate entries.
            var entry =
                InnerList
                    .Where(
                        d => d.ApplicationId == applicationId &&
                             d.Customization == customization &&
                             d.Key == key)
                    .FirstOrDefault();

            // Only the first match is updated; later duplicates keep their old values.
            if (entry == null)
            {
                // New entries start empty and get their value on the shared assignment below.
                entry =
                    new ConfigurationEntry(
                        applicationId, customization, key, string.Empty);

                // add entry to list
                InnerList.Add(entry);
            }

            // Any value, including null or empty, replaces the old one.
            entry.Value = value;

            // The returned entry is the live list element, so changes to it go straight into the
            // collection.
            return entry;
        }

        #endregion
    }
}
