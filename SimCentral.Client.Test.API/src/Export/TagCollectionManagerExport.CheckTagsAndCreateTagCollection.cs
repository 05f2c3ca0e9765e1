/*
 * Forwards tag collection scripting calls to the TagCollectionManager helper and turns its string
 * error replies into exceptions. Each method records and logs its call name, packs its arguments
 * into an ExpandoObject read by member name, and awaits the helper through dynamic binding. A
 * string reply starting with "$EXCEPTION" or "$TIMEOUT", in any case, becomes an
 * InvalidOperationException or TimeoutException carrying that string. The two check methods return
 * other replies as objects, while CreateTagCollection must turn its reply into a bool.
 */
using System;
using System.CodeDom.Compiler;
using System.Dynamic;
using System.Threading.Tasks;

using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataServices;
using SimCentral.Client.Utilities.Utils;
using SimCentral.Scripting.Interface;
using System.Diagnostics;
namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this method rather than into it;
        /// breakpoints set inside it are not hit.
        /// </summary>
        [DebuggerStepThrough]
        public async Task<object> CheckAllTagCollections( string simulationName, dynamic apiOptions )
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CheckAllTagCollections";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo( SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage );
            dynamic first = new ExpandoObject();
            first.simulationName = simulationName;
            // apiOptions is passed on as given, null included; no default timeout is filled in
            // here.
            first.apiOptions = apiOptions;
            dynamic second = null;
            try
            {
                // Casting to dynamic before await lets whatever awaitable the helper returns be
                // awaited at run time, so the reply's type is only known once it arrives.
                second = await ( ( dynamic )SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().CheckAllTagCollections( first ) );
                // The as cast yields null for a null or non-string reply, so such replies skip the
                // prefix checks.
                string helperResult = second as string;
                if ( helperResult != null )
                {
                    // The exception check runs first, so a reply with both markers is treated as
                    // an error; for example "$exception: failed" throws InvalidOperationException.
                    if ( helperResult.StartsWith( "$EXCEPTION", StringComparison.CurrentCultureIgnoreCase ) )
                        throw new InvalidOperationException( helperResult );
                    if ( helperResult.StartsWith( "$TIMEOUT", StringComparison.CurrentCultureIgnoreCase ) )
                        throw new TimeoutException( helperResult );
                }
                // The return type is object, so a string reply without either prefix is returned
                // to the caller unchanged.
                return second;
            }
            catch ( Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ) when ( second is string )
            {
                throw new InvalidOperationException( second );
            }
        }

        [DebuggerStepThrough]
        public async Task<object> CheckTags( string simulationName, string tagCollectionName, dynamic apiOptions )
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CheckTags";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo( SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage );
            dynamic first = new ExpandoObject();
            first.simulationName = simulationName;
            first.tagCollectionName = tagCollectionName;
            first.apiOptions = apiOptions;
            dynamic second = null;
            try
            {
                // The helper reply is awaited the same way as in CheckAllTagCollections.
                second = await ( ( dynamic )SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().CheckTags( first ) );
                string helperResult = second as string;
                if ( helperResult != null )
                {
                    if ( helperResult.StartsWith( "$EXCEPTION", StringComparison.CurrentCultureIgnoreCase ) )
                        throw new InvalidOperationException( helperResult );
                    if ( helperResult.StartsWith( "$TIMEOUT", StringComparison.CurrentCultureIgnoreCase ) )
                        throw new TimeoutException( helperResult );
                }
                // As with CheckAllTagCollections, any reply other than a prefixed error string,
                // null included, is returned as is.
                return second;
            }
            catch ( Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ) when ( second is string )
            {
                throw new InvalidOperationException( second );
            }
        }


        [DebuggerStepThrough]
        async Task<bool> ITagCollectionManager.CreateTagCollection( string simulationName, string tagCollectionName, string tagCollectionDescription, dynamic apiOptions )
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CreateTagCollection";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo( SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage );
            dynamic first = new ExpandoObject();
            first.simulationName = simulationName;
            first.tagCollectionName = tagCollectionName;
            // The description goes under its own member name next to the collection name.
            first.tagCollectionDescription = tagCollectionDescription;
            first.apiOptions = apiOptions;
            dynamic second = null;
            try
            {
                second = await ( ( dynamic )SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().CreateTagCollection( first ) );
                string helperResult = second as string;
                if ( helperResult != null )
                {
                    if ( helperResult.StartsWith( "$EXCEPTION", StringComparison.CurrentCultureIgnoreCase ) )
                        throw new InvalidOperationException( helperResult );
                    if ( helperResult.StartsWith( "$TIMEOUT", StringComparison.CurrentCultureIgnoreCase ) )
                        throw new TimeoutException( helperResult );
                }
                // Converting the dynamic reply to bool succeeds only for a bool; a plain string
                // such as "created" makes the conversion fail with a RuntimeBinderException.
                return second;
            }
            catch ( Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ) when ( second is string )
            {
                // Only binder failures on string replies land here, so the exception message
                // carries the reply text.
                throw new InvalidOperationException( second );
            }
        }
    }
}
