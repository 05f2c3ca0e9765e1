// Runs the Account Management API stand-in until the process is stopped (see AccountManagementApi.cs).
// Arguments: --authority URL --client ID:SECRET [--port N] [--region LABEL:VALUE:LEGACY ...] [--account NAME[:ICONFILE] ...]
using System;
using System.IO;
using System.Linq;
using System.Threading;

namespace ConnectStubs
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string Arg(string name) => Enumerable.Range(0, args.Length - 1).Where(i => args[i] == name).Select(i => args[i + 1]).FirstOrDefault();

            var client = (Arg("--client") ?? string.Empty).Split(new[] { ':' }, 2);
            using (var api = new AccountManagementApi(Arg("--authority"), client[0], client.Length > 1 ? client[1] : null, int.Parse(Arg("--port") ?? "0")))
            {
                for (var i = 0; i + 1 < args.Length; i++)
                {
                    if (args[i] == "--region")
                    {
                        var region = args[i + 1].Split(':');
                        api.AddRegion(region[0], region.ElementAtOrDefault(1), region.ElementAtOrDefault(2));
                    }
                    else if (args[i] == "--account")
                    {
                        var account = args[i + 1].Split(new[] { ':' }, 2);
                        var id = api.AddAccount(account[0]);
                        if (account.Length > 1)
                        {
                            api.SetIcon(id, File.ReadAllBytes(account[1]));
                        }
                    }
                }

                Console.WriteLine("Account Management API listening at " + api.BaseAddress);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
