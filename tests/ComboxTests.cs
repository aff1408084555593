using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velrevik.MobileAssistant;
using Velrevik.MobileAssistant.Combox;
using Xunit;

public class StartTests : ComboxTest
{
    [Fact]
    public void FirstStartWritesTheFastShortcutAndASecondStartEndsAtOnce()
    {
        // Deleting the shortcut first makes the wait below see only the file that this run writes.
        File.Delete("/combox.lnk");
        Process first = Run("");
        try
        {
            Assert.True(Pump(() => File.Exists("/combox.lnk"), 20000), "shortcut written");
            // The file must hold the target's character count, a hash, then the quoted code base
            // and /fast; a 40-character target gives "40#" followed by the target.
            string target = "\"" + typeof(ComboxForm).Assembly.GetName().CodeBase + "\" /fast";
            Pump(500);
            Assert.Equal(target.Length + "#" + target, File.ReadAllText("/combox.lnk"));

            // A second start made while the first runs must end by itself within 20 seconds, and
            // the first must still be running afterwards.
            Process second = Run("");
            Assert.True(second.WaitForExit(20000), "second start ends");
            Assert.False(first.HasExited, "first still runs");
        }
        finally
        {
            // The first instance is killed even when an assertion fails, so that it cannot outlive
            // this test.
            first.Kill();
            first.WaitForExit();
        }
    }

    [Fact]
    public void FastStartGoesToTheBackgroundOnTheFirstActivationAndConnectsOnTheNext()
    {
        Start("/fast");
        Pump(1000);
        // The /fast start has dialled nothing after a second, and the posted WM_ACTIVATE with
        // wParam 1 and no other window must then lead to exactly one dial.
        Assert.Equal(0, Dialled);
        Post(form, WM_ACTIVATE, 1, 0);
        Assert.True(Pump(() => Dialled == 1));
    }
}

public class ConnectTests : ComboxTest
{
    [Fact]
    public void SettingsXmlBesideTheProgramSetsTheNumberAndIsDeleted()
    {
        // With PhoneNumber1 gone, the dialled and stored number can only come from settings.xml.
        Vmail.DeleteValue("PhoneNumber1", false);
        string path = Path.Combine(Path.GetDirectoryName(typeof(ComboxForm).Assembly.Location), "settings.xml");
        // The spaces around the number show it is trimmed, since the stored value must equal
        // Number exactly.
        File.WriteAllText(path, "<settings><Voicemail1> " + Number + " </Voicemail1></settings>");
        Start();
        Assert.True(Pump(() => Dialled == 1), "dialled the new number");
        Assert.Equal(Number, Vmail.GetValue("PhoneNumber1"));
        Assert.Equal(1, Vmail.GetValue("RegOverridesSIM"));
        Assert.False(File.Exists(path));
    }

    [Fact]
    public void WithoutANumberTheNoServiceMessageShowsOnceAndNothingIsDialled()
    {
        Vmail.DeleteValue("PhoneNumber1", false);
        int boxes = 0;
        WhenEachShown(IsMessageBox, box => { boxes++; Assert.Equal("Combox", box.Text); box.Close(); });
        Start();
        Assert.True(Pump(() => boxes > 0), "noservice shown");
        // A further 1.5 seconds with the count still at 1 shows that the message is not shown a
        // second time.
        Pump(1500);
        Assert.Equal(1, boxes);
        Assert.Equal(0, Dialled);
    }

