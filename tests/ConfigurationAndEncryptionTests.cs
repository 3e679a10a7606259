/*
 * Checks two behaviours of the shared test application. Configuration entries go through
 * Configurator into its XML file, and a number loader picks up later edits to that file, including
 * entries written at once from several threads. Credentials hold their password in a form other
 * than its UTF-32 bytes but still give it back.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AbstractSaaSTemplate.Domain.Models.ValueObjects;
using AbstractSaaSTemplate.Domain.Repositories;
using AbstractSaaSTemplate.Kernel.Factories;
using BRIMEBEX.Framework.Configuration;
using Xunit;

namespace AbstractSaaSTemplate.Utility.Tests
{
    public class ConfigurationAndEncryptionTests
    {
        [Fact]
        public void EntriesArePersistedToTheFileAndReloadedWhenTheFileChanges()
        {
            TestApplication.EnsureConfigured();

            Configurator.AddOrUpdateConfigurationEntry("TestNumber", "41");
            var xml = File.ReadAllText(Configurator.ConfigurationFilePath);
            Assert.Contains("key=\"TestNumber\">41<", xml);
            var loader = Configurator.NewLoaderForNumber("TestNumber");
            Assert.Equal(41, loader());

            File.WriteAllText(Configurator.ConfigurationFilePath, xml.Replace(">41<", ">42<"));
            // Polls up to 100 times at 100 ms, about ten seconds, because the loader sees the
            // edited file only after a delay; the assert below fails only if 42 never appears.
            for (var i = 0; i < 100 && loader() != 42; i++) { Thread.Sleep(100); }

            Assert.Equal(42, loader());

            // Entries added at once from several threads all reach the file.
            Task.WaitAll(Enumerable.Range(0, 8).Select(t => Task.Run(() =>
            {
                for (var i = 0; i < 50; i++) { Configurator.AddOrUpdateConfigurationEntry("Concurrent" + t + "-" + i, "on"); }
            })).ToArray());
            xml = File.ReadAllText(Configurator.ConfigurationFilePath);
            // n / 50 picks the task and n % 50 the entry, so n = 123 checks "Concurrent2-23"; all
            // 8 × 50 = 400 keys must be in the file, so no write was lost.
            Assert.Equal(400, Enumerable.Range(0, 400).Count(n => xml.Contains("key=\"Concurrent" + (n / 50) + "-" + (n % 50) + "\">on<")));
        }

        [Fact]
        public void PasswordsAreStoredEncryptedOnceThePassphraseIsSet()
        {
            TestApplication.EnsureInstalled();

            var credentials = new Credentials("someone@example.com", "a secret");
            // The bytes held in Password differ from the UTF-32 encoding of the text, yet
            // RetrievePassword still returns the original.
            Assert.NotEqual(Encoding.UTF32.GetBytes("a secret"), credentials.Password.ToArray());
            Assert.Equal("a secret", credentials.RetrievePassword());

            var repository = new ApplicationFactory().CreateRepositoryFor<IMembershipRepository>();
            var staff = repository.GetUserByCredentials(TestApplication.StaffAdminEmail);
            Assert.Equal(TestApplication.StaffAdminPassword, staff.Credentials.RetrievePassword());
            Assert.NotEqual(Encoding.UTF32.GetBytes(TestApplication.StaffAdminPassword), staff.Credentials.Password.ToArray());
        }
    }
}
