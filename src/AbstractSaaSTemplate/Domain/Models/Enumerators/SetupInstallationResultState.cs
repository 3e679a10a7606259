/*
 * Outcome codes for an installation run: one success value and four distinct failure reasons.
 */
namespace AbstractSaaSTemplate.Domain.Models.Enumerators
{
    public enum SetupInstallationResultState
    {
        Success,
        TheApplicationHasAlreadyBeenInstalled,
        StaffAdministratorAlreadyExists,
        EmailServiceCouldNotBeSetup,
        TemplatesCouldNotBeInstalled
    }
}
