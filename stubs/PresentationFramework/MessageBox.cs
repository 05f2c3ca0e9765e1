// Stand-in for WPF's PresentationFramework (the message box's enums, with WPF's values), not
// available under Mono: the types in the signatures of the client's message service
// (IDisplayMessageService), so that the shell's start-up parts load in the tests here.
namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4
    }

    public enum MessageBoxImage
    {
        None = 0,
        Hand = 16,
        Error = 16,
        Question = 32,
        Exclamation = 48,
        Asterisk = 64
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
