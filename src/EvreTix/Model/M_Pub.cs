/*
 * Describes one Pub by its ID, its name and the table that stores its rows.
 */
namespace EvreTix.Model
{
    public class M_Pub
    {
        public int Pubid { get; set; }
        public string PubName { get; set; } = "";
        public string PubTableName { get; set; } = "";
    }
}
