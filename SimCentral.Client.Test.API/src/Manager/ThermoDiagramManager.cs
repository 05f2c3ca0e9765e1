using JetBrains.Annotations;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Exported under the name "ThermoDiagram"; scripts call these methods through that manager
    /// (the examples use it as tdm).
    /// </summary>
    [ExportManager("ThermoDiagram", "")]
    public class ThermoDiagramManager : IHelper
    {
        /// <summary>
        /// Holds the connection every remote call goes through; the constructor guarantees it is
        /// never null.
        /// </summary>
        private readonly IClientDataModel clientDataModel;
        private const string GetThermoDiagramNames = "GetThermoDiagramNames";

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermoDiagramManager"/> class.
        /// </summary>
        /// <param name="clientDataModel">The data model.</param>
        [ImportingConstructor]
        internal ThermoDiagramManager([NotNull] IClientDataModel clientDataModel)
        {
            // The [NotNull] annotation is not enforced at runtime, so a missing import is rejected
            // here rather than failing on the first call.
            if (clientDataModel == null)
            {
                throw new ArgumentNullException(nameof(clientDataModel));
            }
            this.clientDataModel = clientDataModel;
        }

        /// <summary>
        /// Get heat curve name(s) in sim
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation containing Heat Curves
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>array of heat curve names</returns>
        [ExportMethod("Get heat Curves for the simulation")]
        [MethodParameter("simulationName: string", "Name of simulation containing Heat Curves")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "Returns an array of name(s) of heat curves, if present in simulation. Otherwise empty array.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    hcs = tdm.GetHeatCurves(simName).Result
    for hc in hcs:
        print(hc)
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var hcs = tdm.GetHeatCurves(simName).Result;
    foreach (string hc in hcs) 
    {
      Console.WriteLine(hc);
    }
</code>
<para>
    Above examples assumes that Heat Curves are already present in the example <i>ThermoDiagramSimulation</i> simulation. 
    It then queries sim for the Heat Curves using Sim Name. Heat Curve names are printed in the output console, if present.
</para>
        ")]
        public async Task<Object> GetHeatCurves(dynamic input)
        {
            // This literal is the type key sent to the remote "IThermoDiagramManager"; it must
            // match the key used by the matching Excel method, GetHeatCurveExcel.
            var thermoDiagramType = "HeatCurve";

            // ConfigureAwait(false) matters because the documented examples block on .Result;
            // resuming on a captured synchronization context could deadlock that caller.
            return await this.GetThermoDiagram(input, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Get phase envelopes name(s) in sim
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation containing Phase Envelopes
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>array of phase envelope names</returns>
        [ExportMethod("Get Phase Envelopes for the simulation")]
        [MethodParameter("simulationName: string", "Name of simulation containing Phase Envelopes")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "Returns an array of name(s) of phase envelopes, if present in simulation. Otherwise empty array.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    pes = tdm.GetPhaseEnvelopes(simName).Result
    for pe in pes:
        print(pe)
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var pes = tdm.GetPhaseEnvelopes(simName).Result;
    foreach (string pe in pes) 
    {
      Console.WriteLine(pe);
    }
</code>
<para>
    Above examples assumes that Phase Envelopes are already present in the example <i>ThermoDiagramSimulation</i> simulation. 
    It then queries sim for the Phase Envelopes using Sim Name. Heat Curve names are printed in the output console, if present.
</para>
        ")]
        public async Task<Object> GetPhaseEnvelopes(dynamic input)
        {
            // Same key as GetPhaseEnvelopeExcel uses, so names listed here can be passed straight
            // back for export.
            var thermoDiagramType = "PhaseEnvelope";

            return await this.GetThermoDiagram(input, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Get binary phase name(s) in sim
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation containing Binary Phases
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>array of binary phase names</returns>
        [ExportMethod("Get Binary Phases for the simulation")]
        [MethodParameter("simulationName: string", "Name of simulation containing Binary Phases")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "Returns an array array of name(s) of Binary Phases, if present in simulation. Otherwise empty array.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    bps = tdm.GetBinaryPhases(simName).Result
    for bp in bps:
        print(bp)
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var bps = tdm.GetBinaryPhases(simName).Result;
    foreach (string bp in bps) 
    {
      Console.WriteLine(bp);
    }
</code>
<para>
    Above examples assumes that Binary Phases are already present in the example <i>ThermoDiagramSimulation</i> simulation. 
    It then queries sim for the Binary Phases using Sim Name. Heat Curve names are printed in the output console, if present.
</para>
        ")]
        public async Task<Object> GetBinaryPhases(dynamic input)
        {
            // Binary phase diagrams travel under the key "BVLEDiagram", not a name containing
            // "Binary"; GetBinaryPhaseExcel must send the same key.
            var thermoDiagramType = "BVLEDiagram";

            return await this.GetThermoDiagram(input, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Get ternary phase name(s) in sim
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation containing ternary phases
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>array of ternary phase names</returns>
        [ExportMethod("Get Ternary Phases for the simulation")]
        [MethodParameter("simulationName: string", "Name of simulation containing ternary phases")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "Returns an array of name(s) of Ternary Phases, if present in simulation. Otherwise empty array.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    tps = tdm.GetTernaryPhases(simName).Result
    for tp in tps:
        print(tp)
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var tps = tdm.GetTernaryPhases(simName).Result;
    foreach (string tp in tps) 
    {
      Console.WriteLine(tp);
    }
</code>
<para>
    Above examples assumes that Ternary Phases are already present in the example <i>ThermoDiagramSimulation</i> simulation. 
    It then queries sim for the Ternary Phases using Sim Name. Heat Curve names are printed in the output console, if present.
</para>
        ")]
        public async Task<Object> GetTernaryPhases(dynamic input)
        {
            // Same key as GetTernaryPhaseExcel uses.
            var thermoDiagramType = "TernaryPhaseDiagram";

            return await this.GetThermoDiagram(input, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Shared body of the four list methods; only the type key differs. Returns whatever string
        /// array the remote side sends, so an empty array when none exist.
        /// </summary>
        private async Task<Object> GetThermoDiagram(dynamic input, string thermoDiagramType)
        {
            // Bound at runtime: the value must convert to string, otherwise the dynamic binder
            // throws here before any remote call is made.
            string simulationName = input.simulationName;
            // Order matters: the remote "GetThermoDiagramNames" operation takes its arguments by
            // position, simulation name first, then type key.
            var parameters = new object[]
                {
                    simulationName,
                    thermoDiagramType
                };

            // apiOptions is optional for the caller; whatever is passed is filtered into a typed
            // ApiOptions before use.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // Timeout is nullable, but it is read with .Value below, so a null Timeout after
            // filtering throws InvalidOperationException before the request is sent.
            int? timeout = apiOptions.Timeout;

            // The operation name is the constant GetThermoDiagramNames; the Excel path passes its
            // operation name as a literal instead.
            Response response = await HelperDirectAccess.Execute(
                                                                "IThermoDiagramManager",
                                                                GetThermoDiagramNames,
                                                                parameters,
                                                                this.clientDataModel.ClientDataAccess,
                                                                timeout.Value)
                                                                .ConfigureAwait(false);

            // The reply is expected to be a JSON string array. As in the Excel path,
            // response.State is checked first, because a failure reply carries the server's
            // message text.
            if (!response.State.Equals(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.SUCCESS))
            {
                throw new ArgumentException(response.Value);
            }

            return Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(response.Value);
        }

        /// <summary>
        /// Get excelfor a Heat Curve for a simulaton
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation in which the hc exists
        ///     heatCurveName : Name of heat curve for which excel should be generated
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>byteArray of excel. Empty if excel is not generated</returns>
        [ExportMethod("Get excel information for a given heat Curve in a simulation")]
        [MethodParameter("simulationName: string","Name of simulation containing heat curve for which excel should be generated")]
        [MethodParameter("heatCurveName: string", "Name of heat curve for which excel should be generated")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("Uint8Array", "Returns a buffer containing excel information, for valid Heat Curve, with plot data. Otherwise, buffer with no information, if no plot data is present.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    excelByteArrayForHC = tdm.GetHeatCurveExcel(SimName,""HC1"").Result;
    output_filenameForHC = ""<PathAndNameOfExcelFileToBeSave/>"";
    with open(output_filenameForHC, 'wb') as f:
        f.write(bytearray(excelByteArrayForHC));
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var excelByteArrayForHC = tdm.GetHeatCurveExcel(SimName,""HC1"").Result; 
    File.WriteAllBytes(""<PathAndNameOfExcelFileToBeSave/>"", excelByteArrayForHC);
</code>
<para>
    Above examples assumes that Heat Curve <i>HC1</i> is already present in the example <i>ThermoDiagramSimulation</i> simulation, with valid plot data for exporting to excel.
    Then it queires for excel generation using SimName and Heat Curve. Excel file is then generated at the specified location.
</para>
        ")]
        public async Task<Object> GetHeatCurveExcel(dynamic input)
        {
            // Stays dynamic because input is dynamic; it is converted to the string parameter only
            // when GetThermoDiagramExcel is bound at runtime, so a non-string name fails at that
            // point.
            var thermoDiagramName = input.heatCurveName;
            // Must equal the key GetHeatCurves sends, so names it returns resolve here.
            var thermoDiagramType = "HeatCurve";

            // Because input is dynamic, this call is dispatched by the runtime binder rather than
            // resolved at compile time.
            return await this.GetThermoDiagramExcel(input, thermoDiagramName, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Get excelfor a Phase Envelope for a simulaton
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation in which the pe exists
        ///     phaseEnvelopeName : Name of phase Envelope for which excel should be generated
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>byteArray of excel. Empty if excel is not generated</returns>
        [ExportMethod("Get excel information for a given phase envelope in a simulation")]
        [MethodParameter("simulationName: string", "Name of simulation containing phase envelope for which excel should be generated")]
        [MethodParameter("phaseEnvelopeName: string", "Name of phase envelope for which excel should be generated")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("Uint8Array", "Returns a buffer containing excel information, for valid Phase Envelope, with plot data. Otherwise, buffer with no information, if no plot data is present.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    excelByteArrayForPE = tdm.GetPhaseEnvelopeExcel(SimName,""PE1"").Result;
    output_filenameForPE = ""<PathAndNameOfExcelFileToBeSave/>"";
    with open(output_filenameForPE, 'wb') as f:
        f.write(bytearray(excelByteArrayForPE));
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var excelByteArrayForPE = tdm.GetPhaseEnvelopeExcel(SimName,""PE1"").Result; 
    File.WriteAllBytes(""<PathAndNameOfExcelFileToBeSave/>"", excelByteArrayForPE);
</code>
<para>
    Above examples assumes that Phase Envelope <i>PE1</i> is already present in the example <i>ThermoDiagramSimulation</i> simulation, with valid plot data for exporting to excel.
    Then it queires for excel generation using SimName and Phase Envelope. Excel file is then generated at the specified location.
</para>
        ")]
        public async Task<Object> GetPhaseEnvelopeExcel(dynamic input)
        {
            // The member read is phaseEnvelopeName; a script that passes a differently named field
            // reaches the remote side without a valid diagram name.
            var thermoDiagramName = input.phaseEnvelopeName;
            // Must equal the key GetPhaseEnvelopes sends.
            var thermoDiagramType = "PhaseEnvelope";

            return await this.GetThermoDiagramExcel(input, thermoDiagramName, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Get excelfor a Binary Phase for a simulaton
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation in which the binaryphase exists
        ///     binaryphaseName : Name of binary phase for which excel should be generated
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>byteArray of excel. Empty if excel is not generated</returns>
        [ExportMethod("Get excel information for a given binary phase in a simulation")]
        [MethodParameter("simulationName: string", "Name of simulation containing binary phase for which excel should be generated")]
        [MethodParameter("binaryphaseName: string", "Name of binary phase for which excel should be generated")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("Uint8Array", "Returns a buffer containing excel information, for valid Binary Phase, with plot data. Otherwise, buffer with no information, if no plot data is present.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    excelByteArrayForBP = tdm.GetBinaryPhaseExcel(SimName,""Binary1"").Result;
    output_filenameForBP = ""<PathAndNameOfExcelFileToBeSave/>"";
    with open(output_filenameForBP, 'wb') as f:
        f.write(bytearray(excelByteArrayForBP));
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var excelByteArrayForBP = tdm.GetBinaryPhaseExcel(SimName,""Binary1"").Result; 
    File.WriteAllBytes(""<PathAndNameOfExcelFileToBeSave/>"", excelByteArrayForBP);
</code>
<para>
    Above examples assumes that Binary Phase <i>Binary1</i> is already present in the example <i>ThermoDiagramSimulation</i> simulation, with valid plot data for exporting to excel.
    Then it queires for excel generation using SimName and Binary Phase. Excel file is then generated at the specified location.
</para>
        ")]
        public async Task<Object> GetBinaryPhaseExcel(dynamic input)
        {
            // The member name is read as binaryphaseName, with a lowercase "p"; dynamic lookup on
            // most script objects is case-sensitive.
            var thermoDiagramName = input.binaryphaseName;
            // Binary phase diagrams are exported under the same "BVLEDiagram" key that
            // GetBinaryPhases lists them with.
            var thermoDiagramType = "BVLEDiagram";

            return await this.GetThermoDiagramExcel(input, thermoDiagramName, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Get excelfor a Ternary Phase for a simulaton
        /// </summary>
        /// <param name="input">
        ///     simulationName : string - Name of simulation in which the ternaryphase exists
        ///     ternaryphaseName : Name of ternary phase for which excel should be generated
        ///     apiOptions : any - Object with following optional fields:
        ///         Timeout (for the operation to complete)
        /// </param>
        /// <returns>byteArray of excel. Empty if excel is not generated</returns>
        [ExportMethod("Get excel information for a given ternary phase in a simulation")]
        [MethodParameter("simulationName: string", "Name of simulation containing ternary phase for which excel should be generated")]
        [MethodParameter("ternaryphaseName: string", "Name of ternary phase for which excel should be generated")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("Uint8Array", "Returns a buffer containing excel information, for valid Ternary Phase, with plot data. Otherwise, buffer with no information, if no plot data is present.")]
        [MethodExample(@"
[[[examplefile]]]
<code lang=""python"">
    #Example
    simName = ""ThermoDiagramSimulation""
    excelByteArrayForTP = tdm.GetTernaryPhaseExcel(SimName,""Ternary1"").Result;
    output_filenameForTP = ""<PathAndNameOfExcelFileToBeSave/>"";
    with open(output_filenameForTP, 'wb') as f:
        f.write(bytearray(excelByteArrayForTP));
</code>
<code lang=""cs"">
    //Example
    var simName = ""ThermoDiagramSimulation"";
    var excelByteArrayForTP = tdm.GetTernaryPhaseExcel(SimName,""Ternary1"").Result; 
    File.WriteAllBytes(""<PathAndNameOfExcelFileToBeSave/>"", excelByteArrayForTP);
</code>
<para>
    Above examples assumes that Ternary Phase <i>Ternary1</i> is already present in the example <i>ThermoDiagramSimulation</i> simulation, with valid plot data for exporting to excel.
    Then it queires for excel generation using SimName and Ternary Phase. Excel file is then generated at the specified location.
</para>
        ")]
        public async Task<Object> GetTernaryPhaseExcel(dynamic input)
        {
            // The member name is read as ternaryphaseName, with a lowercase "p".
            var thermoDiagramName = input.ternaryphaseName;
            // Must equal the key GetTernaryPhases sends.
            var thermoDiagramType = "TernaryPhaseDiagram";

            return await this.GetThermoDiagramExcel(input, thermoDiagramName, thermoDiagramType).ConfigureAwait(false);
        }

        /// <summary>
        /// Shared body of the four Excel methods: sends a positional request and decodes the
        /// workbook bytes from the reply.
        /// </summary>
        private async Task<Object> GetThermoDiagramExcel(dynamic input, string thermoDiagramName, string thermoDiagramType)
        {
            // Converted to string at runtime as in GetThermoDiagram; a missing or non-string value
            // throws before the request is built.
            string simulationName = input.simulationName;
            // Positional arguments for the remote "GetThermoDiagramExcel" operation: simulation,
            // then diagram name, then type key.
            var parameters = new object[]
                {
                    simulationName,
                    thermoDiagramName,
                    thermoDiagramType
                };

            // Timeout handling is the same as in GetThermoDiagram: a null Timeout after filtering
            // makes .Value throw.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int? timeout = apiOptions.Timeout;

            // The timeout is passed straight through to HelperDirectAccess.Execute.
            Response response = await HelperDirectAccess.Execute(
                                                                "IThermoDiagramManager",
                                                                "GetThermoDiagramExcel",
                                                                parameters,
                                                                this.clientDataModel.ClientDataAccess,
                                                                timeout.Value)
                                                                .ConfigureAwait(false);

            // The state must be checked before decoding, because on failure response.Value carries
            // the server's message text, not the encoded workbook.
            if (!response.State.Equals(NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.SUCCESS))
            {
                // The server's message is surfaced as the exception text, so the script caller
                // sees why the export failed.
                throw new ArgumentException(response.Value);
            }

            // Json.NET reads a JSON base64 string into byte[]: for example, the payload "AQID"
            // becomes the three bytes 1, 2, 3. A diagram with no plot data is documented to return
            // an empty buffer rather than throw.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<byte[]>(response.Value);
        }
    }
}
