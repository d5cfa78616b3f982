/*
 * Runs the agent's command and script handling end to end through a paired test phone. It checks
 * each result three ways: the ok flag of the JSON reply, the agent's log entries and events, and
 * the lines that recording programs append to a calls file. Before any test runs, the static
 * initializer puts shell scripts named like Windows programs first on PATH. When the agent starts
 * shutdown.exe or powershell.exe, the matching script writes its name and arguments to that file,
 * and the test polls for the line. Each test builds and disposes its own agent and phone, so
 * settings changes stay inside one test.
 */
using System.Text.Json;
using Xunit;

namespace Teclas.Tests;

public class CommandTests
{
    /// <summary>
    /// The initializer runs once, so every test shares one recording folder and one calls file.
    /// Lines pile up across tests, which is why AssertCalled looks for a matching line rather than
    /// the last one.
    /// </summary>
    private static readonly string Calls = RecordWindowsPrograms();

    /// <summary>
    /// Puts first on PATH programs with the Windows names that append their call to one file, so a
    /// test can read what the agent started.
    /// </summary>
    private static string RecordWindowsPrograms()
    {
        // A fresh GUID-named temp folder keeps runs from reading each other's calls.
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        foreach (var name in new[] { "shutdown.exe", "explorer.exe", "netsh.exe", "powershell.exe", "cmd.exe" })
        {
            var path = Path.Combine(folder, name);
            // Each script appends its own name followed by all its arguments ($*), so a call is
            // recorded as one line such as "shutdown.exe /s /t 0", which the expected strings
            // match exactly.
            File.WriteAllText(path, $"#!/bin/sh\necho \"{name} $*\" >> \"{folder}/calls\"\n");
            // Files written by WriteAllText lack the execute bit, so chmod must finish before the
            // shell can run them.
            System.Diagnostics.Process.Start("chmod", $"+x \"{path}\"")!.WaitForExit();
        }
        // Prepending makes these names win over any program of the same name later on PATH; the
        // change is process-wide and never undone.
        Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        return Path.Combine(folder, "calls");
    }

    /// <summary>
    /// Every command is sent with requiresConfirmation set to true; the refusal test sends one
    /// without it to show the agent then refuses.
    /// </summary>
    private static async Task<JsonElement> Send(TestPhone phone, string command, object? parameters = null) =>
        await phone.SendAsync(new { type = "command", command, parameters, requiresConfirmation = true });

    /// <summary>
    /// The programs run asynchronously, so this polls until the file exists and holds the exact
    /// line, failing after WaitFor's limit.
    /// </summary>
    private static void AssertCalled(string call) => TestAgent.WaitFor(() => File.Exists(Calls) && File.ReadAllLines(Calls).Contains(call));

    [Fact]
    public async Task KeyAndPowerCommandsCallUser32AndPowrprof()
    {
        using var agent = new TestAgent();
        using var phone = await agent.PairedPhoneAsync();
        // These commands start no program, so only each reply's ok flag is checked; the id is
        // passed as the assertion message to name the command that failed.
        foreach (var id in new[] { "volume.up", "volume.down", "volume.mute", "media.playPause", "media.next", "media.previous", "media.stop", "system.lock", "system.sleep", "display.off" })
            Assert.True((await Send(phone, id)).GetProperty("ok").GetBoolean(), id);
        // Log messages begin with the paired device's name, which PairedPhoneAsync sets by
        // default.
        Assert.Contains(agent.Logs, entry => entry.Message == "Pixel: Subir volumen ejecutado.");
    }

    [Fact]
    public async Task ProgramCommandsAndScriptsStartTheWindowsPrograms()
    {
        using var agent = new TestAgent();
        using var phone = await agent.PairedPhoneAsync();
        var folder = Path.GetDirectoryName(Calls)!;
        // Enables every command so that none of the program commands below is refused as disabled.
        foreach (var command in agent.Settings.Commands) command.Enabled = true;
        agent.Settings.ScriptsFolder = folder;
        agent.Settings.ScriptsFolderAuthorized = true;
        // Empty files are enough, because the recording programs never read them and only the file
        // names matter.
        File.WriteAllText(Path.Combine(folder, "clean.ps1"), string.Empty);
        File.WriteAllText(Path.Combine(folder, "backup.bat"), string.Empty);
        // The rescan fills Settings.Scripts from the authorized folder, so the scripts can only be
        // enabled after it.
        agent.Server.RefreshAuthorizedScripts();
        foreach (var script in agent.Settings.Scripts) script.Enabled = true;

        // Each tuple pairs a command id and its parameters with the exact line the recording
        // program must append; for example, network.wifi with enabled=false expects netsh to set
        // the Wi-Fi interface to admin=disabled.
        var runs = new (string Id, object? Parameters, string Call)[]
        {
            ("system.shutdown", null, "shutdown.exe /s /t 0"), ("system.restart", null, "shutdown.exe /r /t 0"),
            ("system.logoff", null, "shutdown.exe /l"), ("system.hibernate", null, "shutdown.exe /h"),
            ("open.url", new { url = "https://example.com/a" }, "explorer.exe https://example.com/a"),
            ("open.path", new { path = Calls }, $"explorer.exe {Calls}"), ("open.folder", new { path = folder }, $"explorer.exe {folder}"),
            ("network.wifi", new { enabled = false }, "netsh.exe interface set interface name=Wi-Fi admin=disabled"),
            ("network.bluetooth", new { enabled = true }, "powershell.exe -NoProfile -Command Get-PnpDevice -Class Bluetooth | Enable-PnpDevice -Confirm:$false")
        };
        foreach (var run in runs)
        {
            Assert.True((await Send(phone, run.Id, run.Parameters)).GetProperty("ok").GetBoolean(), run.Id);
            AssertCalled(run.Call);
        }
        Assert.True((await phone.SendAsync(new { type = "script", command = "clean.ps1" })).GetProperty("ok").GetBoolean());
        // A .ps1 script must go through powershell.exe with -File and its folder path, while a
        // .bat goes through cmd.exe /c.
        AssertCalled($"powershell.exe -NoProfile -ExecutionPolicy Bypass -File {folder}/clean.ps1");
        Assert.True((await phone.SendAsync(new { type = "script", command = "backup.bat" })).GetProperty("ok").GetBoolean());
        AssertCalled($"cmd.exe /c {folder}/backup.bat");
    }

