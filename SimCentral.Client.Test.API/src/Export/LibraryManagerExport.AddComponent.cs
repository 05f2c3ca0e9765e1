/*
 * Exposes the scripting AddComponent call. It logs the call name, packs the arguments into a
 * dynamic ExpandoObject, and awaits the LibraryManager helper. String replies marked as an
 * exception or a timeout are thrown as exceptions, and any other result is returned unchanged.
 */
using System;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.Test.API;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Test.API.Interface;
using SimCentral.Scripting.Interface;
namespace SimCentral.Client.Test.API.Export
{
public partial class LibraryManagerExport:SimCentral.Scripting.Interface.ILibraryManager,SimCentral.Scripting.Interface.IAutomationManager{
public async System.Threading.Tasks.Task<dynamic> AddComponent(string libName,string fluidName,string databankName,
dynamic componentName,dynamic timeOut,dynamic aliasComponentName,dynamic casNumber){
SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage="Scripting: AddComponent";

Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

dynamic json=new System.Dynamic.ExpandoObject();
json.libName=libName;json.fluidName=fluidName;json.databankName=databankName;
json.componentName=componentName;json.timeOut=timeOut;json.aliasComponentName=aliasComponentName;
json.casNumber=casNumber;
dynamic result=null;
try{
result=await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().AddComponent(json);
string stringResult=result as string;
if(stringResult!=null){
// The prefix match ignores case, and the whole reply string becomes the exception message.
if(stringResult.StartsWith("$EXCEPTION",StringComparison.CurrentCultureIgnoreCase))throw new InvalidOperationException(stringResult);
if(stringResult.StartsWith("$TIMEOUT",StringComparison.CurrentCultureIgnoreCase))throw new System.TimeoutException(stringResult);}

return result;}
catch(Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string){
throw new InvalidOperationException(result);}}}}
