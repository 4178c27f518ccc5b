/*
 * Holds whether a group may view or delete content on a node.
 */
namespace EvreTix.Model
{
    public class M_Permission
    {
        public bool View { get; set; }
        public bool Delete { get; set; }
    }
}
