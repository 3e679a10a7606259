/*
 * Assembles the Ninject kernel for a Windows Server 2008 host with SQL Server: ASP.NET providers,
 * a SQL Server module and SMTP, then administration, messaging and setup services, then an empty
 * list for extra application modules. The constructor reads the static AllModules list and builds
 * a StandardKernel from it, exposed read-only through Instance. Unlike the development kernel, no
 * mock module is loaded and reading AllModules does not touch Instance.
 */
using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.Infrastructure;
using AbstractSaaSTemplate.Infrastructure.AspNetProviders;
using Ninject;
using Ninject.Modules;
using BRIMEBEX.Framework.Configuration;
using System.Collections.Generic;
using System.Linq;
using AbstractSaaSTemplate.Application.Services.Modules;

namespace AbstractSaaSTemplate.Kernel.Compilations
{
    public class Win2K8WithSQLServerKernel : IKernelCompilation
    {
        #region Instances.

        private IKernel _Kernel;

        #endregion

        #region Exposed constructors.

        public Win2K8WithSQLServerKernel()
        {
            // AllModules is static but creates new module instances on every read, so each
            // Win2K8WithSQLServerKernel gets its own modules and kernel.
            Instance = new StandardKernel(AllModules.ToArray());
        }

        #endregion

        #region Properties.

        public IKernel Instance
        {
            get { return _Kernel; }
            private set { _Kernel = value; }
        }

        static IEnumerable<NinjectModule> AllModules
        {
            get
            {
                // The SQL Server module receives three loaders: the SQL Server 2008 connection
                // text, the root directory path for blobs, and the base location of blobs read as
                // a URI.
                NinjectModule[] infrastructure = new NinjectModule[]
                {
                    new AspNetProvidersModule(),
                    new Win2K8WithSQLServerModule
                    (
                        Configurator.NewLoaderForExpression(ConfigurationKeys.ConnectionForSQL2K8),
                        Configurator.NewLoaderForExpression(ConfigurationKeys.BlobsRootDirectoryPath),
                        Configurator.NewLoaderForUri(ConfigurationKeys.BlobsBaseLocation)
                    ),
                    new SmtpPopImapModule
                    (
                        Configurator.NewLoaderForExpression(ConfigurationKeys.SystemSmtpHost),
                        Configurator.NewLoaderForNumber(ConfigurationKeys.SystemSmtpPort),
                        Configurator.NewLoaderForCredential(ConfigurationKeys.SystemSmtpLogin, ConfigurationKeys.SystemSmtpPassword),
                        Configurator.NewLoaderForSwitch(ConfigurationKeys.SystemSmtpRequiresSsl)
                    )
                };

                NinjectModule[] services = new NinjectModule[]
                {
                    new AdministrationModule(),
                    new MessagingModule(),
                    new SetupModule()
                };

                List<NinjectModule> modules = new List<NinjectModule>();

                modules.AddRange(infrastructure);
                modules.AddRange(services);

                var applicationModules =
                    new List<NinjectModule> 
                    {
                        // Additional modules and/or dispositions.
                    };

                // The final order is infrastructure, then services, then application modules.
                var allModules = new List<NinjectModule>();

                allModules.AddRange(modules);
                allModules.AddRange(applicationModules);

                return allModules.ToArray();
            }
        }

        #endregion
    }
}
