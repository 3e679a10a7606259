using System.Globalization;

namespace AbstractSaaSTemplate.Application.Localization
{
    /// <summary>
    /// Represents a country and the culture used for it.
    /// </summary>
    public sealed class CountryInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CountryInfo"/> class.
        /// </summary>
        /// <param name="region">The region of the country.</param>
        /// <param name="culture">The culture used for the country.</param>
        public CountryInfo(RegionInfo region, CultureInfo culture)
        {
            Iso3166Alpha3Key = region.ThreeLetterISORegionName;
            DisplayName = region.DisplayName;
            Culture = culture;
        }

        /// <summary>
        /// Gets the ISO 3166 alpha-3 code of the country.
        /// </summary>
        public string Iso3166Alpha3Key { get; private set; }

        /// <summary>
        /// Gets the name of the country, as the framework displays it.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Gets the culture used for the country.
        /// </summary>
        public CultureInfo Culture { get; private set; }
    }
}
