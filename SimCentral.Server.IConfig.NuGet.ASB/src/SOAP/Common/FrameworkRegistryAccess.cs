/*
 * Builds registry paths under HKEY_LOCAL_MACHINE for a named solution and reads single registry
 * values into VariantValue objects. The static properties nest to form the path: ArchestrAPath
 * adds the optional Wow6432Node layer, RegistryPath adds the services node, and the instance
 * properties add SolutionName and NodeRegistration. The SolutionName must be set, by constructor
 * or property, before the instance paths are used. ReadRegistryKeyValue takes any key path, such
 * as one of these, and returns null on failure instead of throwing.
 */
using System;
using SimCentral.Server.IConfig.NuGet.ASB.Common;
using System.Diagnostics;

using Microsoft.Win32;
using System.Security;
using System.IO;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common
{
    public class FrameworkRegistryAccess
    {
        private String solutionNameField;

        public String SolutionName
        {
            get
            {
                return solutionNameField;
            }

            set
            {
                solutionNameField = value;
            }
        }

        public FrameworkRegistryAccess()
        { }

        public FrameworkRegistryAccess(string solutionName)
        {
            solutionNameField = solutionName;
        }
        
        /// <summary>
        /// Only a 64-bit process gets the Wow6432Node segment, so the paths point into the 32-bit
        /// registry view.
        /// </summary>
        public static string Wow64OptionalLayer
        {
            get 
            {
                if (!Environment.Is64BitProcess) return ""; 
                return @"Wow6432Node\"; 
            }
        }
   
        public static string ArchestrAPath
        {
            get
            {
                return @"SOFTWARE\" + Wow64OptionalLayer + @"ArchestrA\";
            }
        }

        public static String RegistryPath
        {
            get
            {
                return ArchestrAPath + @"ArchestrAServices\";
            }
        }

        /// <summary>
        /// The result ends in a backslash, so suffixes can be appended directly. For example, with
        /// SolutionName "X" in a 64-bit process, ASBSolutionNodeRegistrationPath is
        /// SOFTWARE\Wow6432Node\ArchestrA\ArchestrAServices\X\NodeRegistration\. A null
        /// SolutionName concatenates as empty, which leaves a double backslash.
        /// </summary>
        public string ASBSolutionPath
        {
            get
            {
                return RegistryPath + SolutionName + @"\";
            }
        }

        public string ASBSolutionNodeRegistrationPath
        {
            get
            {
                return ASBSolutionPath + @"NodeRegistration\";
            }
        }

        /// <summary>
        /// Opens keyPath read-only under HKEY_LOCAL_MACHINE and maps the value's registry kind to a
        /// VariantValue data type. Every exception is traced and swallowed, so callers must check
        /// for a null result.
        /// </summary>
        public VariantValue ReadRegistryKeyValue(String keyPath, String valueName)
        {
            VariantValue value = null;

            try
            {
                // OpenSubKey gives null for a missing key, and the following call then throws, so
                // that case ends in the general catch.
                using (RegistryKey descendant = Registry.LocalMachine.OpenSubKey(keyPath))
                {
                    // The value is fetched before its kind, and GetValueKind throws IOException
                    // when the value name is absent.
                    object retval = descendant.GetValue(valueName);

                    switch (descendant.GetValueKind(valueName))
                    {
                        case RegistryValueKind.Binary:
                            value = new VariantValue() { DataType = VariantValueDataType.TypeBase64Binary, Item = retval };
                            break;
                        case RegistryValueKind.DWord:
                            value = new VariantValue() { DataType = VariantValueDataType.TypeInt, Item = retval };
                            break;
                        // An ExpandString is stored as returned by GetValue, which expands
                        // environment variables by default.
                        case RegistryValueKind.ExpandString:
                            value = new VariantValue() { DataType = VariantValueDataType.TypeString, Item = retval };
                            break;
                        case RegistryValueKind.String:
                            value = new VariantValue() { DataType = VariantValueDataType.TypeString, Item = retval };
                            break;
                        default:
                            // Other kinds, such as QWord or MultiString, are reduced to their
                            // ToString text.
                            value = new VariantValue() { DataType = VariantValueDataType.TypeString, Item = retval.ToString() };
                            break;
                    }
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // Every catch uses the same error level and event id, and only the message text
                // differs.
                ServiceTrace.DiagException.TraceEvent(TraceEventType.Error, 105, "Not authorized to access registry key {0}\\{1}: {2}", keyPath, valueName, e.Message);
            }
            catch (SecurityException e)
            {
                ServiceTrace.DiagException.TraceEvent(TraceEventType.Error, 105, "Security error while attempting to access registry key {0}\\{1}: {2}", keyPath, valueName, e.Message);
            }
            catch (IOException e)
            {
                ServiceTrace.DiagException.TraceEvent(TraceEventType.Error, 105, "IO error while attempting to access registry key {0}\\{1}: {2}", keyPath, valueName, e.Message);
            }
            catch (ObjectDisposedException e)
            {
                ServiceTrace.DiagException.TraceEvent(TraceEventType.Error, 105, "Object disposed error while attempting to access registry key {0}\\{1}: {2}", keyPath, valueName, e.Message);
            }
            catch (Exception e)
            {
                ServiceTrace.DiagException.TraceEvent(TraceEventType.Error, 105, "General error while attempting to access registry key {0}\\{1}: {2}", keyPath, valueName, e.Message);
            }
            // The value stays null when any exception was caught.
            return value;
        }
    }
}
