/*
 * Turns a model's full model type name into one lowercase token with no separators, for use as a
 * web-style key.
 */
namespace SimCentral.Client.Test.API.Diagram
{
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO.Compression;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Web;
    using System.Windows;
    using System.Windows.Ink;
    using NextGenServices.Proxy.ISimSessionService;
    using Newtonsoft.Json;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.DataServices.RunTime;
    using SimCentral.Client.DataServices.RunTime.Core;
    using SimCentral.Client.Diagrams.Controls;
    using SimCentral.Client.Diagrams.UiModel;
    using SimCentral.Client.Diagrams.UiModel.Contracts;
    using SimCentral.Client.Diagrams.UiModel.Graphs;
    using SimCentral.Client.Diagrams.UiModel.Simulation;
    using SimCentral.Client.Diagrams.UiModel.SimObject;
    using SimCentral.Client.Diagrams.ViewModel.Graphs;
    using SimCentral.Client.Diagrams.ViewModel.Simulation;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.DataServices.RunTime;
    using SimCentral.Client.DataServices.RunTime.Core;
    using SimCentral.Client.IDataAndIBrowse.Wrapper;
    using SimCentral.Client.Utilities;
    using SimCentral.Core.QueryResults;
    using SimCentral.Scripting.Interface;
    using SimCentral.UIModel.FindAndReplaceServices;
    using SimCentral.UIModel;
    using SimCentral.UIModel.Simulation;
    using SimCentral.UIModel.SimObject;

    /// <summary>
    /// Holds only this extension method, so it keeps no state between calls.
    /// </summary>
    internal static class WebHelper
    {
        /// <summary>
        /// The model must also implement ISimObject: the explicit cast throws InvalidCastException
        /// otherwise, and a null model throws NullReferenceException when FullModelType is read.
        /// </summary>
        public static string FullModelTypeWeb(this SimCentral.Client.DataServices.Interfaces.IModel model)
        {
            // For example, "Pkg:Lib.Pump" becomes "pkglibpump". Lowering with the invariant
            // culture gives the same result whatever the thread's culture. Because separators are
            // dropped, "A:B.C" and "AB.C" give the same token.
            return ((SimCentral.Client.DataServices.Interfaces.ISimObject)model).FullModelType.Replace(":", string.Empty).Replace(".", string.Empty).ToLower(CultureInfo.InvariantCulture);
        }
    }
}
