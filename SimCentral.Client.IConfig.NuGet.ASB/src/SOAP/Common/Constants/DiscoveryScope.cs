using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Constants
{
    /// <remarks>
    /// Scope element patterns are as follows: [http://schemas.microsoft.com/discovery/2009/01:Scope(.....)]
    /// </remarks>
    /// <example>
    /// archestra://asb/asbsolution/solutionName
    ///              /asbnode/nodename
    ///              /servicebinding/bindingname
    ///              /instancename/name
    ///              /hierarchyId/id
    ///              /hierarchy/name
    ///              /sourceid/id
    ///              /namespace/name
    ///              /domainname/name
    ///              /associationType/type
    ///              /datatype/datatype
    /// </example>
    public static class DiscoveryScope
    {
        /// <remarks>
        /// Scope that identifies core infrastructure services.
        /// </remarks> 
        public const string AsbCoreServiceScope = "archestra://coreservices";

        /// <summary>
        /// Prefix for all user service scopes; each scope name below is appended straight after it,
        /// so both keep their trailing slash.
        /// </summary>
        public const string AsbUserServiceScope = "archestra://asb/";
        public const string ServiceNameScope = "instancename/";
        public const string ServiceVersionScope = "serviceversion/";
        public const string DataTypeScope = "datatype/";

        /// <summary>
        /// User can outpoint a specific solution, and it must match
        /// </summary>
        public const string SolutionNameScope = "asbsolution/";

        /// <summary>
        /// User can outpoint a specific node, and it must match
        /// </summary>
        public const string NodeNameScope = "asbnode/";

        /// <summary>
        /// User can outpoint a specific binding
        /// </summary>
        public const string BindingScope = "servicebinding/";

        /// <summary>
        /// User can outpoint a specific domain
        /// </summary>
        public const string DomainScope = "domainname/";

        /// <summary>
        /// User can outpoint a specific namespace
        /// </summary>
        public const string NamespaceScope = "namespace/";

        /// <summary>
        /// User can outpoint a specific source id
        /// </summary>
        public const string SourceIdScope = "sourceid/";

        /// <summary>
        /// User can outpoint a specific association type
        /// </summary>
        public const string AssociationTypeScope = "associationType/";

        /// <summary>
        /// User can outpoint a specific hierarchy type/id
        /// </summary>
        public const string HierarchyIdScope = "hierarchyId/";
        /// <summary>
        /// Matches the "/hierarchy/name" segment in the example, apart from the id scope above.
        /// </summary>
        public const string HierarchyNameScope = "hierarchy/";

        /// <summary>
        /// User can outpoint a specific base revision to connect to
        /// </summary>
        public const string BaseRevisionScope = "baserevision/";

        /// <summary>
        /// User can outpoint a specific revision to connect to, can be used with Base Revision if interested in a range
        /// </summary>
        public const string RevisionScope = "revision/";

        /// <summary>
        /// The solution name is appended without escaping, so it must form a valid URI or the Uri
        /// constructor throws.
        /// </summary>
        public static Uri GetSolutionScope(string solutionName)
        {
            var scope = new StringBuilder();

            scope.Append(AsbUserServiceScope);
            scope.Append(SolutionNameScope);
            scope.Append(solutionName);

            return new Uri(scope.ToString());
        }

        public static Uri GetSourceIdScope(ushort sourceId)
        {
            var scope = new StringBuilder();

            scope.Append(AsbUserServiceScope);
            scope.Append(SourceIdScope);
            scope.Append(sourceId.ToString(CultureInfo.InvariantCulture));

            return new Uri(scope.ToString());
        }

        public static Uri[] GetStandardServiceScope(string instanceName, string nodeName, string solutionName, BindingType bindingType
            , IEnumerable<ushort> sourceIds, IEnumerable<string> associationTypes
            , IEnumerable<ushort> hierarchyIds, IEnumerable<string> hierarchyNames
            , IEnumerable<Uri> customScopes)
        {
            var scope = new List<Uri>();
            // One builder is reused, so it must be cleared after each URI is made or the next
            // scope would carry the previous text.
            var tempScope = new StringBuilder();
            
            if (string.IsNullOrEmpty(solutionName) == false)
            {
                scope.Add(GetSolutionScope(solutionName));
            }

            if (bindingType != BindingType.None)
            {
                tempScope.Append(AsbUserServiceScope);
                tempScope.Append(BindingScope);
                // The binding scope uses the enum member name, so renaming a BindingType value
                // changes the scope URI.
                tempScope.Append(bindingType.ToString());

                var instance = new Uri(tempScope.ToString());
                tempScope.Clear();

                scope.Add(instance);
            }

            if (string.IsNullOrEmpty(nodeName) == false)
            {
                tempScope.Append(AsbUserServiceScope);
                tempScope.Append(NodeNameScope);
                tempScope.Append(nodeName);

                var instance = new Uri(tempScope.ToString());
                tempScope.Clear();

                scope.Add(instance);
            }

            if (string.IsNullOrEmpty(instanceName) == false)
            {
                tempScope.Append(AsbUserServiceScope);
                tempScope.Append(ServiceNameScope);
                tempScope.Append(instanceName);

                var instance = new Uri(tempScope.ToString());
                tempScope.Clear();

                scope.Add(instance);
            }

            if (sourceIds != null)
            {
                foreach (var id in sourceIds)
                {
                    tempScope.Append(AsbUserServiceScope);
                    tempScope.Append(SourceIdScope);
                    tempScope.Append(id.ToString(CultureInfo.InvariantCulture));

                    var instance = new Uri(tempScope.ToString());
                    tempScope.Clear();

                    scope.Add(instance);
                }
            }

            if (associationTypes != null)
            {
                // Association types and hierarchy names are appended unescaped; a null or invalid
                // entry makes the Uri constructor throw.
                foreach (var type in associationTypes)
                {                    
                    tempScope.Append(AsbUserServiceScope);
                    tempScope.Append(AssociationTypeScope);
                    tempScope.Append(type);

                    var instance = new Uri(tempScope.ToString());
                    tempScope.Clear();

                    scope.Add(instance);
                }
            }

            if (hierarchyIds != null)
            {
                foreach (var id in hierarchyIds)
                {
                    tempScope.Append(AsbUserServiceScope);
                    tempScope.Append(HierarchyIdScope);
                    tempScope.Append(id.ToString(CultureInfo.InvariantCulture));

                    var instance = new Uri(tempScope.ToString());
                    tempScope.Clear();

                    scope.Add(instance);
                }
            }

            if (hierarchyNames != null)
            {
                foreach (var name in hierarchyNames)
                {
                    tempScope.Append(AsbUserServiceScope);
                    tempScope.Append(HierarchyNameScope);
                    tempScope.Append(name);

                    var instance = new Uri(tempScope.ToString());
                    tempScope.Clear();

                    scope.Add(instance);
                }
            }

            if (customScopes != null)
            {
                foreach (var custom in customScopes)
                {
                    scope.Add(custom);
                }
            }

            return scope.ToArray();
        }
    }
}
