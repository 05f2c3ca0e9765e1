/*
 * Unpacks a dynamic request into a library name, a fluid name, a timeout and the component names
 * with their NBP, SPGR and MW values, turning a single component given as a string into
 * one-element arrays.
 */
using System;
using SimCentral.Services;
using SimCentral.Scripting.Interface;
using NextGenServices.Proxy.ISimSessionServiceReference;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class LibraryManager : IHelper
    {
        private static void GetPetroComponentParameters(dynamic input, out string libName, out string fluidName, out dynamic componentNames, out dynamic nbpValues, out dynamic spgrValues, out dynamic mwValues, out int timeout)
        {
            libName = (string)input.libName;
            fluidName = (string)input.fluidName;
            componentNames = input.componentName;
            nbpValues = input.NBP;
            spgrValues = input.SPGR;
            mwValues = input.MW;

            // A string name means one component, so each value is wrapped in a one-element array;
            // for example, componentName "X" with NBP 350 gives ["X"] and [350.0].
            if (componentNames != null && (componentNames.GetType().Name == "String"))
            {
                string[] cs = new string[1]; 
                cs[0] = input.componentName;
                componentNames = cs;
                double[] dNBP= new double[1];
                dNBP[0] = input.NBP;
                nbpValues = dNBP;
                double[] dSPGR = new double[1];
                dSPGR[0] = input.SPGR;
                spgrValues = dSPGR;
                double[] dMW = new double[1];
                dMW[0] = input.MW;
                mwValues = dMW;
            }
            else
            {
                // In any other case, each non-null collection is converted on its own with
                // SystemHelper.ConvertToNetArray, and a null input stays null.
                if (componentNames != null)
                    componentNames = SystemHelper.ConvertToNetArray<string>(componentNames);
                if (nbpValues != null)
                    nbpValues = SystemHelper.ConvertToNetArray<double>(nbpValues);
                if (spgrValues != null)
                    spgrValues = SystemHelper.ConvertToNetArray<double>(spgrValues);
                if (mwValues != null)
                    mwValues = SystemHelper.ConvertToNetArray<double>(mwValues);
            }
            // The timeout is read through Timeout.Value from the options that
            // ApiOptionsSupport.Filter returns.
            ApiOptions opts = ApiOptionsSupport.Filter(input.apiOptions);
            timeout = opts.Timeout.Value;
        }
    }
}
