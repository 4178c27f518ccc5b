/*
 * Holds one log entry.
 */
using System;

namespace EvreTix.Model
{
    public class M_LogInfo
    {
        public string Title { get; set; } = "";
        public string ScriptName { get; set; } = "";
        public string Message { get; set; } = "";
        /// <summary>
        /// The tests find the enum's name stored in the log table, for example "Content", and not
        /// its number.
        /// </summary>
        public EvreTix.ZLEnum.LogCategory Category { get; set; }
        public EvreTix.ZLEnum.LogPriority Priority { get; set; }
        /// <summary>
        /// The tests see deleted IDs stored here as "ID:" followed by a comma list, for example
        /// "ID:12,11".
        /// </summary>
        public string PostString { get; set; } = "";
        public string UserName { get; set; } = "";
        public string UserIP { get; set; } = "";
        public DateTime Timestamp { get; set; }
    }
}
