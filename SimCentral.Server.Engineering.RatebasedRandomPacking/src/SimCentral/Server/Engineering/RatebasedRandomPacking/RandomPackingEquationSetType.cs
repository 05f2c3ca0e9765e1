namespace SimCentral.Server.Engineering.RatebasedRandomPacking
{
#region

using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;
using SimSci.SimCentral.Interfaces;

#endregion

/// <summary>
/// Coefficient data of a packing type.
/// </summary>
public class CoefficientDatum
{
    /// <summary>
    /// The packing type.
    /// </summary>
    public string Type;
    /// <summary>
    /// The dp characteristic diameter.
    /// </summary>
    public double dp;
    /// <summary>
    /// The ap surface area.
    /// </summary>
    public double ap;
    /// <summary>
    /// The eps voidage fraction.
    /// </summary>
    public double eps;
    /// <summary>
    /// The sigmaC surface tension.
    /// </summary>
    public double sigmaC;
}

/// <summary>
///     Class RandomPackingEquationSetType.
///     Provides the <see cref="IExternalEquationSetType" /> for the PRI.rateBasedRandomPacking model.
/// </summary>
/// <seealso cref="SimSci.SimCentral.Interfaces.IExternalEquationSetType" />
public sealed class RandomPackingEquationSetType : IExternalEquationSetType, IDisposable
{
    /// <summary>
    /// Keyed by each Correlation's Name element. The equation set reads only the "RandomPacking"
    /// entry.
    /// </summary>
    private readonly Dictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap = new Dictionary<string, IReadOnlyList<CoefficientDatum>>();
    private string errorMsg;

    /// <summary>
    /// Initializes a new instance of the <see cref="RandomPackingEquationSetType" /> class.
    /// </summary>
    public RandomPackingEquationSetType(string xmlCoefData)
    {
        // Parse and data errors are caught inside, so the constructor completes. Callers must
        // check GetErrorInformation to learn whether the map is complete.
        LoadCoefXmlData(xmlCoefData);
    }

    /// <summary>
    ///     Creates the equation set.
    /// </summary>
    /// <param name="externalName">Name of the resource.</param>
    /// <param name="equationSet">The external equation set object.</param>
    /// <returns>Severity.</returns>
    public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
    {
        // Passes the same dictionary instance rather than a copy. Every equation set created from
        // this type shares the loaded data.
        equationSet = new RandomPackingExternalEquationSet(coefDataMap);
        return Severity.OK;
    }

    /// <summary>
    /// Gets the error information.
    /// </summary>
    public Severity GetErrorInformation(out string errorDescription)
    {
        errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;
        return string.IsNullOrEmpty(errorDescription) ? Severity.OK : Severity.Error;
    }


    /// <summary>
    ///     Disposes this instance.
    /// </summary>
    public void Dispose()
    {
    }

    /// <summary>
    /// Exposes the live dictionary. Changes made through it are seen by every equation set created
    /// afterwards.
    /// </summary>
    internal Dictionary<string, IReadOnlyList<CoefficientDatum>> CoefDataMap => coefDataMap;


    private void LoadCoefXmlData(string xmlData)
    {
        // load the xml data
        var df = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
        // XPath has no default namespace, so the document namespace must be bound to a prefix.
        // Unprefixed names would match nothing.
        var namespaceManager = new XmlNamespaceManager(new NameTable());
        namespaceManager.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        try
        {
            var xml = XElement.Parse(xmlData);
            var elements = xml.XPathSelectElements("./x:Correlation", namespaceManager);
            foreach (var element in elements)
            {
                var correlationName = (string)element.Element(df + "Name");
                var data = new List<CoefficientDatum>();
                // The list is registered before its packings are read. If a later attribute fails,
                // the map keeps a partly filled list. A duplicate or missing Name throws here and
                // ends the load, leaving only the earlier correlations.
                coefDataMap.Add(correlationName, data);
                foreach (var coefficient in element.XPathSelectElements("./x:Coefficients/x:Packing", namespaceManager))
                {
                    // A missing Type attribute gives a null Type. A missing numeric attribute
                    // throws and is caught below as a generic error.
                    var cDatum = new CoefficientDatum
                    {
                        Type = (string)coefficient.Attribute("Type"),
                        dp = (double)coefficient.Attribute("dp"),
                        ap = (double)coefficient.Attribute("ap"),
                        eps = (double)coefficient.Attribute("eps"),
                        sigmaC = (double)coefficient.Attribute("sigmaC")
                    };
                    data.Add(cDatum);
                }
            }
        }
        catch (XmlException ex)
        {
            errorMsg = string.Format(Resources.XmlParserException, ex.Message);
            ex.LogError(errorMsg);
        }
        catch (Exception ex)
        {
            errorMsg = Resources.GenericException;
            ex.LogError(errorMsg);
        }
    }

    /// <summary>
    ///     Gets the property values.
    /// </summary>
    /// <param name="name">Name of the property.</param>
    /// <param name="values">The property values.</param>
    /// <exception cref="System.NotImplementedException"></exception>
    public Severity GetPropertyValues(string name, double[] values)
    {
        throw new NotImplementedException();
    }
}
}
