/*
 * A plain holder of three integer columns: pid, addTo and Deleted.
 */
namespace EvreTix.Model
{
    public class M_UserPromotions
    {
        public int pid { get; set; }
        public int addTo { get; set; }
        public int Deleted { get; set; }
    }
}
