namespace AbstractSaaSTemplate.UI.Web
{
    using System;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Routing;
    using System.Threading;
    using Application.Configuration;
    using Application.Infrastructure.Tasks;
    using Kernel.Factories;
    using BRIMEBEX.Framework.Configuration;
    using UI.Web.Helpers;
    using Domain.Repositories;
    using Domain.Models.Entities;

    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// This constructor takes the tenancy repository from outside instead of building it
        /// through the factory.
        /// </summary>
        public MvcApplication(ITenancyRepository repositoryForTenancy)
            : this(false)
        {
            RepositoryForTenancy = repositoryForTenancy;
        }

        public MvcApplication()
            : this(true)
        {
        }

        /// <summary>
        /// The factory is always created, because Application_Start later installs it as the
        /// controller factory.
        /// </summary>
        private MvcApplication(bool instanceDefaultRepositories)
        {
            ApplicationFactory = new ApplicationFactory();

            if (instanceDefaultRepositories)
            {
                RepositoryForTenancy = ApplicationFactory.CreateRepositoryFor<ITenancyRepository>();
            }
        }

        public static bool LaunchedFromUnitTest
        {
            get
            {
                // This reads from the session, so it throws when there is no current context or
                // session, for example during Application_Start.
                var launcher = HttpContext.Current.Session["launcher"] as string;
                return string.Equals(launcher, "unit-test");
            }
        }

        public ApplicationFactory ApplicationFactory { get; private set; }

        /// <summary>
        /// Runs the messages dispatcher every ten seconds while the application lives.
        /// </summary>
        private static Timer MessagesDispatcherTimer { get; set; }

        public ITenancyRepository RepositoryForTenancy { get; private set; }

        protected void Application_Start()
        {
            // Filters, routes, view engines and settings are registered before the controller
            // factory is installed, so they are ready before any controller is built.
            this.RegisterGlobalFilters(GlobalFilters.Filters);
            this.RegisterAreasAndRoutes(RouteTable.Routes);
            this.RegisterViewEngines(ViewEngines.Engines);
            this.RegisterGlobalSettings();
             
            // Define what will build controllers at run-time. This is the key
            // functionality of our Application Factory implementation.
            ControllerBuilder.Current.SetControllerFactory(ApplicationFactory);

            // Queued messages go out while the program runs: the factory creates the dispatcher
            // task, which sends the messages that are ready.
            var factory = ApplicationFactory;
            MessagesDispatcherTimer = new Timer(state =>
            {
                var task = factory.CreateTaskFor<MessagesDispatcherTask>();
                if (task != null) { task.Run(); }
            }, null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
        }

        protected void Application_AcquireRequestState(object sender, EventArgs e)
        {
            var repositoryForSessions = ApplicationFactory
                .CreateRepositoryFor<ISessionRepository>();
            // Both the UI culture and the formatting culture follow the active session, and this
            // runs on every request once session state is available.
            var activeSession = repositoryForSessions.ActiveSession;
            Thread.CurrentThread.CurrentUICulture = activeSession.Culture;
            Thread.CurrentThread.CurrentCulture = activeSession.Culture;
        }

        protected void Application_PostMapRequestHandler(object sender, EventArgs e)
        {
            // Runs once routing has given the request its route data, which the tenant token
            // joins. Tenancy route processing needs configuration and a finished install, so until
            // then requests go through untouched.
            if (!Configurator.Initialized)
            {
                // Do nothing - we need to wait until the configurator is setup.
                return;
            }

            var installIsComplete = Configurator
                .GetConfigurationByKey<bool>(ConfigurationKeys.Installed);
            if (!installIsComplete)
            {
                return;
            }

            this.ProcessRouteDataForTenancy();
        }
    }
}
