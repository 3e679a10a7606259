/*
 * Holds message templates in the shared in-memory table, keyed by a Key compared ignoring case. It
 * answers lookups by key alone or by key and tenant. Each construction seeds a welcome e-mail
 * template through the same upsert, so creating instances again rewrites that row rather than
 * adding a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Mocks.Repositories.Core;

namespace AbstractSaaSTemplate.Infrastructure.Mocks.Repositories {

	public sealed class TemplatesRepository : ITemplatesRepository {

		public TemplatesRepository() {
			var welcomeTemplate = new Template<EmailMessage>();
			welcomeTemplate.Key = "WelcomeMessageForAdministrator";
			// Braced names such as {app-name} stay as written in this subject and body.
			welcomeTemplate.CustomData.Subject = "Bem vindo ao {app-name}.";
			welcomeTemplate.CustomData.Body =
				"Olá {receiver-name}!\n" +
				"Bem vindo ao {app-name}.\n\n" +
				"Confirmamos, através deste e-mail, que você é o ADMINISTRADOR deste serviço " +
				"em nome da empresa {client-company-display-name} ({client-company-name}).\n\n" +
				"Para iniciar o uso do serviço, por favor acesse:\n" +
				"{service-url}\n" +
				"login: {client-administrator-login}\n" +
				"senha: {client-administrator-password}\n\n" +
				"É importante lembrar que o uso deste sistema pelos usuários de sua empresa " +
				"estarão, a partir de agora, sob sua responsabilidade.\n\n" +
				"Ficamos muito satisfeitos de tê-los conosco.\n" +
				"Um forte abraço,\n" +
				"{sender-fullname}\n" +
				"Administrador de Plataforma\n" +
				"{app-name}";
			AddOrUpdateTemplate<EmailMessage>(welcomeTemplate);
		}

		static IList<Template> TemplatesTable { get { return InMemoryRepositoryHelper.GetTable<Template>(); } }

		public void AddOrUpdateTemplate(Template entity) {
			if(entity == null)
				throw new ArgumentNullException("entity");

			var storedItem = TemplatesTable
				.Where(d => string.Compare(d.Key, entity.Key, StringComparison.OrdinalIgnoreCase) == 0)
				.FirstOrDefault();
			// Keys compare ignoring case, as the lookups do, so "welcomemessageforadministrator"
			// updates the existing row.
			if(storedItem == null) {
				// Only the key is set here; the copy below fills the other writable properties
				// that are not marked ReadOnly.
				storedItem = new Template() {
					Key = entity.Key
				};
				TemplatesTable.Add(storedItem);
			}

			InMemoryRepositoryHelper.CopyDataAcrossEntity(entity, storedItem);
		}

		public void AddOrUpdateTemplate<TCustomData>(Template<TCustomData> entity)
			where TCustomData : MessageCustomData {
			// Forwards to the non-generic upsert, so the reflection copy walks the properties of
			// typeof(Template).
			AddOrUpdateTemplate(entity as Template);
		}

		public Template GetTemplateByKey<TCustomData>(string key)
			where TCustomData : MessageCustomData { 
			// Returns the first row whose key matches ignoring case, whatever its tenant, or null
			// when none does.
			var result = TemplatesTable
				.Where(d => string.Compare(d.Key, key, StringComparison.OrdinalIgnoreCase) == 0)
				.FirstOrDefault();

			return result;
		}

		public Template GetTemplateByKey<TCustomData>(long tenantId, string key) 
			where TCustomData : MessageCustomData {
			// A row with no TenantId never matches here, even if its key does.
			var result = TemplatesTable
				.Where(d =>
					string.Compare(d.Key, key, StringComparison.OrdinalIgnoreCase) == 0 &&
					d.TenantId.HasValue && d.TenantId.Value == tenantId)
				.FirstOrDefault();

			return result;
		}
	}
}
