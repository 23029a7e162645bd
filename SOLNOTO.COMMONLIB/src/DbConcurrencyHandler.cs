using System;
using System.Collections.Generic;

namespace SOLNOTO.COMMONLIB
{
    /// <summary>
    /// Collects domain objects whose update hit a concurrency conflict; the list is created once
    /// and is never null. Serializable, as the remote data portal hands it back.
    /// </summary>
    [Serializable()]
    public class DbConcurrencyHandler<T>
    {
        //Data property
        private List<T> _dbConcurrencyErrors;

        //Return db concurrency errors
        public List<T> DbConcurrencyErrors
        {
            get { return _dbConcurrencyErrors; }
        }

        public DbConcurrencyHandler()
        {
            _dbConcurrencyErrors = new List<T>();
        }

        public void Add(T p_domainObject)
        {
            _dbConcurrencyErrors.Add(p_domainObject);

        }

    }


}
