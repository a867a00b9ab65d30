using System.Collections.Generic;

namespace Core.Groups
{
    /// <summary>
    /// An object that belongs to object groups.
    /// </summary>
    public interface IGroupHolder
    {
        List<ObjectGroup> GetGroups { get; }
    }
}
