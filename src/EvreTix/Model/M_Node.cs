/*
 * Describes a content node and what adding an item under it costs.
 */
namespace EvreTix.Model
{
    public class M_Node
    {
        public int NodeID { get; set; }
        public string NodeName { get; set; } = "";
        public int ParentID { get; set; }
        public string Purview { get; set; } = "";
        public string ContentModel { get; set; } = "";
        public int NodeListType { get; set; }
        /// <summary>
        /// The tests show AddPoint taken from the member's UserPoint and AddMoney taken from the
        /// Purse when an item is added to the node.
        /// </summary>
        public int AddPoint { get; set; }
        public double AddMoney { get; set; }
    }
}
