namespace Ixvoto.Utilities.Utilities
{
    public static class Helper
    {
    }
}
