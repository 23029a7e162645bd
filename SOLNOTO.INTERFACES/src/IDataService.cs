using SOLNOTO.COMMONLIB;

namespace SOLNOTO.INTERFACES
{
    /// <summary>
    /// What a data service offers the server data portal: reads and saves chosen by predicate.
    /// </summary>
    public interface IDataService<T>
    {
        object GetObjectData(object p_criteria, Predicates p_predicate);

        int PersistObjectData(ref object p_object, Predicates p_predicate, out DbConcurrencyHandler<T> p_dbConcHandler);
    }
}
