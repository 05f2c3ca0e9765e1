/*
 * Delegate type for any void method that receives one text string.
 */
namespace RegressCtlLib
{
    public delegate void SetTextCallback(string text);
}
