namespace AbstractSaaSTemplate.Domain
{
    /// <summary>
    /// Marker for every service contract, so factories can constrain on services.
    /// </summary>
    public interface IService
    {
    }
}
