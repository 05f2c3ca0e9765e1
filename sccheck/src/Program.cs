/*
 * Checks whether the local simulation client's session service answers, and writes the outcome to
 * a log file. Main finds this assembly's directory, then CheckLick reads the service address from
 * the client's exe.config, and LicenseConnect expands that address, picks a named-pipe or TCP
 * binding and calls Ping once. Each step reports failure as a message string and success as an
 * empty string, which Main turns into the log text and the exit code. The log starts with a GUID
 * built from the system tick count.
 */
using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Xml;

namespace sccheck
{
    internal class Program
    {
        private static class ValueUtilities
        {
            /// <summary>
            /// The value is int.MaxValue, the largest Int32, and it sets every buffer, message and
            /// reader quota size below.
            /// </summary>
            public const int OneMegabyte = 2147483647;
        }

        private const string KeyStandaloneSimSessionAddress = "StandaloneSimSessionAddress";
        private const string SimCentralClientDesktopUiExeConfig = "SimCentral.Client.DesktopUI.exe.config";
        private const string NativeProductName = "MELNOVO Process Simulation";

        /// <summary>
        /// Windows API giving the milliseconds since the system started, as an unsigned 64-bit
        /// count that does not wrap the way GetTickCount does.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", EntryPoint = "GetTickCount64")]
        [System.Runtime.InteropServices.DefaultDllImportSearchPaths(System.Runtime.InteropServices.DllImportSearchPath.UserDirectories)]
        private static extern ulong GetTickCount64();

        /// <summary>
        /// Exit codes are 201 when the assembly directory cannot be found, 202 when the log cannot
        /// be written for lack of access, 299 when the check failed, and 0 on success.
        /// </summary>
        private static int Main(string[] args)
        {
            var thisDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (thisDirectory == null)
            {
                return 201;
            }

            var licenseCheckResult = CheckLick(thisDirectory);
            // An empty result is the only success signal, so the log's second line stays empty
            // when the check passes.
            var licensed = string.IsNullOrEmpty(licenseCheckResult);
            if (!licensed)
            {
                // Environment.NewLine ("\r\n" on Windows) is replaced before lone "\n"; the other
                // order would leave stray "\r" characters. Either way the error message stays on
                // the log's second line.
                licenseCheckResult = "Error: " + licenseCheckResult
                    .Replace(Environment.NewLine, " ")
                    .Replace("\n", " ");
            }

            // Only the first argument is used, as the log path; any further arguments are ignored.
            var outputPath = args.Length == 0
                                 ? Path.Combine(thisDirectory, "sccheck_log.txt")
                                 : args[0];
            var guid = GetTickCountAsGuid();

            try
            {
                // Other I/O exceptions from this write are not caught and leave Main unhandled.
                File.WriteAllText(outputPath, guid + Environment.NewLine + licenseCheckResult);
            }
            catch (UnauthorizedAccessException) // We don't expect this to happen, but catch it just in case...
            {
                return 202;
            }

            return licensed ? 0 : 299;
        }

