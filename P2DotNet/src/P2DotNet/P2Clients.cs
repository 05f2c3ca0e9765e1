using System;

namespace P2DotNet
{
    /// <summary>
    /// The simulator's database server as TDM reaches it: the object of that name that the
    /// RemoteTDM server publishes at tcp://SERVER:PORT/. Without a server there is no
    /// simulator here, and getInstance gives null.
    /// </summary>
    public class P2Server
    {
        private P2ServerBelbeno instance;

        public P2ServerBelbeno getInstance(string server, string port)
        {
            P2ServerBelbeno remote = Remote<P2ServerBelbeno>(server, port, "P2Server");
            return instance = remote == null ? null : remote.getInstance(server, port);
        }

        /// <summary>Closes the database the server opened; false when there is no server.</summary>
        public bool CloseDatabase(string przDbName_NoFileExtn)
        {
            return instance != null && instance.CloseDatabase(przDbName_NoFileExtn);
        }

        internal static T Remote<T>(string server, string port, string name) where T : class
        {
            if (string.IsNullOrEmpty(server))
                return null;
            return (T)Activator.GetObject(typeof(T), "tcp://" + server + ":" + port + "/" + name);
        }
    }

    /// <summary>The simulator database opened by the P2Server of the same connection.</summary>
    public class P2Database
    {
        private P2DBBelbeno instance;

        public P2DBBelbeno getInstance(string server, string port)
        {
            P2DBBelbeno remote = P2Server.Remote<P2DBBelbeno>(server, port, "P2Database");
            return instance = remote == null ? null : remote.getInstance(server, port);
        }

        /// <summary>Closes the object the database activated; false when there is no server.</summary>
        public bool CloseObject()
        {
            return instance != null && instance.CloseObject();
        }
    }

    /// <summary>An object of the simulator database opened by the P2Server of the same connection.</summary>
    public class P2DatabaseObject
    {
        public P2DBObjBelbeno getInstance(string server, string port)
        {
            P2DBObjBelbeno remote = P2Server.Remote<P2DBObjBelbeno>(server, port, "P2DatabaseObject");
            return remote == null ? null : remote.getInstance(server, port);
        }
    }
}
