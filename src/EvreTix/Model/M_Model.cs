/*
 * Describes a content model and the table that holds its items.
 */
namespace EvreTix.Model
{
    public class M_Model
    {
        public string ModelName { get; set; } = "";
        public string ItemName { get; set; } = "";
        public string TableName { get; set; } = "";
        public int ModelType { get; set; }
        public bool Islotsize { get; set; }
    }
}
