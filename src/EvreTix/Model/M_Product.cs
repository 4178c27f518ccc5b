/*
 * Holds a product row's ID, model, node, name and MakeHtml value.
 */
namespace EvreTix.Model
{
    public class M_Product
    {
        public int ID { get; set; }
        public int ModelID { get; set; }
        public int Nodeid { get; set; }
        public string Proname { get; set; } = "";
        public int MakeHtml { get; set; }
    }
}
