/*
 * Tells Ninject to create a SetupService whenever an ISetupService is requested.
 */
using AbstractSaaSTemplate.Domain.Services;
using Ninject.Modules;

namespace AbstractSaaSTemplate.Application.Services.Modules {
    public class SetupModule : NinjectModule {

        #region NinjectModule members

        public override void Load() {

            base.Bind<ISetupService>().To<SetupService>();

        }

        #endregion

    }

}
