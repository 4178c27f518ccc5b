/*
 * Holds a member's account. UserPoint and Purse are the two balances that the tests see charged
 * when items are added.
 */
namespace EvreTix.Model
{
    public class M_UserInfo
    {
        public int UserID { get; set; }
        public string UserName { get; set; } = "";
        public int GroupID { get; set; }
        public int Status { get; set; }
        public double UserPoint { get; set; }
        public double Purse { get; set; }
    }
}
