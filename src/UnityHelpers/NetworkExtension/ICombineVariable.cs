namespace UnityHelpers.NetworkExtension
{
    /// <summary>
    /// Marks a variable whose value is combined from several sources.
    /// </summary>
    public interface ICombineVariable
    {
    }
}