    [Fact]
    public async Task ScreenCaptureSavesAPngAndNotificationRaisesTheEvent()
    {
        using var agent = new TestAgent();
        using var phone = await agent.PairedPhoneAsync();
        var capture = await Send(phone, "screen.capture");
        var path = capture.GetProperty("data").GetProperty("path").GetString()!;
        // The first four bytes must open the PNG signature: 0x89 followed by the ASCII letters
        // PNG.
        Assert.Equal([0x89, (byte)'P', (byte)'N', (byte)'G'], File.ReadAllBytes(path).Take(4));
        // The capture must land in a Teclas folder under the user's Pictures folder; it is deleted
        // afterwards so runs don't leave files behind.
        Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Teclas"), Path.GetDirectoryName(path));
        File.Delete(path);

        Assert.True((await Send(phone, "system.notification", new { message = "Hola" })).GetProperty("ok").GetBoolean());
        // TestAgent records NotificationRequested as "notify " followed by the message.
        Assert.Contains("notify Hola", agent.Events);
    }

    [Fact]
    public async Task RefusalsAreLoggedAndKeepTheConnection()
    {
        using var agent = new TestAgent();
        using var phone = await agent.PairedPhoneAsync();
        // volume.up is disabled to produce a disabled-command refusal. open.* and network.* are
        // enabled so that their refusals come from bad parameters, not from being disabled.
        agent.Settings.Commands.First(command => command.Id == "volume.up").Enabled = false;
        foreach (var command in agent.Settings.Commands.Where(command => command.Id.StartsWith("open.") || command.Id.StartsWith("network."))) command.Enabled = true;
        // A GUID path under temp that is never created, used for the missing-folder and
        // missing-path cases.
        var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // Nine requests, each refused for one reason: a disabled command, an unknown id, no
        // requiresConfirmation, a file: URL, no url, a missing folder, a missing path, a blank
        // message, and a string where a boolean is expected.
        var refused = new[]
        {
            await Send(phone, "volume.up"), await Send(phone, "no.such"),
            await phone.SendAsync(new { type = "command", command = "system.lock" }),
            await Send(phone, "open.url", new { url = "file:///etc/passwd" }), await Send(phone, "open.url"),
            await Send(phone, "open.folder", new { path = missing }), await Send(phone, "open.path", new { path = missing }),
            await Send(phone, "system.notification", new { message = "  " }), await Send(phone, "network.wifi", new { enabled = "yes" })
        };
        Assert.All(refused, reply => Assert.False(reply.GetProperty("ok").GetBoolean()));
        // Each refusal must write exactly one device-prefixed Warning, and the later sends on the
        // same phone show that the connection survived.
        Assert.Equal(refused.Length, agent.Logs.Count(entry => entry.Level == "Warning" && entry.Message.StartsWith("Pixel: ")));

        File.WriteAllText(Path.Combine(Path.GetDirectoryName(Calls)!, "off.cmd"), string.Empty);
        agent.Settings.ScriptsFolder = Path.GetDirectoryName(Calls)!;
        agent.Settings.ScriptsFolderAuthorized = true;
        agent.Server.RefreshAuthorizedScripts();
        // off.cmd is listed after the rescan but starts disabled, so the first run is refused. The
        // second run is refused even though the script is enabled, because the folder
        // authorization has been withdrawn.
        Assert.False((await phone.SendAsync(new { type = "script", command = "off.cmd" })).GetProperty("ok").GetBoolean());
        agent.Settings.Scripts.First(script => script.Id == "off.cmd").Enabled = true;
        agent.Settings.ScriptsFolderAuthorized = false;
        Assert.False((await phone.SendAsync(new { type = "script", command = "off.cmd" })).GetProperty("ok").GetBoolean());

        // Clearing the paired devices leaves the connected phone unknown, so even a key command is
        // refused.
        agent.Settings.Devices.Clear();
        Assert.False((await Send(phone, "display.off")).GetProperty("ok").GetBoolean());
        // The three extra warnings are the two off.cmd refusals and the display.off refusal; this
        // total counts every warning, not only the device-prefixed ones.
        Assert.Equal(refused.Length + 3, agent.Logs.Count(entry => entry.Level == "Warning"));
    }
}
