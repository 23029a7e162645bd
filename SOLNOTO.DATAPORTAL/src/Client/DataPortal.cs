/*
 * Gives client code static read and save calls for entity type T that all pass through Portal(),
 * which builds one shared server DataPortal<T> on first use and forwards every call to it. Static
 * fields belong to each closed generic type, so every T gets its own portal and lock.
 */
using System;
using SOLNOTO.COMMONLIB;
using SOLNOTO.DATAPORTAL.Server;
using SOLNOTO.INTERFACES;

using System.Runtime.Remoting;
using System.Configuration;

namespace SOLNOTO.DATAPORTAL.Client
{
	public class DataPortal<T>
	{
		private static SOLNOTO.DATAPORTAL.Server.DataPortal<T> _Portal;	//devra contenir une reference a un proxy au dataportal serveur.
		private static readonly object _PortalLock = new object();	// one thread at a time makes the portal and registers its type.


		private static SOLNOTO.DATAPORTAL.Server.DataPortal<T> Portal()
		{
			try
			{
				lock (DataPortal<T>._PortalLock)
				{
					if (DataPortal<T>._Portal == null)
					{
						// Enregistrer objet distant coté CLIENT
						string serverDataPortal = ConfigurationManager.AppSettings["SOLNOTORemoteDataPortalServer"];
						if (serverDataPortal != null)
						{
							// Registration must come before the new below, because once the type
							// is registered, new returns a remoting proxy to that address; with
							// the setting missing or empty, the portal runs in process.
							if (serverDataPortal.Length > 0)
								RemotingConfiguration.RegisterWellKnownClientType(typeof(SOLNOTO.DATAPORTAL.Server.DataPortal<T>), serverDataPortal);
						}

						DataPortal<T>._Portal = new SOLNOTO.DATAPORTAL.Server.DataPortal<T>();
					}
				}
				return DataPortal<T>._Portal;
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		// Interface d'acces aux données coté client.
		public static object GetObjectData(string p_service, object p_criteria, Predicates p_predicate)
		{
			try
			{
				return Portal().GetObjectData(p_service, p_criteria, p_predicate);
			}
			catch (Exception e)
			{
				throw e;
			}
		}




		// Interface de persistance des entités coté client.		
		public static int PersistObjectData(string p_service, ref object p_object, Predicates p_predicate, out SOLNOTO.COMMONLIB.DbConcurrencyHandler<T> p_dbConcHandler)
		{
			try
			{
				// ref and out pass straight through, so the caller sees whatever the service
				// writes into p_object and p_dbConcHandler.
				return Portal().PersistObjectData(p_service, ref p_object, p_predicate, out p_dbConcHandler);
			}
			catch (Exception e)
			{
				throw e;
			}
		}

	}
}
