using System.Collections.Specialized;
using Activa.CoolStorage;
using SOLNOTO.DOMAIN;

namespace SOLNOTO.INTERFACES.BusinessLogic
{
    /// <summary>
    /// The category business object as its clients use it, in-process or through a remoting proxy.
    /// </summary>
    public interface ICategoryBL
    {
        CSList<Category> Categories { get; set; }

        StringCollection BrokenRules { get; }

        void GetAll();

        int FilterByCategoryName(string p_categoryName);

        int FilterByDescription(string p_description);

        int Persist();
    }
}
