using System;
using System.Linq;
using System.Xml.Linq;

using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Connections
{
    /// <summary>
    /// A class containing a set of static methods that controls the process
    /// of creation a new IConnection.
    /// </summary>
    public static class ConnectionFactory
    {
        /// <summary>
        /// Create a connection from XML.  This method is used to create each connection when reading
        /// a flowsheet from its XML stream or file.
        /// </summary>
        /// <param name="owner">
        /// The owner of the newly created IConnection.  This is what the connection
        /// object will be associated to.
        /// </param>
        /// <param name="element">
        /// XML element containing the parameters to be used when creating the new IConnection.
        /// Any parameter that is needed by a particular IConnection creation method but is not in this
        /// XML element will have its default value used when creating the new IConnection.
        /// </param>
        /// <returns>Newly created IConnection.  This will not be null (throw an exception instead).</returns>
        public static IConnection CreateFromXml(ISimObject owner, XElement element)
        {
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string newName = (string)element.Element(ns + "Name");
            LmModelBase parentModel = owner as LmModelBase;
            if (parentModel != null)
            {
                // first add connection
                string connType = (string)element.Element(ns + "Type");
                string toKeyPath = (string)element.Element(ns + "To");
                RelativeKey fromKey = null;
                RelativeKey toKey = null;

                if (toKeyPath != null)
                {
                    toKey = new RelativeKey(parentModel, toKeyPath);
                }

                string fromKeyPath = (string)element.Element(ns + "From");
                if (fromKeyPath != null)
                {
                    fromKey = new RelativeKey(parentModel, fromKeyPath);
                }

                // A missing or empty saved name gets a generated one based on "Conn".
                newName = string.IsNullOrEmpty(newName) ? (parentModel.UniqueName("Conn")) : newName;
                try
                {
                    // A saved name that breaks the connection naming rules is replaced rather than
                    // failing the whole flowsheet load.
                    LmModelBase.ValidateNameRuleByType(newName, ModelKernel.TypeId.GetKeyType(typeof(IConnection)), null);
                }
                catch (Ixvoto.RuleEngine.RulesValidationException)
                {
                    newName = parentModel.UniqueName("Conn");
                }

                IConnection newConn;
                // If a connection with this name already exists, it is reused and filled from the
                // XML instead of adding a duplicate.
                parentModel.TryGetConnection(newName, out newConn);
                if (newConn == null)
                {
                    try
                    {
                        // Endpoint keys may be null when the XML has no From or To element; they
                        // are passed through as they are.
                        newConn = parentModel.AddConnection(newName, connType, fromKey, toKey);
                    }
                    catch (ArgumentException)
                    {
                        // If it exists we'll just make up a name this should not fail!
                        newName = parentModel.UniqueName("Conn");
                        newConn = parentModel.AddConnection(newName, connType, fromKey, toKey);
                    }
                }

                if (newConn != null)
                {
                    // Generic properties load first, and Start and End are applied afterwards so
                    // they win over anything the visitor set.
                    LoadFromXmlVisitor.LoadFrom(newConn, element);

                    string startIteratorExpression = (string)element.Element(ns + "Start");
                    // A missing Start or End element leaves the connection's existing iterator
                    // expression unchanged.
                    if (startIteratorExpression != null)
                    {
                        newConn.StartIteratorExpression = startIteratorExpression;
                    }

                    string endIteratorExpression = (string)element.Element(ns + "End");
                    if (endIteratorExpression != null)
                    {
                        newConn.EndIteratorExpression = endIteratorExpression;
                    }
                }

                return newConn;
            }

            // Only model owners can hold connections. Any other owner is a load error, not a null
            // result.
            throw new Exception("Owner is not a model.");
        }
    }
}
