using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using AbstractSaaSTemplate.Application.Mvc;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Kernel.Factories;
using AbstractSaaSTemplate.UI.Web.Controllers;
using AbstractSaaSTemplate.UI.Web.Models.Install;
using AbstractSaaSTemplate.Utility.Tests.UI.Utilities;
using BRIMEBEX.Framework.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AbstractSaaSTemplate.Utility.Tests
{
    /// <summary>
    /// The program's static services (Configurator, Cypher, in-memory repositories) live once per
    /// test run: the configuration file is a temporary one, and the install wizard runs once.
    /// </summary>
    internal static class TestApplication
    {
        public const string StaffAdminEmail = "staff@example.com";

        /// <summary>
        /// What each step of the wizard walk answered: "expired" (Step2 before Step1), "invalid"
        /// (Step1 with a bad address), "step1" and "step2" (valid input).
        /// </summary>
        public static IDictionary<string, ActionResult> Wizard { get; private set; }

        public static string StaffAdminPassword { get; set; }

        public static void EnsureConfigured()
        {
            if (!Configurator.Initialized)
            {
                var file = Path.Combine(Path.GetTempPath(), "saas-tests-" + Guid.NewGuid().ToString("N"), "Configuration.xml");
                Configurator.InitializeService(Guid.NewGuid(), file);

                // Forms authentication reads its settings once, outside a request, and maps its
                // URLs under the application's virtual path, which a host would name.
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
                FormsAuthentication.Initialize();
            }
        }

        /// <summary>
        /// Walks the install wizard once, through the controllers as the program builds them, with
        /// SMTP pointing at a port on this machine.
        /// </summary>
        public static void EnsureInstalled()
        {
            EnsureConfigured();

            if (Wizard != null) { return; }

            Wizard = new Dictionary<string, ActionResult>();
            var step2Form = new Step2Form
            {
                SmtpHost = "127.0.0.1",
                SmtpPort = SmtpPort.ToString(),
                SmtpLogin = "mailer",
                SmtpPassword = "mailer password",
                EmailDefaultSenderName = "Staff",
                EmailDefaultSenderEmailAddress = "staff@example.com",
                AppBaseDomain = "{0}"
            };
            Wizard["expired"] = Controller<InstallController>().Step2(step2Form);
            Wizard["invalid"] = Controller<InstallController>().Step1(new Step1Form { StaffAdminEmailAddress = "not-an-address" });
            Wizard["step1"] = Controller<InstallController>().Step1(new Step1Form
            {
                StaffAdminEmailAddress = StaffAdminEmail,
                EncryptionPassphrase = "a passphrase for tests",
                ConnectionString = "metadata=res://*/ConnectorForSQL2K8.csdl;provider=System.Data.SqlClient",
                BlobsRootPath = Path.GetTempPath(),
                BlobsBaseLocation = "http://localhost/blobs"
            });
            Wizard["step2"] = Controller<InstallController>().Step2(step2Form);
            StaffAdminPassword = ((PartialViewResult)Wizard["step2"]).Model as string;
        }

        /// <summary>
        /// The SMTP port the wizard stores: a free port on this machine, where the messaging tests
        /// listen.
        /// </summary>
        public static readonly int SmtpPort = FreePort();

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// A controller built by the program's factory and given a request, session and URL helper.
        /// </summary>
        public static TController Controller<TController>(string actionName = null, HttpVerbs verb = HttpVerbs.Get)
            where TController : ApplicationController
        {
            EnsureConfigured();
            var controller = new ApplicationFactory().CreateControllerFor<TController>();
            // Mono's view engines read web configuration when a request is current, which a test
            // host does not have; the mockery makes its own request current again.
            HttpContext.Current = null;
            controller.MockForTesting(actionName, verb);
            return controller;
        }

        /// <summary>
        /// Makes the current request belong to the given login, as the forms ticket does, with no
        /// session kept from earlier requests.
        /// </summary>
        public static void SignIn(string login)
        {
            var identity = login == null ? (IIdentity)new GenericIdentity(string.Empty) : new FormsIdentity(new FormsAuthenticationTicket(login, false, 30));
            HttpContext.Current.User = new GenericPrincipal(identity, new string[0]);
            HttpContext.Current.Session.Remove("ActiveSession");
        }

        /// <summary>
        /// Stores a user with one role, as the membership repository of the program keeps it.
        /// </summary>
        public static User NewUser(string login, string password, AccessLevels level, AccessRoles role)
        {
            var repository = new ApplicationFactory().CreateRepositoryFor<IMembershipRepository>();
            var user = new User { FirstName = "Test", LastName = login, EmailAddress = login, AccessLevel = level, Credentials = new Credentials(login, password) };
            repository.AddOrUpdateUser(user);
            repository.AssociateUserWithRole(user.Id, role);
            return user;
        }
    }
}
