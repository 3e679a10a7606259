using System;
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories;
using Ninject.Modules;

namespace AbstractSaaSTemplate.Infrastructure
{
    /// <summary>
    /// Defines the bindings required to use the Win2008+SQL Server infrastructure
    /// </summary>
    public class Win2K8WithSQLServerModule : NinjectModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Win2K8WithSQLServerModule"/> class.
        /// </summary>
        /// <param name="loaderForConnectionString">The loader for connection string.</param>
        /// <param name="loaderForBlobsRootDirectoryPath">The loader for blobs root directory path.</param>
        /// <param name="loaderForBlobsBaseLocation">The loader for blobs base location.</param>
        public Win2K8WithSQLServerModule(Func<string> loaderForConnectionString, Func<string> loaderForBlobsRootDirectoryPath, Func<Uri> loaderForBlobsBaseLocation)
        {
            // Each loader is kept as a delegate rather than its value, so the connection string
            // and blob locations are read when a repository asks for them, not when the module is
            // built.
            LoaderForConnectionString = loaderForConnectionString;
            LoaderForBlobsRootDirectoryPath = loaderForBlobsRootDirectoryPath; 
            LoaderForBlobsBaseLocation = loaderForBlobsBaseLocation; 
        }

        /// <summary>
        /// Gets or sets the loader for connection string to the database
        /// </summary>
        /// <value>
        /// The loader for connection string.
        /// </value>
        public Func<string> LoaderForConnectionString { get; private set; }

        /// <summary>
        /// Gets or sets the loader for physical blob root directory to the blob storage
        /// </summary>
        /// <value>
        /// The loader for blobs root directory path.
        /// </value>
        public Func<string> LoaderForBlobsRootDirectoryPath { get; private set; }

        /// <summary>
        /// Gets or sets the loader for base URI where blob content will live
        /// </summary>
        /// <value>
        /// The loader for blobs base location.
        /// </value>
        public Func<Uri> LoaderForBlobsBaseLocation { get; private set; }

        /// <summary>
        /// Loads the module into the kernel.
        /// </summary>
        public override void Load()
        {
            // The blob repository takes three loaders; the argument names must match its
            // constructor parameter names exactly, or Ninject cannot resolve the binding.
            Bind<IBlobRepository>()
                .To<BlobRepository>()
                .WithConstructorArgument("loaderForConnectionString", LoaderForConnectionString)
                .WithConstructorArgument("loaderForRootPath", LoaderForBlobsRootDirectoryPath)
                .WithConstructorArgument("loaderForRootUrl", LoaderForBlobsBaseLocation);

            // The remaining repositories take only the connection string loader, passed under the
            // parameter name "loaderForConnectionString".
            Bind<IMembershipRepository>()
                .To<MembershipRepository>()
                .WithConstructorArgument("loaderForConnectionString", LoaderForConnectionString);

            Bind<IMessagesRepository>()
                .To<MessagesRepository>()
                .WithConstructorArgument("loaderForConnectionString", LoaderForConnectionString);

            Bind<ITemplatesRepository>()
                .To<TemplatesRepository>()
                .WithConstructorArgument("loaderForConnectionString", LoaderForConnectionString);

            Bind<ITenancyRepository>()
                .To<TenancyRepository>()
                .WithConstructorArgument("loaderForConnectionString", LoaderForConnectionString);
        }
    }
}
