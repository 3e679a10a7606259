using System;
using System.Configuration;
using System.Web.Hosting;

namespace AbstractSaaSTemplate.Application.Configuration
{
    /// <summary>
    /// Reads from the application settings (Web.config) where the configuration service keeps its file.
    /// </summary>
    public static class ConfigurationLoader
    {
        /// <summary>
        /// Name of the application setting holding the application id.
        /// </summary>
        private const string ApplicationIdSetting = "ApplicationId";

        /// <summary>
        /// Name of the application setting holding the path of the configuration file.
        /// </summary>
        private const string ConfigurationFilePathSetting = "ConfigurationFilePath";

        /// <summary>
        /// Gets the id under which the application keeps its settings.
        /// </summary>
        /// <returns>The application id, or <see cref="Guid.Empty"/> when it is not set.</returns>
        public static Guid GetApplicationId()
        {
            Guid applicationId;

            if (!Guid.TryParse(ConfigurationManager.AppSettings[ApplicationIdSetting], out applicationId))
            {
                return Guid.Empty;
            }

            return applicationId;
        }

        /// <summary>
        /// Gets the rooted path of the configuration file; an app-relative path ("~/...") is mapped
        /// under the application's root directory.
        /// </summary>
        /// <returns>The rooted path, or null when it is not set.</returns>
        public static string GetConfigurationFilePath()
        {
            var path = ConfigurationManager.AppSettings[ConfigurationFilePathSetting];

            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            if (!path.StartsWith("~", StringComparison.Ordinal))
            {
                return path;
            }

            return HostingEnvironment.MapPath(path);
        }
    }
}
