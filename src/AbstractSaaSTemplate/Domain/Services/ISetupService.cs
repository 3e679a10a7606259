/*
 * Setup contract whose single RunInstall call takes every install input at once: encryption
 * paraphrase, staff administrator email, connection string, blob storage paths, SMTP settings,
 * default email sender and base domain. It reports the outcome as a SetupInstallationResult.
 */
using AbstractSaaSTemplate.Domain.Services.Results;
namespace AbstractSaaSTemplate.Domain.Services
{
    public interface ISetupService : IService
    {
        SetupInstallationResult RunInstall(
            string encryptionParaphrase,
            string staffAdministratorEmail,
            string connectionString,
            string blobsRootPath,
            string blobsBaseLocation,
            string smtpHost,
            int smtpPort,
            string smtpLogin,
            string smtpPassword,
            bool smtpRequiresSsl,
            string emailDefaultSenderName,
            string emailDefaultSenderEmailAddress,
            string baseAppDomain
        );
    }
}
