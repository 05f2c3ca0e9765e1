/*
 * Turns a dynamically typed list of names into a string array, reusing the input when it already
 * is one and otherwise copying it element by element.
 */
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using static SimCentral.Client.Test.API.ExternalType;
using Ixvoto.Utilities.Utilities;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using NextGenServices.Services;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Persistable;
using SimCentral.Client.DataServices.DataModel.Provider;
using SimCentral.Client.DataServices.InfrastructureServices;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.ObjectLoader;
using SimCentral.Client.DataServices.ObjectMapper;
using SimCentral.Scripting.Interface;
using static SimCentral.Client.Test.API.ExternalType.TagCollection;
using TagCollection = SimCentral.Client.Test.API.ExternalType.TagCollection;
using TagMapping = SimCentral.Client.Test.API.ExternalType.TagMapping;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        private static string[] ConvertTo<T>(dynamic names)
        {
            // An argument that is already a string[] is returned as the same instance, not a copy,
            // so writes to the result reach the caller's array.
            string[] array = names as string[];
            if (array == null)
            {
                // Length and the indexer are bound at run time, so an input without them, or null,
                // throws here.
                array = new string[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    // Each element gets a runtime conversion to string, which throws for an
                    // element that cannot convert.
                    array[i] = (string)names[i];
                }
            }

            return array;
        }
    }
}
