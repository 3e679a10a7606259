using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AbstractSaaSTemplate.Application.Localization
{
    /// <summary>
    /// Represents the countries known to the framework and their cultures.
    /// </summary>
    public static class CountriesAndCultures
    {
        /// <summary>
        /// The countries, built once from the framework's specific cultures.
        /// </summary>
        private static readonly CountryInfo[] allCountries =
            (from culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures)
             let region = new RegionInfo(culture.Name)
             group new { culture, region } by region.ThreeLetterISORegionName into cultures
             // A country spoken in several languages takes its culture with the lowest name
             // (e.g. en-US rather than es-US), so the choice does not depend on the runtime's order.
             let first = cultures.OrderBy(c => c.culture.Name, System.StringComparer.Ordinal).First()
             select new CountryInfo(first.region, first.culture))
            .OrderBy(c => c.DisplayName)
            .ToArray();

        /// <summary>
        /// Gets every country, one per region, ordered by name.
        /// </summary>
        public static IEnumerable<CountryInfo> AllCountries
        {
            get { return allCountries; }
        }
    }
}