    [Fact]
    public void ANewSimOpensTheFirstUseProDialogWhoseOkStoresImsiAndPro()
    {
        // A SIM value differing from any stored Imsi, with Imsi and Pro both removed, is what
        // opens the first-use form.
        Environment.SetEnvironmentVariable("SIM_IMSI", "228011234567890");
        Stored.DeleteValue("Imsi", false);
        Stored.DeleteValue("Pro", false);
        bool firstUse = false;
        WhenShown(f => f is SettingsProForm, dialog =>
        {
            CheckBox pro = ProBox(dialog);
            MenuItem ok = dialog.Menu.MenuItems[0];
            // On first use the Pro box starts unchecked and two-state and OK stays disabled until
            // a choice is made, and checking the box must enable OK.
            firstUse = pro.CheckState == CheckState.Unchecked && !pro.ThreeState && !ok.Enabled;
            pro.CheckState = CheckState.Checked;
            Assert.True(ok.Enabled);
            ok.PerformClick();
        });
        Start();
        Assert.True(Pump(() => Dialled == 1), "dialled after OK");
        Assert.True(firstUse, "first-use form");
        Assert.Equal(new byte[] { 8, 0x29, 0x82, 0x10, 0x21, 0x43, 0x65, 0x87, 0x09 }, (byte[])Stored.GetValue("Imsi"));
        // Pro is compared as text, so the stored value only has to read back as "True".
        Assert.Equal("True", Stored.GetValue("Pro").ToString());
    }

    [Fact]
    public void CancellingTheProDialogStoresNothingAndDialsNothing()
    {
        Environment.SetEnvironmentVariable("SIM_IMSI", "22801123456789");
        int dialogs = 0;
        // The second item under the second top menu is the one this test clicks to cancel, and the
        // count shows the dialog opens just once.
        WhenEachShown(f => f is SettingsProForm, dialog => { dialogs++; dialog.Menu.MenuItems[1].MenuItems[1].PerformClick(); });
        Start();
        Assert.True(Pump(() => dialogs > 0), "dialog shown");
        Pump(1000);
        Assert.Equal(1, dialogs);
        Assert.Equal(0, Dialled);
        Assert.Equal(new byte[9], (byte[])Stored.GetValue("Imsi"));
    }

    [Fact]
    public void KeysTakeTheStoredServiceLabelsAndATalkingCallIsAttachedNotDialledAgain()
    {
        Stored.SetValue("Pro", false);
        // StartAttached returns with the call already dialled, so Dialled is 1 without waiting,
        // and key 9 changes the labels only because the line is attached.
        StartAttached();
        Assert.Equal(1, Dialled);
        Assert.Equal(Strings("stringsLight1"), Labels());
        Press('9');
        Assert.NotEqual(Strings("stringsLight1"), Labels());
    }
}

public class KeypadTests : ComboxTest
{
    [Fact]
    public void KeysDoNothingBeforeALineIsAttached()
    {
        Stored.SetValue("Pro", false);
        Start();
        Assert.True(Pump(() => Dialled == 1));
        // The extra 200 ms after the dial gives a late attach time to happen, so the unchanged
        // labels and unpressed key really show that keys are ignored.
        Pump(200);
        Press('9');
        Assert.Equal(Strings("stringsLight1"), Labels());
        Assert.False(Key("button9").Pressed);
    }

    [Fact]
    public void LightMenusSwitchOnNineAndReturnOnStarAndTheKeyShowsPressedUntilKeyUp()
    {
        Stored.SetValue("Pro", false);
        StartAttached();
        // The title is kept so the test can see that the second light menu changes it and that
        // star restores it.
        string messageTitle = Title;
        Press('*');
        Assert.Equal(Strings("stringsLight1"), Labels());
        Assert.True(Key("buttonA").Pressed);
        // Releasing the Multiply key, which star sends, must clear the pressed look of buttonA.
        Post(form, WM_KEYUP, (int)Keys.Multiply, 0);
        Pump(150);
        Assert.False(Key("buttonA").Pressed);

        Press('9');
        Assert.Equal(Strings("stringsLight2"), Labels());
        Assert.NotEqual(messageTitle, Title);
        Press('1');
        Assert.Equal(Strings("stringsLight2"), Labels());
        Assert.False(Key("button9").Pressed, "the next key releases the pressed one");
        Assert.True(Key("button1").Pressed);
        Press('*');
        Assert.Equal(Strings("stringsLight1"), Labels());
        Assert.Equal(messageTitle, Title);
    }

