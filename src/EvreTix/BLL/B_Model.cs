/*
 * Loads one content model by ID, returning an empty model when none matches.
 */
using EvreTix.Common;
using EvreTix.Model;

namespace EvreTix.BLL
{
    public class B_Model
    {
        public M_Model GetModelById(int modelId)
        {
            return SqlHelper.GetModel<M_Model>("SELECT * FROM ZL_Model WHERE ModelID=@p0", modelId);
        }
    }
}
