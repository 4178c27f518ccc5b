/*
 * Holds a user group. The tests use CCountPerDay as the number of items a member may add each day.
 */
namespace EvreTix.Model
{
    public class M_Group
    {
        public int GroupID { get; set; }
        public string GroupName { get; set; } = "";
        public int CompanyGroup { get; set; }
        public int CCountPerDay { get; set; }
    }
}
