/*
 * Maps tenants between domain objects and SQL Server entity rows, reading and writing each tenant
 * with its billing and contact addresses, one phone and one instance setup row. Each method opens
 * its own context through NewContext and disposes it before returning, so the tenant row and each
 * child row are saved in separate SaveChanges calls rather than as one unit. On save the tenant
 * row is written first, because the Id read back from it is copied to the domain entity and used
 * as the tenant key for every child row. Reads by Id fill missing children with empty defaults,
 * while reads by key copy only the tenant's own columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Domain.Models.Entities;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories
{
	public sealed class TenancyRepository : SQLServerConnectedRepositoryBase, ITenancyRepository
	{
		#region constructors
		public TenancyRepository(Func<String> loaderForConnectionString) : base(loaderForConnectionString)
		{ }
		#endregion
		
		#region implementation of domain repository
		public IEnumerable<Tenant> Tenants
		{
			get
			{
				using (var context = NewContext())
				{
					// All tenant rows are loaded, then GetTenantById runs for each one in its own
					// context, so N tenants cost one list query plus five queries per tenant.
					var tenants = context.Tenants.ToArray();
					var result = new List<Tenant>(tenants.Length);
					foreach (var tenant in tenants)
					{
						result.Add(GetTenantById(tenant.Id));
					}
					return result;
				}				
			}
		}
		public void AddOrUpdateTenant(Tenant entity)
		{
			using (var context = NewContext())
			{
				// Matching is by Id alone, so a domain tenant whose Id has no row, such as a new
				// entity with Id 0, is inserted as a new tenant.
				var tenant = context.Tenants.Where(d => d.Id == entity.Id).FirstOrDefault();
				if (tenant == null)
				{
					tenant = new Core.Tenant();
					tenant.Key = entity.Key; // tenant key should never be modified - so copying on create only
					context.Tenants.AddObject(tenant);
				}
				CopyFromDomainToEF4<Tenant, Core.Tenant>(entity, tenant);
				// SaveChanges has to run before Id is read, so that a newly inserted tenant
				// already carries the Id the child rows point to.
				context.SaveChanges();
				entity.Id = tenant.Id;
				// Each helper saves through its own context, so if a later one throws, the tenant
				// and the children saved before it stay written.
				CreateOrUpdateAddressForTenant(entity.Id, entity.BillingAddress, AddressTypes.Billing);
				CreateOrUpdateAddressForTenant(entity.Id, entity.ContactAddress, AddressTypes.Contact);
				CreateOrUpdatePhoneForTenant(entity.Id, entity.ContactPhone);
				CreateOrUpdateInstanceSetupForTenant(entity.Id, entity.InstanceSetup);
			}
		}
		public Tenant GetTenantById(Int64 id)
		{
			using (var context = NewContext())
			{
				var tenant = context.Tenants.Where(d => d.Id == id).FirstOrDefault();
				if (tenant == null)
				{
					return null;
				}
				var entity = new Tenant();
				entity.Id = tenant.Id;
				entity.Key = tenant.Key;				
				CopyFromEF4ToDomain<Core.Tenant, Tenant>(tenant, entity);
				// Addresses are told apart by Type; the phone and instance setup queries take the
				// first row for the tenant, with no ordering.
				var billingAddress = context.Addresses.Where(d => d.TenantId.HasValue && d.TenantId == entity.Id && d.Type == AddressTypes.Billing).FirstOrDefault();
				var contactAddress = context.Addresses.Where(d => d.TenantId.HasValue && d.TenantId == entity.Id && d.Type == AddressTypes.Contact).FirstOrDefault();
				var contactPhone = context.Phones.Where(d => d.TenantId.HasValue && d.TenantId == entity.Id).FirstOrDefault();
				var instanceSetup = context.InstanceSetups.Where(d => d.TenantId.HasValue && d.TenantId == entity.Id).FirstOrDefault();
				if (billingAddress == null)
				{
					entity.BillingAddress = new Domain.Models.ValueObjects.Address();					
				}
				else
				{
					entity.BillingAddress = new Address() { Line1 = billingAddress.Line1, Line2 = billingAddress.Line2, Line3=billingAddress.Line3, City = billingAddress.City, State = billingAddress.State, CountryCode = billingAddress.CountryCode, PostalCode = billingAddress.PostalCode };
				}
				if (contactAddress == null)
				{
					// Without a contact row, ContactAddress is the same object as BillingAddress,
					// so a change to one on the returned entity shows in the other, and a later
					// save writes both rows with equal values.
					entity.ContactAddress = entity.BillingAddress;
				} else
				{
					entity.ContactAddress = new Address() { Line1 = contactAddress.Line1, Line2 = contactAddress.Line2, Line3 = contactAddress.Line3, City = contactAddress.City, State = contactAddress.State, CountryCode = contactAddress.CountryCode, PostalCode = contactAddress.PostalCode };
				}
				if (contactPhone == null)
				{
					entity.ContactPhone = new PhoneNumber();
				}
				else
				{
					entity.ContactPhone = new PhoneNumber() { AreaCode = contactPhone.AreaCode, Number = contactPhone.Number, Extension = contactPhone.Extension };
				}
                
                // A tenant with no setup row gets a default InstanceInfo rather than null.
                entity.InstanceSetup = instanceSetup == null
                                           ? new InstanceInfo()
                                           : new InstanceInfo
                                             {
                                                 ThemeName = instanceSetup.ThemeName,
                                                 LayoutName = instanceSetup.LayoutName,
                                                 ColorForH1 = instanceSetup.ColorForH1,
                                                 ColorForText = instanceSetup.ColorForText,
                                                 ColorForHeader = instanceSetup.ColorForHeader,
                                                 ColorForHighlightedArea = instanceSetup.ColorForHighlightedArea,
                                                 LogoImageBlobId = instanceSetup.LogoImageBlobId
                                             };

				return entity;
			}
		}
		public Tenant GetTenantByKey(string key)
		{
			using (var context = NewContext())
			{
				// Only the tenant's own columns are copied here; addresses, phone and instance
				// setup are not loaded.
				var tenant = context.Tenants.Where(d => d.Key == key).FirstOrDefault();
				if (tenant == null)
				{
					return null;
				}
				var entity = new Tenant();
				entity.Id = tenant.Id;
				entity.Key = tenant.Key;				
				CopyFromEF4ToDomain<Core.Tenant, Tenant>(tenant, entity);
				return entity;
			}
		}
		#endregion
		#region private members
		private void CreateOrUpdateAddressForTenant(Int64 tenantId, Address address, String type)
		{
			// A null address leaves any stored row for this type unchanged.
			if (address == null)
			{
				return;
			}
			using (var context = NewContext())
			{
				// Rows are upserted by tenant and type; a new row gets a fresh Guid and CreatedAt
				// set to local time.
				var result = context.Addresses.Where(d => d.TenantId.HasValue && d.TenantId == tenantId && d.Type == type).FirstOrDefault();
				if (result == null)
				{
					result = new Core.Address();
					result.Id = Guid.NewGuid();
					result.TenantId = tenantId;
					result.CreatedAt = DateTime.Now;
					context.Addresses.AddObject(result);
				}
				result.Line1 = address.Line1;
				result.Line2 = address.Line2;
				result.Line3 = address.Line3;
				result.City = address.City;
				result.State = address.State;
				result.CountryCode = address.CountryCode;
				result.PostalCode = address.PostalCode;
				// Type is set on both the insert and update paths, so the row keeps the type it
				// was looked up by.
				result.Type = type;
				context.SaveChanges();
			}
		}
		private void CreateOrUpdatePhoneForTenant(Int64 tenantId, PhoneNumber phone)
		{
			// A null phone leaves any stored phone row unchanged.
			if (phone == null)
			{
				return;
			}
			using (var context = NewContext())
			{
				var result = context.Phones.Where(d => d.TenantId.HasValue && d.TenantId == tenantId).FirstOrDefault();
				if (result == null)
				{
					result = new Core.Phone();
					result.Id = Guid.NewGuid();
					result.TenantId = tenantId;
					result.CreatedAt = DateTime.Now;
					context.Phones.AddObject(result);
				}
				result.AreaCode = phone.AreaCode;
				result.Number = phone.Number;
				result.Extension = phone.Extension;
				context.SaveChanges();
			}
		}

		private void CreateOrUpdateInstanceSetupForTenant(long tenantId, InstanceInfo instanceSetup)
		{
            // Unlike the address and phone helpers, a null setup is swapped for a default one, so
            // the stored values are overwritten with the defaults.
            if (instanceSetup == null)
            {
                instanceSetup = new InstanceInfo();
            }

			using (var context = NewContext())
			{
				// When a tenant has several setup rows, only the one with the latest CreatedAt is
				// updated.
				var result = context.InstanceSetups.Where(d => d.TenantId.HasValue && d.TenantId == tenantId)
                                .OrderByDescending(d => d.CreatedAt).FirstOrDefault();

				if (result == null)
				{
					result = new Core.InstanceSetup();
					result.Id = Guid.NewGuid();
					result.TenantId = tenantId;
					result.CreatedAt = DateTime.Now;
					context.InstanceSetups.AddObject(result);
				}

				result.ThemeName = instanceSetup.ThemeName;
				result.LayoutName = instanceSetup.LayoutName;
				result.ColorForH1 = instanceSetup.ColorForH1;
				result.ColorForText = instanceSetup.ColorForText;
				result.ColorForHeader = instanceSetup.ColorForHeader;
				result.ColorForHighlightedArea = instanceSetup.ColorForHighlightedArea;
				result.LogoImageBlobId = instanceSetup.LogoImageBlobId;

				context.SaveChanges();
			}
		}

		#endregion
	}
}
