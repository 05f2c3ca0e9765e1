/*
 * Turns each Fail or WriteLine(string) call into a thrown DataBindingException, so the trace
 * output it receives surfaces as an exception. The two-argument Fail joins the message and the
 * detail with a line break.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace SimCentral.Client.Shared.Utilities;

public class PresentationLoggingTraceListener : DefaultTraceListener
{
    static readonly String NewLine = Environment.NewLine;

    public override void Fail(string message)
    {
        throw new DataBindingException(message);
    }

    public override void Fail(String message, String detailMessage)
    {
        throw new DataBindingException(message + NewLine + detailMessage);
    }

    public override void WriteLine(String message)
    {
        throw new DataBindingException(message);
    }
}
