/*
 * Registers MessagingService with Ninject as the implementation of IMessagingService; its
 * repository constructor parameters are resolved from other bindings.
 */
using AbstractSaaSTemplate.Application.Services;
using AbstractSaaSTemplate.Domain.Services;
using Ninject.Modules;

namespace AbstractSaaSTemplate.Application.Services.Modules {

    public class MessagingModule : NinjectModule {

        #region NinjectModule members

        public override void Load() {

            base.Bind<IMessagingService>().To<MessagingService>();

        }

        #endregion

    }

}
