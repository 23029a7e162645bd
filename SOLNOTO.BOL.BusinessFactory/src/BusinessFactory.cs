using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Reflection;

namespace SOLNOTO.BOL.BusinessFactory
{
    public class BusinessFactory
    {
        #region Private Variable declaration
        /// <summary>
        /// Each factory has its own port, 8228 until it is set.
        /// </summary>
        private int _TCPPort;
        private static string _TcpServer;
        private bool _remoteCall = false;
        private Type _BoInterface;
        private string _objectName;
        #endregion

        #region Public Properties
        /// <summary>
        /// You need to pass the port number for remoting
        /// </summary>
        public int TCPPort { get { return _TCPPort; } set { _TCPPort = value; } }

        /// <summary>
        /// TCP server name
        /// </summary>
        public string TcpServer { get { return _TcpServer; } set { _TcpServer = value; } }

        /// <summary>
        /// The interface that needs to be used to initiate the obejcts
        /// </summary>
        public Type BoInterface { get { return _BoInterface; } set { _BoInterface = value; } }

        /// <summary>
        /// Then object name. The object name should be the lowest level BOL. 
        /// factory will handle the object creation for base objects.
        /// </summary>
        public string ObjectName { get { return _objectName; } set { _objectName = value; } }

        public bool RemoteCall { get { return _remoteCall; } set { _remoteCall = value; } }
        #endregion

        #region Construnctor
        public BusinessFactory()
        {
            // Read the remote setting
            TCPPort = 8228;

            string remoting = SOLNOTO.BOL.BusinessFactory.Properties.Settings.Default.RemoteCall;

            // Any non-blank value turns remoting on, even "false".
            if (remoting.Trim() != "")
                RemoteCall = true;
        }
        #endregion

        #region Public Methods
        public object GetInterfaceObject()
        {
            try
            {
                object businessObject;
                IChannel[] Channels;
                if (RemoteCall)
                {
                    Channels = ChannelServices.RegisteredChannels;
                    // A TCP client channel is registered only when no channel named "tcp" exists,
                    // because registering the same TCP channel twice throws.
                    if (!Array.Exists(Channels, p_channel => p_channel.ChannelName == "tcp"))
                        ChannelServices.RegisterChannel(new TcpClientChannel(), false);
                    businessObject = Activator.GetObject(BoInterface,
                        TcpServer.Trim() + ":" + TCPPort + "/" + ObjectName);
                }
                else
                {
                    string BusinessNameSpace = SOLNOTO.BOL.BusinessFactory.Properties.Settings.Default.BusinessNameSpace;
                    Assembly objAsm = Assembly.Load(BusinessNameSpace);
                    // With the default setting and ObjectName "CategoryBL" this looks up
                    // "SOLNOTO.BOL.BusinessLogic.CategoryBL".
                    // An unknown name gives null here, so CreateInstance throws. The class needs a
                    // public parameterless constructor.
                    Type objType = objAsm.GetType(BusinessNameSpace + ".BusinessLogic." + ObjectName);
                    businessObject = Activator.CreateInstance(objType);
                }

                return businessObject;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
