#region

using System;
using System.Xml.Serialization;

#endregion

namespace BRIMEBEX.Framework.Configuration
{
    /// <summary>
    /// This class provides a data structure to retreive
    /// configuration entries from. It wraps a key with
    /// its corresponding value.
    /// </summary>
    [XmlType("item")]
    public class ConfigurationEntry
    {
        #region properties

        /// <summary>
        /// Gets or sets the application id this entry belongs to.
        /// </summary>
        [XmlAttribute("app")]
        public Guid ApplicationId { get; set; }

        /// <summary>
        /// Gets or sets the optional customization under
        /// which configuration items should be set / obtained
        /// </summary>
        [XmlAttribute("custom")]
        public string Customization { get; set; }

        /// <summary>
        /// Gets or sets the key of the entry.
        /// </summary>
        [XmlAttribute("key")]
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the value of the entry.
        /// </summary>
        [XmlText]
        public string Value { get; set; }

        #endregion

        #region constructs

        /// <summary>
        /// Parameterless constructor of the configuration entry should be only used for serialization.
        /// </summary>
        [Obsolete("The parameterless constructor of ConfigurationEntry should only be used for serialization.")]
        public ConfigurationEntry() { }

        /// <summary>
        /// Constructor of the <see cref="ConfigurationEntry"/> class.
        /// </summary>
        /// <param name="applicationId">
        /// An optional application id that differentiates this entry with other application entries
        /// </param>
        /// <param name="customization">
        /// An optional customization value that further differentiates this entry with other customizations
        /// </param>
        /// <param name="key">The name of the entry</param>
        /// <param name="value">The value of the entry</param>
        internal ConfigurationEntry(Guid applicationId, string customization, string key, string value)
        {
            // set fields
            this.ApplicationId = applicationId;
            // A null customization, which is also what an item without a "custom" attribute loads
            // as, is a different value from an empty string in the equality lookups.
            this.Customization = customization;
            // Key is matched with ordinal, case-sensitive equality by the lookups in Configurator
            // and ConfigurationCollection.
            this.Key = key;
            // Value is stored as the element's text, so an empty element loads as an empty string
            // and never as null.
            this.Value = value;
        }

        #endregion
    }
}
