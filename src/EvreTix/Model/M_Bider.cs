/*
 * Holds one bid-result row. Its string properties start as empty strings rather than null.
 */
namespace EvreTix.Model
{
    public class M_Bider
    {
        public int ID { get; set; }
        public int GeneralID { get; set; }
        public int Type { get; set; }
        public string CID { get; set; } = "";
        public string WidID { get; set; } = "";
        public int Check { get; set; }
        public int UID { get; set; }
    }
}
