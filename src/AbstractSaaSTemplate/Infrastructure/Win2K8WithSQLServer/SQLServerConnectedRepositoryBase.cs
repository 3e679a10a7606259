using System;
using System.Linq;
using AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories;
using AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core;
using System.Data.EntityClient;
using System.Reflection;
using AbstractSaaSTemplate.Domain;
using AbstractSaaSTemplate.Domain.Models.Attributes;
using System.Globalization;

namespace AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer
{
    /// <summary>
    /// Collects functionalities that unify entities managing for the four entity holding layers.
    /// </summary>
    public abstract class SQLServerConnectedRepositoryBase
    {
        /// <summary>
        /// Initializes the <see cref="SQLServerConnectedRepositoryBase"/> instance
        /// using the given dependencies, particularly, shared connection string loader
        /// that has been configured on boot strapping.
        /// </summary>
        /// <param name="loaderForConnectionString">
        /// The shared configured loader that should provide a connection string.
        /// </param>
        protected SQLServerConnectedRepositoryBase(Func<string> loaderForConnectionString)
        {
            // A null loader is accepted here; NewContext then always uses the default connection.
            this.LoaderForConnectionString = loaderForConnectionString;
        }
        internal Func<string> LoaderForConnectionString { get; private set; }

        /// <summary>
        /// Performs a copy from Entity Framework nominal entity to domain layer entity instance.
        /// </summary>
        /// <typeparam name="TEF4Entity">
        /// The nominal type for the database entity.
        /// </typeparam>
        /// <typeparam name="TDomainEntity">
        /// The type for the target domain entity.
        /// </typeparam>
        /// <param name="databaseEntity">
        /// The database entity instance.
        /// </param>
        /// <param name="domainEntity">
        /// The domain entity instance to be written.
        /// </param>
        internal static void CopyFromEF4ToDomain<TEF4Entity, TDomainEntity>(
            TEF4Entity databaseEntity, TDomainEntity domainEntity) where TDomainEntity : PersistentEntityBase
        {
            CopyAcrossDomainAndLinq<TEF4Entity, TDomainEntity>(
                databaseEntity, domainEntity, ReplicationDirection.EF4ToDomain);
        }

        /// <summary>
        /// Performs a copy from domain layer entity instance to Entity Framework nominal entity.
        /// </summary>
        /// <typeparam name="TEF4Entity">
        /// The nominal type for the target database entity.
        /// </typeparam>
        /// <typeparam name="TDomainEntity">
        /// The type for the domain entity.
        /// </typeparam>
        /// <param name="databaseEntity">
        /// The database entity instance to be written.
        /// </param>
        /// <param name="domainEntity">
        /// The domain entity instance.
        /// </param>
        internal static void CopyFromDomainToEF4<TDomainEntity, TEF4Entity>(
            TDomainEntity domainEntity, TEF4Entity databaseEntity) where TDomainEntity : PersistentEntityBase
        {

            // The type arguments are passed in the shared method's order, database type first,
            // even though this method lists the domain type first.
            CopyAcrossDomainAndLinq<TEF4Entity, TDomainEntity>(
                databaseEntity, domainEntity, ReplicationDirection.DomainToEF4);
        }

