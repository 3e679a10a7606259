using AbstractSaaSTemplate.Domain.Models.Enumerators;
namespace AbstractSaaSTemplate.Domain.Services.Results
{
    /// <summary>
    /// Outcome of an installation; PasswordGenerated is only set when the install succeeds.
    /// </summary>
    public class SetupInstallationResult
    {
        public SetupInstallationResult(SetupInstallationResultState state)
            : this(state, null)
        {
        }

        public SetupInstallationResult(SetupInstallationResultState state, string passwordGenerated)
        {
            this.State = state;
            this.PasswordGenerated = passwordGenerated;
        }

        public SetupInstallationResultState State { get; private set; }

        /// <summary>
        /// Plain-text password of the staff administrator created by the install.
        /// </summary>
        public string PasswordGenerated { get; private set; }
    }
}
