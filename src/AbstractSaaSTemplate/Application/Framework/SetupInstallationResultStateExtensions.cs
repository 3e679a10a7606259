using AbstractSaaSTemplate.Domain.Models.Enumerators;
using AbstractSaaSTemplate.Application.Localization;

namespace AbstractSaaSTemplate.Application.Framework
{
    /// <summary>
    /// Represents the setup installation result state extensions class.
    /// </summary>
    public static class SetupInstallationResultStateExtensions
    {
        /// <summary>
        /// shows a friendly text message.
        /// </summary>
        /// <param name="state">Parameter representing the outcome of the installation.</param>
        /// <returns>Returns a friendly message string, in the current UI culture.</returns>
        public static string ToFriendlyMessage(this SetupInstallationResultState state)
        {
            switch (state)
            {
                case SetupInstallationResultState.Success:
                    return Messages.TheInstallationSucceeded;
                case SetupInstallationResultState.TheApplicationHasAlreadyBeenInstalled:
                    return Messages.TheApplicationHasAlreadyBeenInstalled;
                case SetupInstallationResultState.StaffAdministratorAlreadyExists:
                    return Messages.TheStaffAdministratorAlreadyExists;
                case SetupInstallationResultState.EmailServiceCouldNotBeSetup:
                    return Messages.TheEmailServiceCouldNotBeSetUp;
                case SetupInstallationResultState.TemplatesCouldNotBeInstalled:
                    return Messages.TheTemplatesCouldNotBeInstalled;
                default:
                    return string.Empty;
            }
        }
    }
}
