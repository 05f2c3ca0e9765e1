/*
 * Delegate type for any void method taking a single string message.
 */
namespace RegressCtlLib
{
    public delegate void RunDelegate(string message);
}
