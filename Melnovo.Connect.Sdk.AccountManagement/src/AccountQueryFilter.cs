/*
 * Carries optional criteria for listing accounts; GetAccountQueryPath turns each field into a
 * query parameter, and each list overload handles Ids on its own.
 */
using System.Collections.Generic;

namespace Melnovo.Connect.Sdk.AccountManagement
{
    public class AccountQueryFilter
    {
        public IEnumerable<string> Ids { get; set; }

        public string Connection { get; set; }

        public string Name { get; set; }

        public bool? IncludePersonal { get; set; }

        public string Number { get; set; }

        public string GlobalCompanyId { get; set; }

        public string Manager { get; set; }

        public string Domain { get; set; }
    }
}
