// Runs the identity provider stand-in until the process is stopped (see IdentityProvider.cs).
// Arguments: [--port N] --client ID:SECRET ... --user EMAIL ...
using System;

namespace ConnectStubs
{
    /// <summary>
    /// Reads --port before building the provider, registers the --client and --user pairs, prints
    /// the authority, then blocks the thread forever.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var port = 0;
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
            }

            using (var provider = new IdentityProvider(port))
            {
                for (var i = 0; i + 1 < args.Length; i += 2)
                {
                    if (args[i] == "--client")
                    {
                        var pair = args[i + 1].Split(new[] { ':' }, 2);
                        provider.AddClient(pair[0], pair.Length > 1 ? pair[1] : null);
                    }
                    else if (args[i] == "--user")
                    {
                        provider.AddUser(args[i + 1], args[i + 1]);
                    }
                }

                Console.WriteLine("Identity provider listening at " + provider.Authority);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }
    }
}
