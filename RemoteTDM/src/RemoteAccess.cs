/*
 * Starts a .NET Remoting server that reads a port from the command line, opens a TCP channel on it
 * and publishes six types under fixed URI names. Each type is registered as SingleCall, so every
 * remote call gets a new instance and no state carries over between calls. Requests are served
 * until Enter is pressed.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;


namespace RemoteTDM
{
	class RemoteAccess
	{
		[STAThread]
		static void Main(string[] args)
		{
			// Default port number
			int nPort = 8080;

			// The first argument containing "/p", in any case, sets the port, and any later ones
			// are ignored.
			for(int i = 0; i < args.Length; i++)
			{
				if (args[i].ToLower().IndexOf("/p") != -1)
				{
					// Parse the port number
					string szPort = args[i].Substring(args[i].IndexOf("=") + 1);
					// The port is the text after the first "=", so "/port=9000" gives 9000, and
					// text that is not a number throws here.
					nPort = Convert.ToInt32(szPort);
					// We found the right arg, we're done here
					break;
				}
			}

			Console.WriteLine("Server listening on port:" + nPort.ToString());


			// The address to listen on comes from the bindTo setting; without one, every address.
			System.Collections.IDictionary channelProps = new System.Collections.Hashtable();
			channelProps["port"] = nPort;
			if (System.Configuration.ConfigurationManager.AppSettings["bindTo"] != null)
				channelProps["bindTo"] = System.Configuration.ConfigurationManager.AppSettings["bindTo"];
			// Null sink providers leave the channel with its default formatters.
			TcpChannel channel = new TcpChannel(channelProps, null, null);
			ChannelServices.RegisterChannel(channel);
			System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(LibCfg),
				"CFGWrapper",
				System.Runtime.Remoting.WellKnownObjectMode.SingleCall);
			System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(FileAccess),
				"FILEWrapper",
				System.Runtime.Remoting.WellKnownObjectMode.SingleCall);
            System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(LMAccessWrapper),
                "LMWrapper",
                System.Runtime.Remoting.WellKnownObjectMode.SingleCall);
			System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(P2Server),
				"P2Server",
				System.Runtime.Remoting.WellKnownObjectMode.SingleCall);
			System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(P2Database),
				"P2Database",
				System.Runtime.Remoting.WellKnownObjectMode.SingleCall);
			System.Runtime.Remoting.RemotingConfiguration.RegisterWellKnownServiceType(typeof(P2DatabaseObject),
				"P2DatabaseObject",
				System.Runtime.Remoting.WellKnownObjectMode.SingleCall);

            Console.WriteLine("Press the enter key to exit...");
            // Main must not return before this, because ending the process closes the channel.
            Console.ReadLine();
		}
	}
}
