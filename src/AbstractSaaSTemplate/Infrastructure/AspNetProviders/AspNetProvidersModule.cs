using AbstractSaaSTemplate.Domain.Repositories;
using Ninject.Modules;

namespace AbstractSaaSTemplate.Infrastructure.AspNetProviders
{
    /// <summary>
    /// Registers with Ninject the repositories kept by the ASP.NET providers.
    /// </summary>
    public class AspNetProvidersModule : NinjectModule
    {
        public override void Load()
        {
            Bind<ISessionRepository>().To<SessionRepository>();
        }
    }
}
