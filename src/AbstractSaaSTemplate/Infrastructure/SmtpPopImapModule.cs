/*
 * Registers the SMTP messaging repository with Ninject. The module keeps the four settings
 * delegates given to its constructor, and Load hands them to MessagingRepository as constructor
 * arguments when binding IMessagingRepository.
 */
using System;
using System.Net;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.SmtpPopImap.Repositories;
using Ninject.Modules;

namespace AbstractSaaSTemplate.Infrastructure
{
    public class SmtpPopImapModule : NinjectModule
    {
        public SmtpPopImapModule(
            Func<string> loaderForSmtpHost,
            Func<int> loaderForSmtpPort,
            Func<NetworkCredential> loaderForSmtpCredential,
            Func<bool> loaderForSmtpRequiresSsl)
        {
            LoaderForSmtpHost = loaderForSmtpHost;
            LoaderForSmtpPort = loaderForSmtpPort;
            LoaderForSmtpCredential = loaderForSmtpCredential;
            LoaderForSmtpRequiresSsl = loaderForSmtpRequiresSsl;
        }

        public Func<string> LoaderForSmtpHost { get; private set; }

        public Func<int> LoaderForSmtpPort { get; private set; }

        public Func<NetworkCredential> LoaderForSmtpCredential { get; private set; }

        public Func<bool> LoaderForSmtpRequiresSsl { get; private set; }

        public override void Load()
        {
            // Arguments are matched by parameter name, so these strings must stay identical to
            // MessagingRepository's constructor parameter names or resolution fails. The delegates
            // themselves are passed, not their results, so every send reads the current settings.
            Bind<IMessagingRepository>()
                .To<MessagingRepository>()
                .WithConstructorArgument("loaderForSmtpHost", LoaderForSmtpHost)
                .WithConstructorArgument("loaderForSmtpPort", LoaderForSmtpPort)
                .WithConstructorArgument("loaderForSmtpCredential", LoaderForSmtpCredential)
                .WithConstructorArgument("loaderForSmtpRequiresSsl", LoaderForSmtpRequiresSsl);
        }
    }
}
