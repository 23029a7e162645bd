using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using SOLNOTO.BOL.BusinessFactory;
using SOLNOTO.BOL.BusinessLogic;
using SOLNOTO.DATAPORTAL.Server;
using SOLNOTO.DOMAIN;

namespace SOLNOTO.SERVER
{
    /// <summary>
    /// The back end's server: serves the business objects and the data portal over TCP remoting.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            // The port that BusinessFactory asks for.
            int port = new BusinessFactory().TCPPort;
            ChannelServices.RegisterChannel(new TcpChannel(port), false);

            // BusinessFactory asks for TcpServer:TCPPort/ObjectName.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(CategoryBL), "CategoryBL", WellKnownObjectMode.Singleton);
            // Registered in code: Mono's remoting config parser can't read a generic type name.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(DataPortal<Category>), "DataPortal", WellKnownObjectMode.Singleton);

            Console.WriteLine("SOLNOTO server listening on TCP port {0}. Press Enter to stop.", port);
            Console.ReadLine();
        }
    }
}
