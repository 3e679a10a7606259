namespace AbstractSaaSTemplate.Application.Configuration
{
    /// <summary>
    /// Represents the keys of the settings kept by the configuration service.
    /// </summary>
    public static class ConfigurationKeys
    {
        /// <summary>
        /// Key of the switch telling whether the install wizard has completed.
        /// </summary>
        public const string Installed = "Installed";

        /// <summary>
        /// Key of the minimum length a password must have.
        /// </summary>
        public const string MinPasswordLength = "MinPasswordLength";

        /// <summary>
        /// Key of the passphrase used by the encryption service.
        /// </summary>
        public const string EncryptionParaphrase = "EncryptionParaphrase";

        /// <summary>
        /// Key of the entity connection string for the SQL Server deployment.
        /// </summary>
        public const string ConnectionForSQL2K8 = "ConnectionForSQL2K8";

        /// <summary>
        /// Key of the directory where blobs are stored.
        /// </summary>
        public const string BlobsRootDirectoryPath = "BlobsRootDirectoryPath";

        /// <summary>
        /// Key of the base URI from which blobs are served.
        /// </summary>
        public const string BlobsBaseLocation = "BlobsBaseLocation";

        /// <summary>
        /// Key of the SMTP host.
        /// </summary>
        public const string SystemSmtpHost = "SystemSmtpHost";

        /// <summary>
        /// Key of the SMTP port.
        /// </summary>
        public const string SystemSmtpPort = "SystemSmtpPort";

        /// <summary>
        /// Key of the SMTP login.
        /// </summary>
        public const string SystemSmtpLogin = "SystemSmtpLogin";

        /// <summary>
        /// Key of the SMTP password.
        /// </summary>
        public const string SystemSmtpPassword = "SystemSmtpPassword";

        /// <summary>
        /// Key of the switch telling whether the SMTP host requires SSL.
        /// </summary>
        public const string SystemSmtpRequiresSsl = "SystemSmtpRequiresSsl";

        /// <summary>
        /// Key of the display name of the default e-mail sender.
        /// </summary>
        public const string SystemDefaultEmailSenderName = "SystemDefaultEmailSenderName";

        /// <summary>
        /// Key of the address of the default e-mail sender.
        /// </summary>
        public const string SystemDefaultEmailSenderAddress = "SystemDefaultEmailSenderAddress";

        /// <summary>
        /// Key of the composite format of the application's base domain ({0} stands for the tenant key).
        /// </summary>
        public const string AppBaseDomain = "AppBaseDomain";
    }
}
