/*
 * Holds one tag keyword with its usage counters.
 */
using System;

namespace EvreTix.Model
{
    public class M_KeyWord
    {
        public int KeyWordID { get; set; }
        public string KeywordText { get; set; } = "";
        public int KeywordType { get; set; }
        public DateTime LastUseTime { get; set; }
        public int Hits { get; set; }
        public int Priority { get; set; }
        public int QuoteTimes { get; set; }
        /// <summary>
        /// In the tests this is a comma-joined list of item IDs, for example "10,11", and it gains
        /// one ID each time the tag is reused.
        /// </summary>
        public string ArrGeneralID { get; set; } = "";
    }
}
