/*
 * Binds each repository interface to its in-memory class. Ninject's default transient scope builds
 * a fresh instance per request, while the data lives on in static tables.
 */
using Ninject;
using Ninject.Modules;

using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Mocks.Repositories;

namespace AbstractSaaSTemplate.Infrastructure {
	public class MocksModule : NinjectModule {
		public override void Load() {
			Bind<IBlobRepository>().To<BlobRepository>();
			Bind<IMembershipRepository>().To<MembershipRepository>();
			Bind<IMessagesRepository>().To<MessagesRepository>();
			Bind<ITemplatesRepository>().To<TemplatesRepository>();
			Bind<ITenancyRepository>().To<TenancyRepository>();
		}
	}
}
