/*
 * Performs the one-time installation of the application. RunInstall validates the required
 * arguments, returns early when the Installed configuration flag is already true, and generates a
 * random password for the staff administrator. It then runs three steps in order: store the
 * encryption, database and blob settings and create the administrator; store the SMTP and sender
 * settings; store the welcome e-mail template. Settings go through the static Configurator, while
 * users, roles and templates go through the injected repositories. CommitInstallation writes the
 * Installed flag only after all three steps return true, and only the success result carries the
 * generated password.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.Application.Localization;
using AbstractSaaSTemplate.Application.Templates;
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Exceptions;
using AbstractSaaSTemplate.Domain.Models;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Services;
using AbstractSaaSTemplate.Domain.Services.Results;
using BRIMEBEX.Framework.Configuration;
using BRIMEBEX.Framework.Security.Cryptography;

namespace AbstractSaaSTemplate.Application.Services {
    public class SetupService : ISetupService {

        #region Members

        /// <summary>
        /// Backing fields for the repository properties; only the constructor assigns them, through
        /// the private setters.
        /// </summary>
        private IMembershipRepository m_repositoryForMembership;
        private ITemplatesRepository m_repositoryForTemplates;
        private IMessagingRepository m_repositoryForMessaging;

        #endregion

        #region Constructor

        /// <summary>
        /// This constructor specifies all dependencies for this services as parameters
        /// </summary>
        /// <param name="repositoryForMembership">User repository instance.</param>
        /// <param name="repositoryForTemplates">Template repository instance.</param>
        /// <param name="repositoryForMessaging">Messaging repository instance.</param>
        public SetupService(
        IMembershipRepository repositoryForMembership,
        ITemplatesRepository repositoryForTemplates,
        IMessagingRepository repositoryForMessaging) {

            RepositoryForMembership = repositoryForMembership;
            RepositoryForTemplates = repositoryForTemplates;
            RepositoryForMessaging = repositoryForMessaging;


        }

        #endregion

        #region ISetupService members

        public IMembershipRepository RepositoryForMembership {
            get { return m_repositoryForMembership; }
            private set { m_repositoryForMembership = value; }
        }

        public ITemplatesRepository RepositoryForTemplates {
            get { return m_repositoryForTemplates; }
            private set { m_repositoryForTemplates = value; }
        }

        public IMessagingRepository RepositoryForMessaging {
            get { return m_repositoryForMessaging; }
            private set { m_repositoryForMessaging = value; }
        }

        /// <summary>
        /// Reports expected outcomes as result states instead of exceptions: already installed,
        /// administrator already exists, or a step returned false. Blank required arguments throw
        /// ArgumentNullException directly.
        /// </summary>
        public SetupInstallationResult RunInstall(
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
        string baseAppDomain) {

            #region Parameters validation

            // Only these five arguments are checked. The others, such as the encryption paraphrase
            // and the connection string, are stored as given.
            if (string.IsNullOrWhiteSpace(staffAdministratorEmail))
                throw new ArgumentNullException("staffAdministratorEmail");

            if (string.IsNullOrWhiteSpace(smtpHost))
                throw new ArgumentNullException("smtpHost");

            if (string.IsNullOrWhiteSpace(emailDefaultSenderName))
                throw new ArgumentNullException("emailDefaultSenderName");

            if (string.IsNullOrWhiteSpace(emailDefaultSenderEmailAddress))
                throw new ArgumentNullException("emailDefaultSenderEmailAddress");

            if (string.IsNullOrWhiteSpace(blobsRootPath))
                throw new ArgumentNullException("blobsRootPath");

            #endregion

            // Makes a repeated install do nothing. Once CommitInstallation has stored the flag,
            // every later call returns TheApplicationHasAlreadyBeenInstalled before anything is
            // written.
            bool installed = Configurator.GetConfigurationByKey<bool>(ConfigurationKeys.Installed);

            if (installed)
                return new SetupInstallationResult(SetupInstallationResultState.TheApplicationHasAlreadyBeenInstalled);

            // Twelve random bytes from the cryptographic generator encode to exactly 16 Base64
            // characters with no padding, since 12 is a multiple of 3. The text may include '+'
            // and '/'.
            var randomBytes = new byte[12];
            using (var generator = RandomNumberGenerator.Create()) generator.GetBytes(randomBytes);
            string password = Convert.ToBase64String(randomBytes);

            // Step one also creates the administrator with this password, and a false result means
            // a staff administrator already existed. The settings this step wrote before that
            // check stay stored, but the Installed flag is not set.
            bool success = PerformInstallationStep01(
                encryptionParaphrase,
                staffAdministratorEmail,
                password,
                connectionString,
                blobsRootPath,
                blobsBaseLocation);
            
            if (!success) return new SetupInstallationResult(SetupInstallationResultState.StaffAdministratorAlreadyExists);

            success = PerformInstallationStep02(
                smtpHost,
                smtpPort,
                smtpLogin,
                smtpPassword,
                smtpRequiresSsl,
                emailDefaultSenderName,
                emailDefaultSenderEmailAddress,
                baseAppDomain);

            if (!success) return new SetupInstallationResult(SetupInstallationResultState.EmailServiceCouldNotBeSetup);

            success = PerformInstallationStep03();

            if (!success) return new SetupInstallationResult(SetupInstallationResultState.TemplatesCouldNotBeInstalled);

            // Runs last, so the Installed flag is set only after every step has returned true. An
            // earlier return leaves the application uninstalled, and the install can be run again.
            CommitInstallation();

            // The plain password leaves this method only in this result, so the caller is the one
            // place that can show it to the installer.
            return new SetupInstallationResult(SetupInstallationResultState.Success, password);
        }



        #endregion

        #region Helpers

        /// <summary>
        /// Stores the SMTP and default sender settings as string entries. Numbers and booleans are
        /// formatted with the invariant culture, so port 587 is written as "587" and true as
        /// "True", whatever the current culture. Returns true whenever no exception is thrown.
        /// </summary>
        private static bool PerformInstallationStep02(
        string smtpHost,
        int smtpPort,
        string smtpLogin,
        string smtpPassword,
        bool smtpRequiresSsl,
        string emailDefaultSenderName,
        string emailDefaultSenderEmailAddress,
        string baseAppDomain) {

            var entries = new[] {
                                    new {
                                            Key = ConfigurationKeys.SystemSmtpHost,
                                            Value = smtpHost 
                                        },
                                    new {
                                            Key = ConfigurationKeys.SystemSmtpPort,
                                            Value = smtpPort.ToString(CultureInfo.InvariantCulture) 
                                        },
                                    new {
                                            Key = ConfigurationKeys.SystemSmtpLogin,
                                            Value = smtpLogin
                                        },
                                    new {
                                            Key = ConfigurationKeys.SystemSmtpPassword,
                                            Value = smtpPassword
                                        },
                                    new {
                                            Key = ConfigurationKeys.SystemSmtpRequiresSsl,
                                            Value = smtpRequiresSsl.ToString(CultureInfo.InvariantCulture) 
                                        },
                                    new {
                                            Key = ConfigurationKeys.SystemDefaultEmailSenderName,
                                            Value = emailDefaultSenderName
                                        },
                                    new {
                                            Key = ConfigurationKeys.SystemDefaultEmailSenderAddress,
                                            Value = emailDefaultSenderEmailAddress
                                        },
                                    new {
                                            Key = ConfigurationKeys.AppBaseDomain,
                                            Value = baseAppDomain
                                        }
                                };

            foreach (var entry in entries)
                Configurator.AddOrUpdateConfigurationEntry(entry.Key, entry.Value);

            return true;
        }

        /// <summary>
        /// Marks the application as installed by storing true.ToString(), which is "True", under
        /// the Installed key that RunInstall reads first.
        /// </summary>
        private static void CommitInstallation() {

            var entries = new[] {
                                    new {
                                            Key = ConfigurationKeys.Installed,
                                            Value = true.ToString()
                                        }
                                };

            foreach (var entry in entries)
                Configurator.AddOrUpdateConfigurationEntry(entry.Key, entry.Value);

        }

        /// <summary>
        /// Stores the core settings, initializes the cipher, then creates the staff administrator
        /// at distributor level and grants its role the base features. Returns false without
        /// creating a user when such an administrator already exists.
        /// </summary>
        private bool PerformInstallationStep01(
        string encryptionParaphrase, 
        string staffAdministratorEmail, 
        string password,
        string connectionString,
        string blobsRootPath,
        string blobsBaseLocation) {
            var entries = new[] {
                                    new {
                                            Key = ConfigurationKeys.EncryptionParaphrase,
                                            Value = encryptionParaphrase
                                        },
                                   new {
                                            Key = ConfigurationKeys.ConnectionForSQL2K8,
                                            Value = connectionString 
                                        },
                                    new {
                                            Key = ConfigurationKeys.BlobsRootDirectoryPath,
                                            Value = blobsRootPath
                                        },
                                    new {
                                            Key = ConfigurationKeys.BlobsBaseLocation,
                                            Value = blobsBaseLocation
                                        }
                               };

            foreach (var entry in entries)
                Configurator.AddOrUpdateConfigurationEntry(entry.Key, entry.Value);

            // The cipher is set up with the paraphrase just stored, before any user is read or
            // saved. If it was already initialized in this process, the earlier setup is kept and
            // this paraphrase is not applied.
            if (!Cypher.Initialized) Cypher.InitializeService(encryptionParaphrase);

            var users = RepositoryForMembership.GetUsersByRole(AccessLevels.Distributor, AccessRoles.StaffAdmin);

            // A single existing staff admin at distributor level stops the step, and a null list
            // counts as none.
            if (users != null && users.FirstOrDefault() != null)
                return false;

            // The login is the e-mail address, and the name comes from the localized Administrator
            // and Distributor expressions.
            var adminUser = new User {
                FirstName = Expressions.Administrator,
                LastName = Expressions.Distributor,
                AccessLevel = AccessLevels.Distributor,
                EmailAddress = staffAdministratorEmail,
                Credentials = new Credentials(staffAdministratorEmail, password)
            };

            RepositoryForMembership.AddOrUpdateUser(adminUser);

            // Reads adminUser.Id after saving, so AddOrUpdateUser must assign the new id to this
            // same instance.
            RepositoryForMembership.AssociateUserWithRole(adminUser.Id, AccessRoles.StaffAdmin);

            var allowedFeatures = new[] {
                                            ControlledFeatures.Dashboard, 
                                            ControlledFeatures.TenantsManagement,
                                            ControlledFeatures.UsersManagement,
                                            ControlledFeatures.RolesFeaturesManagement
                                        };

            // The grants apply to a level and role rather than to a user, so every staff admin at
            // distributor level gets these four features.
            foreach (var feature in allowedFeatures)
                RepositoryForMembership.AssociateRoleWithFeature(AccessLevels.Distributor, AccessRoles.StaffAdmin, feature);

            return true;
        }

        /// <summary>
        /// Saves the template that MessagingService.SendWelcomeMessage looks up by the same key
        /// without a tenant id. Each brace placeholder in the subject and body matches a key in
        /// that method's parameter dictionary, so renaming one side means renaming the other.
        /// </summary>
        private bool PerformInstallationStep03() {

            var welcomeMessage = new Template<EmailMessage>();

            welcomeMessage.Key = EmailTemplates.WelcomeMessageForAdministrator;
            welcomeMessage.CustomData.Subject = "Bem vindo ao {app-name}.";
            welcomeMessage.CustomData.Body = "Olá {receiver-name}!\n" +
"Bem vindo ao {app-name}.\n\n" +
"Confirmamos, através deste e-mail, que você é o ADMINISTRADOR deste serviço " +
"em nome da empresa {client-company-display-name} ({client-company-name}).\n\n" +
"Para iniciar o uso do serviço, por favor acesse:\n" +
"{service-url}\n" +
"login: {client-administrator-login}\n" +
"senha: {client-administrator-password}\n\n" +
"É importante lembrar que o uso deste sistema pelos usuários de sua empresa " +
"estarão, a partir de agora, sob sua responsabilidade.\n\n" +
"Ficamos muito satisfeitos de tê-los conosco.\n" +
"Um forte abraço,\n" +
"{sender-fullname}\n" +
"Administrador de Plataforma\n" +
"{app-name}";

            RepositoryForTemplates.AddOrUpdateTemplate(welcomeMessage);

            return true;
        }

        #endregion

    }
}
