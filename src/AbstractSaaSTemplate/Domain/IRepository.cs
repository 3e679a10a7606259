namespace AbstractSaaSTemplate.Domain
{
    /// <summary>
    /// Marker for every repository contract, so factories can constrain on repositories.
    /// </summary>
    public interface IRepository
    {
    }
}
