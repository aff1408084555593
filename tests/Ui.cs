using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Message = Microsoft.WindowsCE.Forms.Message;
using MessageWindow = Microsoft.WindowsCE.Forms.MessageWindow;
using Microsoft.WindowsMobile.Telephony;
using Velrevik.MobileAssistant.Combox;
using Velrevik.MobileAssistant.Controls;

/// <summary>
/// Runs a ComboxForm as Program.Main joins it: window messages come from the platform or are
/// posted through MessageWindow, menus are clicked, and dialogs are answered when they show.
/// </summary>
public abstract class ComboxTest : IDisposable
{
    public const string Number = "+41860791234567";
    public const int WM_SIZE = 0x0005, WM_ACTIVATE = 0x0006, WM_KEYUP = 0x0101, WM_CHAR = 0x0102;

    protected static readonly RegistryKey Vmail = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Vmail");
    protected static readonly RegistryKey Stored = Registry.CurrentUser.CreateSubKey(@"Software\Velrevik\Combox");
    private readonly TextWriter standardError = Console.Error;
    protected readonly StringWriter err = new StringWriter();
    protected ComboxForm form;

    /// <summary>A stored number and service, no SIM (its record reads as zeros, as stored), no call talking.</summary>
    protected ComboxTest()
    {
        new Phone().Talk("0\0", false);
        Console.SetError(err);
        Vmail.SetValue("PhoneNumber1", Number);
        Stored.SetValue("Imsi", new byte[9], RegistryValueKind.Binary);
        Stored.SetValue("Pro", true);
        Environment.SetEnvironmentVariable("SIM_IMSI", null);
    }

    public void Dispose()
    {
        foreach (System.Windows.Forms.Timer timer in waiting)
            timer.Dispose();
        waiting.Clear();
        if (form != null && !form.IsDisposed)
        {
            form.Close();
            form.Dispose();
        }
        Pump(100);
        Console.SetError(standardError);
    }

    protected int Dialled
    {
        get { return err.ToString().Split(new string[] { "Talk " + Number }, StringSplitOptions.None).Length - 1; }
    }

    /// <summary>Runs Combox.exe (Program.Main) as its own process.</summary>
    protected static Process Run(string args)
    {
        ProcessStartInfo info = new ProcessStartInfo("mono", "Combox.exe " + args);
        info.UseShellExecute = false;
        info.RedirectStandardError = true;
        return Process.Start(info);
    }

    protected ComboxForm Start(params string[] args)
    {
        form = new ComboxForm(args);
        form.Show();
        return form;
    }

    /// <summary>Starts, dials on the first activation, and attaches on the next one, the call talking.</summary>
    protected ComboxForm StartAttached()
    {
        Start();
        Assert(Pump(() => Dialled == 1), "dialled");
        Post(form, WM_ACTIVATE, 1, 0);
        Pump(300);
        return form;
    }

    protected ComboxButton Key(string name)
    {
        return (ComboxButton)form.Controls[name];
    }

    protected string[] Labels()
    {
        string[] labels = new string[12];
        string[] names = { "button1", "button2", "button3", "button4", "button5", "button6", "button7", "button8", "button9", "buttonA", "button0", "buttonB" };
        for (int i = 0; i < 12; i++)
            labels[i] = Key(names[i]).Text;
        return labels;
    }

    /// <summary>The labels of one of the keypad's menus, as ComboxForm holds them.</summary>
    protected static string[] Strings(string name)
    {
        return (string[])typeof(ComboxForm).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
    }

    protected static CheckBox ProBox(Form dialog)
    {
        return (CheckBox)dialog.Controls.Find("checkBoxPro", true)[0];
    }

    protected string Title
    {
        get { return form.Controls["labelTitel"].Text; }
    }

    protected void Press(char c)
    {
        Post(form, WM_CHAR, c, 0);
        Pump(150);
    }

    protected MenuItem Menu(string text)
    {
        foreach (MenuItem item in form.Menu.MenuItems)
        {
            if (item.Text == text)
                return item;
            foreach (MenuItem sub in item.MenuItems)
                if (sub.Text == text)
                    return sub;
        }
        throw new ArgumentException(text);
    }

    public static void Post(Control c, int msg, int wParam, int lParam)
    {
        Message m = Message.Create(c.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
        MessageWindow.PostMessage(ref m);
    }

    public static bool Pump(Func<bool> until, int ms = 5000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!until())
        {
            if (watch.ElapsedMilliseconds > ms)
                return false;
            Application.DoEvents();
            Thread.Sleep(10);
        }
        return true;
    }

    public static void Pump(int ms)
    {
        Pump(() => false, ms);
    }

    /// <summary>The WhenShown timers still waiting; they end with the test.</summary>
    private static readonly List<System.Windows.Forms.Timer> waiting = new List<System.Windows.Forms.Timer>();

    /// <summary>Acts once on the first visible open form that matches, even inside a modal loop.</summary>
    public static void WhenShown(Func<Form, bool> match, Action<Form> act)
    {
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        timer.Interval = 50;
        waiting.Add(timer);
        timer.Tick += delegate
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f.Visible && match(f))
                {
                    waiting.Remove(timer);
                    timer.Stop();
                    timer.Dispose();
                    act(f);
                    return;
                }
            }
        };
        timer.Start();
    }

    /// <summary>Acts on each visible open form that matches, once each, until the test ends: one
    /// shown again is answered too, rather than left waiting.</summary>
    public static void WhenEachShown(Func<Form, bool> match, Action<Form> act)
    {
        WhenShown(match, f =>
        {
            WhenEachShown(other => other != f && match(other), act);
            act(f);
        });
    }

    public static bool IsMessageBox(Form f)
    {
        return f.GetType().Name == "MessageBoxForm";
    }

    private static void Assert(bool condition, string what)
    {
        Xunit.Assert.True(condition, what);
    }
}