        /// <summary>
        /// Returns an empty string when the service answered, otherwise a readable reason; any
        /// exception, such as a missing or malformed config file, becomes its message.
        /// </summary>
        private static string CheckLick(string dir)
        {
            try
            {
                // find our configuration file in the client folder.
                var exeConfigFileName = Path.GetFullPath(Path.Combine(dir, "..", "..", "Client", SimCentralClientDesktopUiExeConfig));

                // open the configuration file for reading and get the appsetting corresponding to the standalone address
                var configMap = new ExeConfigurationFileMap { ExeConfigFilename = exeConfigFileName };
                var configuration = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
                var appSetting = configuration.AppSettings.Settings[KeyStandaloneSimSessionAddress];
                var standaloneSimSessionAddressUnexpanded = appSetting == null ? null : appSetting.Value;

                if (appSetting == null)
                {
                    // Placeholders are out of argument order: {2} is the product name, {0} the key
                    // and {1} the config path.
                    return string.Format(CultureInfo.InvariantCulture, "Could not locate {2} Client.  Could not get key '{0}' from file '{1}'",
                                         KeyStandaloneSimSessionAddress,
                                         exeConfigFileName,
                                         NativeProductName);
                }

                // ask client licensing process to verify that this machine should have us...
                return LicenseConnect(standaloneSimSessionAddressUnexpanded);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static string LicenseConnect(string standaloneSimSessionAddressUnexpanded)
        {
            try
            {
                // The address in the config may contain %SIMCENTRAL_INSTANCE%; defaulting it to
                // ".", and only for this process, lets the expansion below produce a path when the
                // variable is not set.
                string envVal = Environment.GetEnvironmentVariable("SIMCENTRAL_INSTANCE", EnvironmentVariableTarget.Process);
                if (envVal == null)
                {
                    Environment.SetEnvironmentVariable("SIMCENTRAL_INSTANCE", "..", EnvironmentVariableTarget.Process);
                }

                var standaloneSimSessionAddress = Environment.ExpandEnvironmentVariables(standaloneSimSessionAddressUnexpanded);
                var clientLicenseAddress = standaloneSimSessionAddress;
                // Any address containing "net.pipe" gets the named-pipe binding; every other
                // address, such as net.tcp, gets the TCP binding.
                System.ServiceModel.Channels.Binding binding = clientLicenseAddress.Contains("net.pipe")
                                  ? (System.ServiceModel.Channels.Binding)NetNamedPipeBinding
                                  : NetTcpBinding;
                var factory = new ChannelFactory<ISimSession>(binding, clientLicenseAddress);
                var ping = factory.CreateChannel();
                // The reply is ignored; reaching the service without an exception is what counts
                // as success.
                ping.Ping("{}");

                return string.Empty;
            }
            catch (EndpointNotFoundException)
            {
                // EndpointNotFoundException means nothing listens at the address, which is
                // reported as the product not running.
                return string.Format(CultureInfo.InvariantCulture, "{0} not started", NativeProductName);
            }
            catch (FaultException ex)
            {
                // A FaultException, or any typed FaultException derived from it, carries the
                // service's own message, which is passed through unchanged.
                return ex.Message;
            }
            catch (Exception ex)
            {
                return "Unknown error: " + ex.Message;
            }
        }

        /// <summary>
        /// A new binding is built on each access, with transport security off and TCP port sharing
        /// on.
        /// </summary>
        private static NetTcpBinding NetTcpBinding
        {
            get
            {
                return new NetTcpBinding
                {
                    MaxBufferSize = ValueUtilities.OneMegabyte,
                    MaxReceivedMessageSize = ValueUtilities.OneMegabyte,
                    ReaderQuotas = ReaderQuotas,
                    PortSharingEnabled = true,
                    Security = new NetTcpSecurity()
                    {
                        Mode = SecurityMode.None
                    }
                };
            }
        }

        private static NetNamedPipeBinding NetNamedPipeBinding
        {
            get
            {
                return new NetNamedPipeBinding
                {
                    MaxBufferSize = ValueUtilities.OneMegabyte,
                    MaxReceivedMessageSize = ValueUtilities.OneMegabyte,
                    ReaderQuotas = ReaderQuotas,
                    Security = new NetNamedPipeSecurity()
                    {
                        Mode = NetNamedPipeSecurityMode.None
                    }
                };
            }
        }

        /// <summary>
        /// MaxDepth caps XML nesting at 32 levels; every other quota uses the shared maximum.
        /// </summary>
        private static XmlDictionaryReaderQuotas ReaderQuotas
        {
            get
            {
                return new XmlDictionaryReaderQuotas()
                {
                    MaxDepth = 32,
                    MaxStringContentLength = ValueUtilities.OneMegabyte,
                    MaxArrayLength = ValueUtilities.OneMegabyte,
                    MaxBytesPerRead = ValueUtilities.OneMegabyte,
                    MaxNameTableCharCount = ValueUtilities.OneMegabyte
                };
            }
        }

        /// <summary>
        /// The first 8 bytes hold the tick count in little-endian order and the last 8 hold it XOR
        /// a constant. For a tick count of 258 (0x102), bytes 0 and 1 are 0x02 and 0x01, so the
        /// GUID begins "00000102-0000-0000-".
        /// </summary>
        private static string GetTickCountAsGuid()
        {
            byte[] guidBytes = new byte[16];

            ulong tickcount = GetTickCount64();
            ulong xorMask = tickcount ^ 0x7FFF_FFFF_FFFF_FFE7;
            ulong tcInt = tickcount;
            for (int index = 0; index < 8; index++)
            {
                guidBytes[index] = (byte)(tcInt & 0xFF);
                tcInt >>= 8;
            }

            tcInt = xorMask;
            for (int index = 8; index < 16; index++)
            {
                guidBytes[index] = (byte)(tcInt & 0xFF);
                tcInt >>= 8;
            }

            var g = new Guid(guidBytes);
            // Guid.ToString() gives the hyphenated form without braces, so they are added here.
            return "{" + g.ToString() + "}";
        }
    }
}
