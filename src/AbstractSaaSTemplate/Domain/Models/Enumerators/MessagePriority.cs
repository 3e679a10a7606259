namespace AbstractSaaSTemplate.Domain.Models.Enumerators
{
    /// <summary>
    /// Represent an enumerator containing all possible message priorities.
    /// </summary>
    public enum MessagePriority
    {
        /// <summary>
        /// Higher value means more urgent, so sorting descending puts Urgent first.
        /// </summary>
        Urgent = 2,
        High = 1,
        Normal = 0,
        Low = -1
    }
}
