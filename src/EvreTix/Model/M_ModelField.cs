/*
 * Describes one field of a content model by its column name, its shown alias and its flags.
 */
namespace EvreTix.Model
{
    public class M_ModelField
    {
        public string FieldName { get; set; } = "";
        public string FieldAlias { get; set; } = "";
        public bool Islotsize { get; set; }
        public bool IsNotNull { get; set; }
    }
}
