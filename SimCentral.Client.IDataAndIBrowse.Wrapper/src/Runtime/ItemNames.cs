namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System;
    using System.Globalization;
    using Ixvoto.Utilities.IData;

    /// <summary>
    /// The names of monitored items as the server reads them (ObjectSyntaxMapperV2):
    /// <c>Sim::{simulation id}.{object id or name}[{element}]:{keyword}</c>, the keyword one of
    /// the server's <see cref="SupportedKeywords"/>.
    /// </summary>
    public static class ItemNames
    {
        public static string Build(long simulationId, long objectKey, string elementKey, IDataKey attributeKey)
        {
            return BuildByName(simulationId, objectKey.ToString(CultureInfo.InvariantCulture), elementKey, attributeKey);
        }

        public static string BuildByName(long simulationId, string objectName, string elementKey, IDataKey attributeKey)
        {
            var element = string.IsNullOrEmpty(elementKey) ? string.Empty : "[" + elementKey + "]";
            return string.Format(CultureInfo.InvariantCulture, "Sim::{0}.{1}{2}:{3}", simulationId, objectName, element, Keyword(attributeKey));
        }

        /// <summary>
        /// The server keyword of a client data key. The client's several value keys all read the
        /// value; its error-list keys the error list.
        /// </summary>
        public static SupportedKeywords Keyword(IDataKey key)
        {
            switch (key)
            {
                case IDataKey.VALUE:
                case IDataKey.Value:
                case IDataKey.ValueBool:
                case IDataKey.ValueEng:
                case IDataKey.ValueStr:
                case IDataKey.StaticValue:
                    return SupportedKeywords.VALUE;
                // A variable's (or its element's) solved status, as a variable answers it.
                case IDataKey.Status:
                case IDataKey.SolvedStatusReason:
                    return SupportedKeywords.SOLVEDSTATUS;
                case IDataKey.SolutionChangedTicks:
                    return SupportedKeywords.IsSolved;
                case IDataKey.Specification:
                case IDataKey.SpecSet:
                case IDataKey.VariableToSpecify:
                    return SupportedKeywords.SPECIFICATION;
                // Whether a variable's (or its element's) specification is wrong.
                case IDataKey.SpecificationError:
                    return SupportedKeywords.FIXABLEORFREEABLE;
                case IDataKey.Error:
                case IDataKey.ErrorAlert:
                // A model's error list (039 Model's ErrorMessages) is the server's ERROR of the model.
                case IDataKey.ErrorMessages:
                    return SupportedKeywords.ERROR;
                case IDataKey.Errors:
                case IDataKey.ModelErrors:
                case IDataKey.OptimizationSet_ErrorList:
                case IDataKey.OptimizationSetVariableData_ErrorList:
                case IDataKey.AttributeERRORINFO:
                // The simulation's error summary is the server's ERRORLIST of the simulation.
                case IDataKey.SimulationError:
                    return SupportedKeywords.ERRORLIST;
                case IDataKey.BadgeColor:
                    return SupportedKeywords.BADGE;
                case IDataKey.BackgroundColor:
                    return SupportedKeywords.CANVASBACKGROUNDCOLOR;
                case IDataKey.IsTrackingGlobalOff:
                    return SupportedKeywords.ISTRACKINGGLOBALOFF;
                case IDataKey.TrackingDefault:
                    return SupportedKeywords.DEFAULTVALUE;
                case IDataKey.VALUEPROFILE:
                    return SupportedKeywords.VALUEPROFILE;
                case IDataKey.HISTORYVALUE:
                    return SupportedKeywords.HISTORYVALUE;
                case IDataKey.VALUETSREAD:
                    return SupportedKeywords.VALUETSREAD;
                default:
                    return Enum.TryParse(key.ToString(), true, out SupportedKeywords keyword) ? keyword : SupportedKeywords.VALUE;
            }
        }
    }
}
