using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Answers the modal dialogs a handler opens: each dialog's caption and text (a message box's
/// message) is recorded in Seen, then the handler given fills it in and closes it; without a
/// handler, or when it declines, the dialog is closed with OK.
/// </summary>
static class Dialogs
{
    private static readonly Timer timer = new Timer { Interval = 50 };
    private static Func<Form, bool> handler;
    public static readonly List<string> Seen = new List<string>();

    static Dialogs()
    {
        timer.Tick += Tick;
    }

    public static void Answer(Func<Form, bool> answer = null)
    {
        handler = answer;
        Seen.Clear();
        timer.Start();
    }

    public static void Stop()
    {
        timer.Stop();
        handler = null;
    }

    private static void Tick(object sender, EventArgs e)
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
        {
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            Seen.Add(f.Text + ": " + (text == null ? "" : text.GetValue(f)));
            if (handler == null || !handler(f))
                f.DialogResult = DialogResult.OK;
        }
    }
}