    [Fact]
    public void StarSwitchesTheProMenusBothWaysAndAClickSendsItsKey()
    {
        StartAttached();
        Assert.Equal(Strings("stringsPro1"), Labels());
        Press('9');
        // In the Pro menus, 9 does not switch the menus; only star does.
        Assert.Equal(Strings("stringsPro1"), Labels());
        Control star = Key("buttonA");
        // A left button down and up at client point (5, 5) on the star key must switch the menus
        // just as pressing star does.
        Post(star, 0x0201, 1, 0x00050005);
        Post(star, 0x0202, 0, 0x00050005);
        Pump(200);
        Assert.Equal(Strings("stringsPro2"), Labels());
        Press('*');
        Assert.Equal(Strings("stringsPro1"), Labels());
    }

    [Fact]
    public void MinimizingTheWindowDropsTheLine()
    {
        Stored.SetValue("Pro", false);
        StartAttached();
        // WM_SIZE with wParam 1 (SIZE_MINIMIZED) drops the line, so the 9 that follows leaves the
        // first menu showing.
        Post(form, WM_SIZE, 1, 0);
        Pump(150);
        Press('9');
        Assert.Equal(Strings("stringsLight1"), Labels());
    }
}

public class MenuTests : ComboxTest
{
    [Fact]
    public void CloseGoesToTheBackgroundAndDropsTheLine()
    {
        Stored.SetValue("Pro", false);
        StartAttached();
        Menu("Close").PerformClick();
        Press('9');
        Assert.False(Key("button9").Pressed);
        // After Close, key 9 does not show as pressed and button5 has lost its label.
        Assert.Equal("", Key("button5").Text);
    }

    [Fact]
    public void SettingsStartsFromTheStoredFlagOkStoresTheChangeAndRelabelsCancelKeepsIt()
    {
        StartAttached();
        string proLabel = Key("button9").Text;
        bool startedChecked = false;
        WhenShown(f => f is SettingsProForm, dialog =>
        {
            CheckBox pro = ProBox(dialog);
            startedChecked = pro.Checked;
            pro.CheckState = CheckState.Unchecked;
            dialog.Menu.MenuItems[0].PerformClick();
        });
        Menu("Settings").PerformClick();
        // The box opened checked from the stored flag, and unchecking it then pressing OK stores
        // False and gives key 9 a different label.
        Assert.True(startedChecked);
        Assert.Equal("False", Stored.GetValue("Pro").ToString());
        Assert.NotEqual(proLabel, Key("button9").Text);

        WhenShown(f => f is SettingsProForm, dialog =>
        {
            (ProBox(dialog)).CheckState = CheckState.Checked;
            dialog.Menu.MenuItems[1].MenuItems[1].PerformClick();
        });
        Menu("Settings").PerformClick();
        // Checking the box and then cancelling leaves the stored False untouched.
        Assert.Equal("False", Stored.GetValue("Pro").ToString());
    }

    [Fact]
    public void HotlineDialsTheSupportNumber()
    {
        Start();
        WhenShown(f => f is SettingsProForm, dialog =>
        {
            // The first item under the second menu dials the hotline, and the second then closes
            // the dialog.
            dialog.Menu.MenuItems[1].MenuItems[0].PerformClick();
            dialog.Menu.MenuItems[1].MenuItems[1].PerformClick();
        });
        Menu("Settings").PerformClick();
        Assert.Contains("Talk +15555550100", err.ToString());
    }

    [Fact]
    public void AboutShowsTitleAndVersionLaysOutOnResizeAndCloses()
    {
        Start();
        string title = null, version = null;
        int logoTop = 0, expectedTop = 0;
        bool closed = false;
        WhenShown(f => f is About, about =>
        {
            title = about.Text;
            version = about.Controls["lbVersion"].Text;
            about.ClientSize = new System.Drawing.Size(240, 200);
            logoTop = about.Controls["velrevikLogo"].Top;
            // After resizing to a height of 200, the logo must sit 45 pixels above the bottom, at
            // a top of 155.
            expectedTop = about.ClientSize.Height - 45;
            about.FormClosed += delegate { closed = true; };
            about.Menu.MenuItems[0].PerformClick();
        });
        Menu("About").PerformClick();
        Assert.Equal("Combox", title);
        Assert.Equal("Version 1.0.0 Pocket PC", version);
        Assert.Equal(expectedTop, logoTop);
        Assert.True(closed);
    }

