/*
 * Base class for the data services that the server portal resolves: both operations throw by
 * default, so a subclass overrides only the ones it supports.
 */
using System;
using SOLNOTO.COMMONLIB;
using SOLNOTO.INTERFACES;

namespace SOLNOTO.DATAPORTAL.Server
{

	public abstract class DataService<T> : IDataService<T>
	{
		/// <summary>
		/// Plain storage for a subclass to report an error and a record count; nothing here sets
		/// them.
		/// </summary>
		private Exception _dataServiceException;
		private int _affectedRecords;


		public Exception DataServiceException { get { return _dataServiceException; } set { _dataServiceException = value; } }
		public int AffectedRecords { get { return _affectedRecords; } set { _affectedRecords = value; } }



		public virtual object GetObjectData(object p_criteria, Predicates p_predicate)
		{
			throw new Exception("DataService, GetData not allowed!");
		}
		public virtual int PersistObjectData(ref object p_object, Predicates p_predicate, out DbConcurrencyHandler<T> p_dbConcHandler)
		{
			throw new Exception("DataService, SaveData not Allowed !");
		}

	}
}
