/*
 * Grants a privilege to an account through a short-lived LsaWrapper, disposed immediately after
 * the call.
 */
namespace RtsTaskCommon
{
    public static class LsaWrapperCaller
    {
        public static void AddPrivileges(string account, string privilege)
        {
            using (var lsaWrapper = new LsaWrapper())
            {
                lsaWrapper.AddPrivileges(account, privilege);
            }
        }
    }
}
