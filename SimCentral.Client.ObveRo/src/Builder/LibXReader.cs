/*
 * Loads .libx XML library files from one folder the first time each is needed and answers two
 * lookups against them: the component names of a fluid, and a model's default fluid type prefixed
 * with the library name. Each instance caches the parsed roots and both kinds of lookup result, so
 * every file is read once and repeated lookups skip the XPath queries. All queries resolve the x
 * prefix through one shared namespace manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;

namespace SimCentral.Client.ObveRo.Builder;

public class LibXReader
{
    /// <summary>
    /// Parsed root elements keyed by library name; GetLibraryRoot fills this lazily and never
    /// removes entries.
    /// </summary>
    private readonly IDictionary<string, XElement> libraryRoots;
    private readonly XmlNamespaceManager ns;
    private readonly string librariesFolder;

    /// <summary>
    /// Keys have the form library:fluid here and library:model below and are compared ignoring
    /// case; empty lists and null results are cached too, so a miss is not queried again.
    /// </summary>
    private readonly IDictionary<string, IReadOnlyList<string>> fluidCache = new Dictionary<string, IReadOnlyList<string>>(StringComparer.InvariantCultureIgnoreCase);
    private readonly IDictionary<string, string?> modelDefaultFluidTypeCache = new Dictionary<string, string?>(StringComparer.InvariantCultureIgnoreCase);

    private const string LibraryExtension = ".libx";

    /// <summary>
    /// Instantiate the reader for the XML libraries
    /// </summary>
    /// <param name="librariesFolderPath">Path of the disk where the library '.libx' are located</param>
    public LibXReader(string librariesFolderPath)
    {
        librariesFolder = librariesFolderPath;
        libraryRoots = new Dictionary<string, XElement>();
        ns = new XmlNamespaceManager(new NameTable());
        // Every XPath query uses the x prefix, so library elements match only when they are in
        // this namespace.
        ns.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
    }

    private XElement GetLibraryRoot(string library)
    {
        if (libraryRoots.TryGetValue(library, out var doc))
        {
            return doc;
        }

        // For library Process this loads Process.libx from the folder; a missing or malformed file
        // throws from XDocument.Load before anything is cached, so the next call tries again.
        string libraryPath = Path.Combine(librariesFolder, library + LibraryExtension);
        var document = XDocument.Load(libraryPath);
        var root = document.Root;
        libraryRoots.Add(library, root);
        return root;
    }

    /// <summary>
    /// Get the fluid list
    /// </summary>
    /// <param name="library">Library's name</param>
    /// <param name="fluid">Fluid name</param>
    /// <returns>Name of components to an specified lib and given fluid</returns>
    public IReadOnlyList<string> GetComponentList(string library, string fluid)
    {
        string cacheKey = library + ":" + fluid;
        //Use cache to improve performance
        if (fluidCache.TryGetValue(cacheKey, out var result))
        {
            return result;
        }

        XElement root = GetLibraryRoot(library);
        // Picks the first Fluid that has any Type child whose text equals the fluid name exactly;
        // when none matches, the loop below runs over nothing and an empty list is returned.
        var selectedFluid = root.XPathSelectElements("./x:Fluid", ns)
            .FirstOrDefault(f => f.XPathSelectElements("./x:Type", ns).Any(t => t.Value == fluid));
        List<string> list = [];
        foreach (var component in selectedFluid?.XPathSelectElements("./x:Components/x:Component", ns) ?? Enumerable.Empty<XElement>())
        {
            string name = (component.XPathSelectElement("./x:Name", ns)).Value;
            list.Add(name);
        }

        fluidCache[cacheKey] = list;
        return list;
    }

    public string? GetDefaultFluidTypeFromModel(string library, string model)
    {
        string cacheKey = library + ":" + model;
        //Use cache to improve performance
        if (modelDefaultFluidTypeCache.TryGetValue(cacheKey, out var result))
        {
            return result;
        }

        XElement root = GetLibraryRoot(library);
        var selectedModel = root.XPathSelectElements("./x:Model", ns)
            .FirstOrDefault(m => m.XPathSelectElements("./x:Type", ns).Any(t => t.Value == model));
        if (selectedModel == null)
        {
            modelDefaultFluidTypeCache[cacheKey] = null;
            return null;
        }

        // Null is returned and cached when the model, its FluidType parameter or its Default
        // element is missing, or when the default text is empty; otherwise library Process with
        // default Water gives Process.Water.
        var parameter = selectedModel.XPathSelectElement("./x:Parameters/x:Parameter[x:Name='FluidType']", ns);
        string? value = null;
        if (parameter != null)
        {
            var defaultElement = parameter.XPathSelectElement("./x:Default", ns);
            if (defaultElement != null)
            {
                value = defaultElement.Value;
            }
        }

        string? modelOutput = null;
        if (!string.IsNullOrEmpty(value))
        {
            modelOutput = library + "." + value;
        }

        modelDefaultFluidTypeCache[cacheKey] = modelOutput;
        return modelOutput;
    }
}
