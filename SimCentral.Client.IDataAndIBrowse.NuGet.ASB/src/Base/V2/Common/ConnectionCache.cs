/*
 * Keeps a process-wide map from connection id to Connection in a ConcurrentDictionary, so several
 * threads can look up, add and remove connections without extra locking. Adding under an id that
 * is already present replaces the earlier entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Common
{
    /// <summary>
    /// The open V2 connections of this process, by id.
    /// </summary>
    public static class ConnectionCache
    {
        private static readonly ConcurrentDictionary<Guid, Connection> Connections = new ConcurrentDictionary<Guid, Connection>();

        /// <summary>
        /// ConcurrentDictionary.Values returns a snapshot copy, so connections added or removed
        /// afterwards do not show in it.
        /// </summary>
        public static IEnumerable<Connection> All
        {
            get { return Connections.Values; }
        }

        public static Connection GetConnection(Guid connectionId)
        {
            Connection connection;
            Connections.TryGetValue(connectionId, out connection);
            return connection;
        }

        public static void AddConnection(Connection connection)
        {
            Connections[connection.Id] = connection;
        }

        public static void RemoveConnection(Guid connectionId)
        {
            Connection connection;
            Connections.TryRemove(connectionId, out connection);
        }
    }

    public enum ConnectionRole
    {
        Consumer,
        Service,
    }
}