        /// <summary>
        /// Handles the copying both from Entity Framework to domain 
        /// layer instance, or inverse. Copying is performed
        /// on respective properties whose name matches.
        /// </summary>
        /// <typeparam name="TEF4Entity">
        /// The type for the nominal or anemic Entity Framework 
        /// entity.
        /// </typeparam>
        /// <typeparam name="TDomainEntity">
        /// The type for the domain layer or persisted entity.
        /// </typeparam>
        /// <param name="databaseEntity">
        /// The instance to databae or EF4 entity.
        /// </param>
        /// <param name="domainEntity">
        /// The instance to domain layer persisted entity to
        /// be written.
        /// </param>
        /// <param name="direction">
        /// The direction for which should be the direction or copying.
        /// </param>
        private static void CopyAcrossDomainAndLinq<TEF4Entity, TDomainEntity>(
            TEF4Entity databaseEntity, TDomainEntity domainEntity, ReplicationDirection direction)
            where TDomainEntity : PersistentEntityBase
        {
            if (databaseEntity == null)
            {
                throw new ArgumentNullException("databaseEntity");
            }
            if (domainEntity == null)
            {
                throw new ArgumentNullException("domainEntity");
            }
            // NotSet is refused, so the else branch only ever runs for EF4ToDomain.
            if (direction == ReplicationDirection.NotSet)
            {
                throw new ArgumentNullException("direction");
            }
            // The direction only picks which instance is read and which is written; every copy
            // rule below applies the same way both ways.
            PropertyInfo[] fromProperties = null;
            object source = null;
            object target = null;
            if (direction == ReplicationDirection.DomainToEF4)
            {
                fromProperties = typeof(TDomainEntity).GetProperties();
                source = domainEntity; target = databaseEntity;
            }
            else
            {
                fromProperties = typeof(TEF4Entity).GetProperties();
                source = databaseEntity; target = domainEntity;
            }
            // Target properties come from the runtime type of the written instance, while source
            // properties come from the generic type argument, so a derived target can expose more
            // properties than the source is asked for.
            var toProperties = target.GetType().GetProperties(
                BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.Instance);
            foreach (var property in fromProperties)
            {
                // Properties marked ReadOnlyAttribute on the source type are never copied, in
                // either direction.
                if ((property.GetCustomAttributes(typeof(ReadOnlyAttribute), true).Length > 0)) continue;
                var copyFromValue = property.GetValue(source, null);
                // Target properties are matched by name only; a source property with no same-named
                // public instance property on the target is skipped.
                var transferedProperty = toProperties.Where(d => d.Name == property.Name).FirstOrDefault();
                dynamic copyFromValueMatchingTransfered = null;
                if (transferedProperty != null)
                {
                    copyFromValueMatchingTransfered = transferedProperty.GetValue(target, null);
                }
                // A target value that already equals the source is left alone, so unchanged
                // properties are never rewritten; a null target always falls through to the copy
                // below.
                if (copyFromValueMatchingTransfered != null && copyFromValueMatchingTransfered.Equals(copyFromValue)) continue;                    
                if (transferedProperty != null)
                {
                    // A null source is not written into a non-nullable value-type target, which
                    // keeps that target's existing value instead of failing on SetValue.
                    if (transferedProperty.PropertyType.IsValueType && Nullable.GetUnderlyingType(transferedProperty.PropertyType) == null && copyFromValue == null) continue;
                    // Same-named properties of differing types are skipped rather than converted,
                    // so for example an int source never writes into a long target.
                    if (property.PropertyType != transferedProperty.PropertyType)
                        continue;
                    // Nullable targets are assigned directly, because Convert.ChangeType cannot
                    // convert to Nullable<T> and would throw, including for a null source.
                    if (transferedProperty.PropertyType.IsGenericType &&
                        transferedProperty.PropertyType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
                    {
                        transferedProperty.SetValue(target, copyFromValue, null);
                        continue;
                    }
                    // With the types already equal, ChangeType returns the value as it is; the
                    // invariant culture keeps any conversion independent of the server culture.
                    transferedProperty.SetValue(
                        target,
                        Convert.ChangeType(copyFromValue, transferedProperty.PropertyType, CultureInfo.InvariantCulture),
                        null);
                }
            }
        }

        /// <summary>
        /// Creates new instance of data context with a default
        /// given connection string.
        /// </summary>
        /// <returns></returns>
        internal ConnectorForSQL2K8 NewContext()
        {
            ConnectorForSQL2K8 context = null;
            var connectionString = default(string);
            // A missing loader, or a loader that returns null, empty or whitespace, falls back to
            // the context's parameterless constructor and so to its default connection.
            if (LoaderForConnectionString != null)
            {
                // The loader is called again for every new context, so a changed configured value
                // is picked up the next time a context is created.
                connectionString = LoaderForConnectionString();
            }
            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                // The loaded string is handed to EntityConnection, so it has to be an entity
                // connection string rather than a plain SQL Server one.
                context = new ConnectorForSQL2K8(new EntityConnection(connectionString));
            }
            else
            {
                context = new ConnectorForSQL2K8();
            }
            return context;
        }
    }
}
