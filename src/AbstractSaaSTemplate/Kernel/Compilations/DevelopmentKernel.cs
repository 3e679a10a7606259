/*
 * Assembles the Ninject kernel used in development: ASP.NET provider, mock and SMTP infrastructure
 * modules, then administration, messaging and setup service modules, then an empty list for
 * further application modules. The constructor reads AllModules and builds a StandardKernel from
 * the returned list, which it exposes through Instance. Reading AllModules also assigns Instance a
 * kernel built from the infrastructure and service modules, and the constructor then replaces that
 * kernel with its own.
 */
using AbstractSaaSTemplate.Application.Configuration;
using AbstractSaaSTemplate.Application.Services.Modules;
using AbstractSaaSTemplate.Infrastructure;
using AbstractSaaSTemplate.Infrastructure.AspNetProviders;
using AbstractSaaSTemplate.Infrastructure.Mocks;
using Ninject;
using Ninject.Modules;
using BRIMEBEX.Framework.Configuration;
using System.Collections.Generic;
using System.Linq;

namespace AbstractSaaSTemplate.Kernel.Compilations
{
    public class DevelopmentKernel : IKernelCompilation
    {
        #region Instances.

        private IKernel _Kernel;

        #endregion

        #region Exposed constructors.

        public DevelopmentKernel()
        {
            // Instance is set only here and inside AllModules, so it holds a kernel once
            // construction finishes.
            Instance = new StandardKernel(AllModules.ToArray());
        }

        #endregion

        #region Properties.

        public IKernel Instance
        {
            get { return _Kernel; }
            private set { _Kernel = value; }
        }

        IEnumerable<NinjectModule> AllModules
        {
            get 
            {
                // SMTP settings are passed as configuration loaders keyed by ConfigurationKeys:
                // the host as text, the port as a number, login and password together as one
                // credential, and the SSL flag as a switch.
                NinjectModule[] infrastructure = new NinjectModule[]
                {
                    new AspNetProvidersModule(),
                    new MocksModule(),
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

                // Instance is overwritten with a new kernel each time this getter is read.
                Instance = new StandardKernel(modules.ToArray());

                // Modules added here come after infrastructure and services in the final list.
                var applicationModules =
                    new List<NinjectModule> 
                    {
                        // Places for additional modules.
                    };

                var allModules = new List<NinjectModule>();

                allModules.AddRange(modules);
                allModules.AddRange(applicationModules);

                return allModules; 
            }
        }

        #endregion
    }
}
