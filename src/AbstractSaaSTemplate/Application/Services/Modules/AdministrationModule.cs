/*
 * Binds IMembershipService to MembershipService for Ninject, so each resolution of the interface
 * yields a MembershipService.
 */
using AbstractSaaSTemplate.Domain.Services;
using Ninject.Modules;

namespace AbstractSaaSTemplate.Application.Services.Modules {

    public class AdministrationModule : NinjectModule {

        #region NinjectModule members

        public override void Load() {
            
            base.Bind<IMembershipService>().To<MembershipService>();

        }

        #endregion

    }

}
