/*
 * Extension called on the MVC application to start two process-wide services in order. The
 * configurator starts from the application id and file path given by ConfigurationLoader. The
 * cypher then starts, keyed by the encryption paraphrase read from that configuration. Each start
 * is skipped when its service is already initialized.
 */
namespace AbstractSaaSTemplate.UI.Web.Helpers
{
    using System;
    using AbstractSaaSTemplate.Application.Configuration;
    using BRIMEBEX.Framework.Configuration;
    using BRIMEBEX.Framework.Security.Cryptography;

    public static class MvcApplicationGlobalSettings
    {
        public static void RegisterGlobalSettings(this MvcApplication application)
        {
            if (application == null)
                throw new ArgumentNullException("application");

            var configurationApplicationId = ConfigurationLoader.GetApplicationId();
            var configurationFilePath = ConfigurationLoader.GetConfigurationFilePath();

            // Needs a non-empty id and a non-blank path; if either is missing, the configurator
            // stays uninitialized and the cypher step below is skipped too.
            if (!Configurator.Initialized && configurationApplicationId != Guid.Empty && !String.IsNullOrWhiteSpace(configurationFilePath))
                Configurator.InitializeService(configurationApplicationId, configurationFilePath);

            if (Configurator.Initialized)
            {
                //Initialize cryptography service.
                var encryptionParaphrase = Configurator.GetConfigurationByKey<string>(ConfigurationKeys.EncryptionParaphrase);

                // A blank paraphrase leaves the cypher uninitialized without raising an error.
                if (!Cypher.Initialized && !String.IsNullOrWhiteSpace(encryptionParaphrase))
                    Cypher.InitializeService(encryptionParaphrase);
            }
        }
    }
}
