/*
 * Checks, without a running SQL Server, that the SQL Server deployment fits together: the kernel
 * binds each repository interface to its SQL class, two private helpers of the repositories behave
 * as storage needs, and the context's entity sets agree with the embedded csdl, ssdl and msl and
 * with the T-SQL script. The third test chains the parts per set: ObjectSet property, csdl
 * EntitySet and EntityType, msl MappingFragment, ssdl table, CREATE TABLE text. Private helpers
 * are reached by reflection, so renaming them breaks these tests at run time.
 */
using System;
using System.Collections.Generic;
using System.Data.Objects;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer;
using AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories.Core;
using AbstractSaaSTemplate.Kernel.Compilations;
using Ninject;
using Xunit;
using Sql = AbstractSaaSTemplate.Infrastructure.Win2K8WithSQLServer.Repositories;

namespace AbstractSaaSTemplate.Utility.Tests
{
    /// <summary>
    /// SQL Server does not run here, and Mono's System.Data.Entity lacks the resources EF needs to
    /// load a model; these tests check the kernel's bindings and the model's three parts against
    /// the classes and the T-SQL script.
    /// </summary>
    public class SqlServerDeploymentTests
    {
        [Fact]
        public void TheKernelResolvesTheSqlServerRepositories()
        {
            // The static configuration must exist, once per run, before the kernel is built.
            TestApplication.EnsureConfigured();
            var kernel = new Win2K8WithSQLServerKernel().Instance;

            Assert.IsType<Sql.MembershipRepository>(kernel.Get<IMembershipRepository>());
            Assert.IsType<Sql.TenancyRepository>(kernel.Get<ITenancyRepository>());
            Assert.IsType<Sql.MessagesRepository>(kernel.Get<IMessagesRepository>());
            Assert.IsType<Sql.TemplatesRepository>(kernel.Get<ITemplatesRepository>());
            Assert.IsType<Sql.BlobRepository>(kernel.Get<IBlobRepository>());
        }

        [Fact]
        public void TheRepositoriesStoreTypeNamesThatLoadAndCopyClearedValues()
        {
            // The method is private and static, so it is called through reflection with a null
            // target.
            var qualifiedName = typeof(Sql.MessagesRepository).GetMethod("GetQualifiedName", BindingFlags.NonPublic | BindingFlags.Static);
            var storedName = (string)qualifiedName.Invoke(null, new object[] { typeof(List<EmailAddress>) });
            // The stored name must load back into the same closed generic type through
            // Type.GetType.
            Assert.Equal(typeof(List<EmailAddress>), Type.GetType(storedName));

            var stored = new Message { DoNotDispatchBefore = DateTime.Now };
            typeof(SQLServerConnectedRepositoryBase).GetMethod("CopyFromDomainToEF4", BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(typeof(Domain.Models.Entities.Message), typeof(Message))
                .Invoke(null, new object[] { new Domain.Models.Entities.Message(), stored });
            // Copying a freshly built domain message must leave the EF4 value null, so a cleared
            // value overwrites one already stored.
            Assert.Null(stored.DoNotDispatchBefore);
        }

        /// <summary>
        /// Maps csdl primitive type names to CLR types; a property with any other Type fails the
        /// lookup at the EdmTypes index with KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, Type> EdmTypes = new Dictionary<string, Type>
        {
            { "Int64", typeof(long) }, { "Int32", typeof(int) }, { "Guid", typeof(Guid) }, { "String", typeof(string) },
            { "DateTime", typeof(DateTime) }, { "Boolean", typeof(bool) }, { "Binary", typeof(byte[]) }
        };

        [Fact]
        public void TheModelMapsEveryEntitySetOfTheContextOntoTheScriptsTables()
        {
            var csdl = Model("csdl");
            var ssdl = Model("ssdl");
            var msl = Model("msl");
            // Single demands exactly one copy of the script anywhere under the project root.
            var script = File.ReadAllText(Directory.GetFiles(RepositoryRoot(), "ConnectorForSQL2K8.sql", SearchOption.AllDirectories).Single());

            var sets = typeof(ConnectorForSQL2K8).GetProperties()
                .Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(ObjectSet<>));
            // Adding or removing an ObjectSet on the context changes this count.
            Assert.Equal(14, sets.Count());

            foreach (var set in sets)
            {
                var clrType = set.PropertyType.GetGenericArguments()[0];
                // Single fails the test when a set or type is missing or declared twice; the
                // entity type is found by the CLR class name.
                var entitySet = csdl.Descendants().Single(e => e.Name.LocalName == "EntitySet" && (string)e.Attribute("Name") == set.Name);
                var entityType = csdl.Descendants().Single(e => e.Name.LocalName == "EntityType" && (string)e.Attribute("Name") == clrType.Name);
                Assert.EndsWith("." + clrType.Name, (string)entitySet.Attribute("EntityType"));

                // Each set mapping is expected to hold exactly one fragment, whose StoreEntitySet
                // names the table.
                var fragment = msl.Descendants().Single(e => e.Name.LocalName == "EntitySetMapping" && (string)e.Attribute("Name") == set.Name)
                    .Descendants().Single(e => e.Name.LocalName == "MappingFragment");
                var table = (string)fragment.Attribute("StoreEntitySet");
                var storeType = ssdl.Descendants().Single(e => e.Name.LocalName == "EntityType" && (string)e.Attribute("Name") == table);
                // If the script lacks this CREATE TABLE, IndexOf gives -1 and Substring throws.
                var createTable = script.Substring(script.IndexOf("CREATE TABLE [dbo].[" + table + "]", StringComparison.Ordinal));
                // Keeps the statement up to the first following GO, so column checks stay within
                // this table.
                createTable = createTable.Substring(0, createTable.IndexOf("GO", StringComparison.Ordinal));

                foreach (var property in entityType.Elements().Where(e => e.Name.LocalName == "Property"))
                {
                    var name = (string)property.Attribute("Name");
                    var type = EdmTypes[(string)property.Attribute("Type")];
                    // Value types are nullable unless Nullable is "false": a DateTime property
                    // with no Nullable attribute must be DateTime? on the class, while String and
                    // Binary stay as they are.
                    if (type.IsValueType && (string)property.Attribute("Nullable") != "false") { type = typeof(Nullable<>).MakeGenericType(type); }
                    Assert.Equal(type, clrType.GetProperty(name).PropertyType);

                    // The fragment's scalar mapping for the property gives the store column; a
                    // property with no mapping fails Single.
                    var column = (string)fragment.Elements().Single(e => (string)e.Attribute("Name") == name).Attribute("ColumnName");
                    Assert.Contains(storeType.Elements(), e => e.Name.LocalName == "Property" && (string)e.Attribute("Name") == column);
                    // The bracketed column name must appear in that table's CREATE TABLE text.
                    Assert.Contains("[" + column + "]", createTable);
                }
            }
        }

        private static XDocument Model(string part)
        {
            // A missing resource yields a null stream, which XDocument.Load rejects.
            using (var stream = typeof(ConnectorForSQL2K8).Assembly.GetManifestResourceStream("ConnectorForSQL2K8." + part))
            {
                return XDocument.Load(stream);
            }
        }

        private static string RepositoryRoot()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries to the folder holding the project file; with no such
            // ancestor Parent becomes null and the loop throws.
            while (!File.Exists(Path.Combine(directory.FullName, "AbstractSaaSTemplate.csproj"))) { directory = directory.Parent; }
            return directory.FullName;
        }
    }
}
