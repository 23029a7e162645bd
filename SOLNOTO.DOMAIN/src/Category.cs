/*
 * Maps category records, each with an integer identity key, a name and a description, to the
 * Categories table.
 */
using Activa;
using Activa.CoolStorage;
 
namespace SOLNOTO.DOMAIN
{
   [MapTo("Categories")]
   public  abstract class Category : CSObject<Category, int>
  {
    protected Category() { }

    /// <summary>
    /// This key's int type matches the key type given to the CSObject base.
    /// </summary>
    [Identity]
    public abstract int CategoryID { get; set; }

    public abstract string CategoryName { get; set; }

    public abstract string Description { get; set; }
  }
}
