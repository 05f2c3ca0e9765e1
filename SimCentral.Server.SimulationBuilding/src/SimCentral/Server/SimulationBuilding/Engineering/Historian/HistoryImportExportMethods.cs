/*
 * Serialises a history sample collection into an XML History element whose single Data child holds
 * CSV text in a CDATA section. The first row is "t" followed by the point names, and each sample
 * then becomes one comma-separated line. Missing names or samples, or an empty name list, give
 * null instead of an element. The text is built in a pooled StringBuilder that is returned to the
 * pool once the final string is taken.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract;
using ISimulationManager = NextGenServices.Contract.ISimSessionService;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    public static class HistoryImportExportMethods
    {
        public static XElement AssembleHistoryXmlMsg(SimSampleDataCollection dataHistory, XNamespace ns)
        {
            // Callers must handle a null result, which also occurs when there are point names but
            // no sample list.
            if (dataHistory.PointNames == null || dataHistory.Samples == null || dataHistory.PointNames.Count == 0)
                return null;

            XElement history = new XElement(ns + "History");
            PooledStringBuilder pb = PooledStringBuilder.GetInstance();
            StringBuilder historyAsXml = pb.Builder;
            historyAsXml.Append("t,");
            var pointNames = dataHistory.PointNames.ToList();
            // The loop stops one short so the last name is written without a trailing comma: names
            // A and B give the header "t,A,B".
            for (var i = 0; i < pointNames.Count - 1; i++)
            {
                historyAsXml.Append(pointNames[i]);
                historyAsXml.Append(",");
            }

            historyAsXml.Append(pointNames[pointNames.Count - 1]);
            historyAsXml.AppendLine(string.Empty);

            foreach (var sample in dataHistory.Samples)
            {
                // The value count comes from each sample itself and is not checked against the
                // header; each sample needs at least one value, since the last is read at len - 1.
                int len = sample.Count;
                for (var i = 0; i < len - 1; i++)
                {
                    // NaN is written as an empty field. Other values use
                    // the invariant culture, so the decimal separator is always a period.
                    if (double.IsNaN(sample[i]))
                        historyAsXml.Append(string.Empty);
                    else
                        historyAsXml.Append(sample[i].ToString(CultureInfo.InvariantCulture));
                    historyAsXml.Append(",");
                }

                // The last value is written like the others but is followed by a line break
                // instead of a comma, so a sample of 0.5, NaN and 2 gives "0.5,,2".
                if (double.IsNaN(sample[len - 1]))
                    historyAsXml.Append(string.Empty);
                else
                    historyAsXml.Append(sample[len - 1].ToString(CultureInfo.InvariantCulture));
                historyAsXml.AppendLine(string.Empty);
            }

            // ToStringAndFree releases the pooled builder, so neither pb nor historyAsXml may be
            // used after this point.
            var xElement = new XElement(
                ns + "Data",
                new XCData(pb.ToStringAndFree()));
            history.Add(xElement);

            return history;
        }
    }
}