    [Fact]
    public void HelpSendsTheTopicToTheHelpViewer()
    {
        string viewer = Path.Combine(Path.GetTempPath(), "combox-help");
        string topic = viewer + ".topic";
        // The viewer script writes its first argument to the topic file, and echo adds the newline
        // that the expected text ends with.
        File.WriteAllText(viewer, "#!/bin/sh\necho \"$1\" > " + topic + "\n");
        Process.Start("chmod", "+x " + viewer).WaitForExit();
        File.Delete(topic);
        string old = Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
        Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
        try
        {
            Start();
            Menu("Help").PerformClick();
            Assert.True(Pump(() => File.Exists(topic) && File.ReadAllText(topic).Length > 0));
            Assert.Equal("Combox_Eng#Combox_Form\n", File.ReadAllText(topic));

            File.Delete(topic);
            // The HelpFile value is deleted right after the click, before the wait, so the German
            // topic shows that the value is read at the time of the click.
            using (Microsoft.Win32.RegistryKey machine = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"Software\Velrevik\Combox"))
            {
                machine.SetValue("HelpFile", "Combox_Deu");
                Menu("Help").PerformClick();
                machine.DeleteValue("HelpFile");
            }
            Assert.True(Pump(() => File.Exists(topic) && File.ReadAllText(topic).Length > 0));
            Assert.Equal("Combox_Deu#Combox_Form\n", File.ReadAllText(topic));
        }
        finally
        {
            // The variable is restored even on failure so that later tests use the previous
            // viewer.
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", old);
        }
    }
}

public class ExitTests : ComboxTest
{
    private bool closed;

    private void StartWatched()
    {
        Start();
        form.FormClosed += delegate { closed = true; };
        Assert.True(Pump(() => Dialled == 1));
    }

    private static int Xdotool(string args)
    {
        // Standard output is redirected so that search results stay out of the test output, and
        // the exit code of 0 is what the About check polls for.
        Process xdotool = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true });
        xdotool.WaitForExit();
        return xdotool.ExitCode;
    }

    private static void PressCtrlQ()
    {
        Xdotool("keydown ctrl keydown q keyup q keyup ctrl");
    }

    /// <summary>Runs Combox.exe with the stored number and service; once it has dialled, acts, and
    /// tells whether the process then ends.</summary>
    private static bool EndsAfter(Action act)
    {
        // Flushing the keys writes the stored number and service out before the separate process
        // reads them.
        Vmail.Flush();
        Stored.Flush();
        Process combox = Run("");
        try
        {
            bool dialled = false;
            // The dial is seen when a line on the process's standard error is exactly "Talk " and
            // the number.
            combox.ErrorDataReceived += (sender, e) => dialled |= e.Data == "Talk " + Number;
            combox.BeginErrorReadLine();
            Assert.True(Pump(() => dialled, 20000), "dialled");
            act();
            // Returns true only when the process ends within 10 seconds of the action, and the
            // finally block kills it otherwise.
            return combox.WaitForExit(10000);
        }
        finally
        {
            if (!combox.HasExited)
            {
                combox.Kill();
                combox.WaitForExit();
            }
        }
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        StartWatched();
        Menu("Exit").PerformClick();
        Pump(200);
        Assert.True(closed);
        // Exit must both close the form and dispose it.
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void CtrlQEndsTheProgramFromTheKeypadAndFromAbout()
    {
        Assert.True(EndsAfter(PressCtrlQ), "keypad");
        Assert.True(EndsAfter(() =>
        {
            // Menu, then About, where they lie on the 240x320 screen; About's version label is a
            // window of that name while About shows.
            Pump(500);
            Xdotool("mousemove 58 10 click 1");
            Pump(500);
            Xdotool("mousemove 70 30 click 1");
            // The About window counts as shown once xdotool finds a visible window named exactly
            // like its version label.
            Assert.True(Pump(() => Xdotool("search --onlyvisible --name \"^Version 1.0.0 Pocket PC$\"") == 0), "about shown");
            PressCtrlQ();
        }), "about");
    }
}
