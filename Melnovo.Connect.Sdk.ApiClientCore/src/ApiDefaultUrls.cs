/*
 * Default base addresses for each cloud service API. Every property builds a new Uri on each read,
 * so callers never share one instance. Most addresses end in a slash, so relative paths resolved
 * against them append under the version segment.
 */
using System;

namespace Melnovo.Connect.Sdk.ApiClientCore
{
    public static class ApiDefaultUrls
    {
        public static Uri AccountManagementUrl => new Uri(@"https://services.cloudhub.example/am/v1/");
        public static Uri SolutionStoreUrl => new Uri(@"https://api.cloudhub.example/scm/v1/");
        public static Uri UserAccessManagementUrl => new Uri(@"https://services.cloudhub.example/uam/v1/");
        public static Uri AssetsUrl => new Uri(@"https://api.cloudhub.example/assets/v1/");
        public static Uri CreditsUrl => new Uri(@"https://services.cloudhub.example/credits/v1");
        public static Uri UsageUrl => new Uri(@"https://services.cloudhub.example/usage/v1/");
        public static Uri AuthenticationManagementUrl => new Uri(@"https://services.cloudhub.example/authm/v1/");
        public static Uri CommunitiesUrl => new Uri(@"https://services.cloudhub.example/comm/v1/");
    }
}
