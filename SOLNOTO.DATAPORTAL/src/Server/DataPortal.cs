/*
 * Server side of the portal: each call names a data service by assembly and type, gets a fresh
 * instance of it and forwards the read or save to it. Deriving from MarshalByRefObject lets
 * remoting clients reach it through a proxy.
 */
using System;
using SOLNOTO.COMMONLIB;
using SOLNOTO.INTERFACES;
using System.Reflection;

namespace SOLNOTO.DATAPORTAL.Server
{
	public class DataPortal<T> : MarshalByRefObject
	{

		private DataService<T> GetService(string p_serviceName)
		{
			try
			{
				// The name is split on commas, with element 0 as the assembly to load and element
				// 1 as the full type name in it; a type that is not found gives null, and
				// CreateInstance then throws, while a found type must derive from DataService<T>.
				string[] lstElements = p_serviceName.Split(',');
				Assembly assembly = Assembly.Load(lstElements[0]);
				Type service = assembly.GetType(lstElements[1]);
				if (service != null && !typeof(DataService<T>).IsAssignableFrom(service))
					throw new InvalidCastException("DataService, service type not allowed !");
				return (DataService<T>)Activator.CreateInstance(service, true);
			}
			catch (Exception e)
			{
				throw e;
			}
		}





		public virtual object GetObjectData(string p_service, object p_criteria, Predicates p_predicate)
		{
			try
			{
				return GetService(p_service).GetObjectData(p_criteria, p_predicate);
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		public virtual int PersistObjectData(string p_service, ref object p_object, Predicates p_predicate, out DbConcurrencyHandler<T> p_dbConcHandler)
		{
			try
			{
				return GetService(p_service).PersistObjectData(ref p_object, p_predicate, out p_dbConcHandler);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

	}

}
