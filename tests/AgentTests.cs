using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Teclas.Agent;
using Teclas.Domain;
using Xunit;

namespace Teclas.Tests;

public class AgentTests
{
    [Fact]
    public async Task PairingThroughTheQrPayloadConnectsANewDevice()
    {
        using var agent = new TestAgent();
        var ticket = agent.Server.CreatePairingTicket("192.0.2.7", "0A1B2C3D4E5F", null);
        var payload = JsonDocument.Parse(ticket.Payload).RootElement;
        Assert.Equal(("192.0.2.7", agent.Settings.Port, ticket.Token, "0A1B2C3D4E5F", JsonValueKind.Null),
            (payload.GetProperty("host").GetString(), payload.GetProperty("port").GetInt32(), payload.GetProperty("token").GetString(), payload.GetProperty("mac").GetString(), payload.GetProperty("deviceId").ValueKind));
        Assert.Matches("^[0-9A-F]{32}$", ticket.Token);
        Assert.InRange(ticket.ExpiresAtUtc - DateTimeOffset.UtcNow, TimeSpan.FromSeconds(110), TimeSpan.FromMinutes(2));

        using var phone = await TestPhone.ConnectAsync(agent.Settings.Port);
        Assert.Equal(payload.GetProperty("fingerprint").GetString(), phone.Fingerprint);
        var reply = await phone.SendAsync(new { type = "pair", pairingToken = ticket.Token, deviceName = "  Pixel 8 " });

        Assert.True(reply.GetProperty("ok").GetBoolean());
        var device = Assert.Single(agent.Settings.Devices);
        var token = reply.GetProperty("data").GetProperty("reconnectToken").GetString()!;
        Assert.Equal(device.Id.ToString(), reply.GetProperty("data").GetProperty("deviceId").GetString());
        Assert.Equal(("Pixel 8", true), (device.Name, device.IsConnected));
        Assert.NotNull(device.LastConnectionUtc);
        using (var sha = SHA256.Create())
            Assert.Equal(string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(token)).Select(item => item.ToString("X2"))), device.ProtectedReconnectToken);
        Assert.Contains("paired", agent.Events);
    }

    [Fact]
    public async Task ClosingDisconnectsAndReconnectConnectsAgain()
    {
        using var agent = new TestAgent();
        var (phone, reply) = await agent.PairAsync();
        var device = agent.Settings.Devices[0];
        phone.Dispose();
        TestAgent.WaitFor(() => !device.IsConnected && agent.Events.Contains("changed"));

        using var second = await TestPhone.ConnectAsync(agent.Settings.Port);
        var reconnect = await second.SendAsync(new { type = "reconnect", deviceId = device.Id.ToString(), reconnectToken = reply.GetProperty("data").GetProperty("reconnectToken").GetString() });
        Assert.True(reconnect.GetProperty("ok").GetBoolean());
        Assert.True(device.IsConnected);
        var list = await second.SendAsync(new { type = "list" });
        Assert.True(list.GetProperty("ok").GetBoolean());
    }

    [Fact]
    public async Task ListGivesTheEnabledCommandsAndScriptsOnlyWhileAuthorized()
    {
        using var agent = new TestAgent();
        using var phone = await agent.PairedPhoneAsync();
        agent.Settings.Commands.First(command => command.Id == "volume.up").Enabled = false;
        agent.Settings.Scripts = [new() { Id = "a.bat", Name = "a", Enabled = true }, new() { Id = "b.ps1", Name = "b" }];
        agent.Settings.ScriptsFolderAuthorized = true;

        var data = (await phone.SendAsync(new { type = "list" })).GetProperty("data");
        var ids = data.GetProperty("commands").EnumerateArray().Select(command => command.GetProperty("id").GetString()).ToList();
        Assert.Equal(agent.Settings.Commands.Where(command => command.Enabled).Select(command => command.Id), ids);
        Assert.True(data.GetProperty("commands")[ids.IndexOf("system.lock")].GetProperty("requiresConfirmation").GetBoolean());
        Assert.Equal("a.bat", Assert.Single(data.GetProperty("scripts").EnumerateArray()).GetProperty("id").GetString());

        agent.Settings.ScriptsFolderAuthorized = false;
        Assert.Empty((await phone.SendAsync(new { type = "list" })).GetProperty("data").GetProperty("scripts").EnumerateArray());
    }

    [Fact]
    public async Task BadTokensUnpairedRequestsAndUnreadableJsonAreRefused()
    {
        using var agent = new TestAgent();
        using var phone = await TestPhone.ConnectAsync(agent.Settings.Port);
        Assert.False((await phone.SendAsync(new { type = "list" })).GetProperty("ok").GetBoolean());
        var error = await phone.SendTextAsync("{ not json");
        Assert.Equal(("error", false), (error.GetProperty("type").GetString(), error.GetProperty("ok").GetBoolean()));
        Assert.False((await phone.SendAsync(new { type = "pair", pairingToken = "00000000000000000000000000000000" })).GetProperty("ok").GetBoolean());

        var ticket = agent.Server.CreatePairingTicket("127.0.0.1", string.Empty, null);
        Assert.True((await phone.SendAsync(new { type = "pair", pairingToken = ticket.Token })).GetProperty("ok").GetBoolean());
        Assert.Equal("Nuevo dispositivo", agent.Settings.Devices[0].Name);
        var used = await phone.SendAsync(new { type = "pair", pairingToken = ticket.Token });
        Assert.False(used.GetProperty("ok").GetBoolean());

        var expired = agent.Server.CreatePairingTicket("127.0.0.1", string.Empty, null);
        var tickets = (Dictionary<string, PairingTicket>)typeof(AgentServer).GetField("_tickets", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(agent.Server);
        tickets[expired.Token] = expired with { ExpiresAtUtc = DateTimeOffset.UtcNow.AddSeconds(-1) };
        Assert.False((await phone.SendAsync(new { type = "pair", pairingToken = expired.Token })).GetProperty("ok").GetBoolean());

        var wrong = await phone.SendAsync(new { type = "reconnect", deviceId = agent.Settings.Devices[0].Id.ToString(), reconnectToken = "00000000000000000000000000000000" });
        Assert.Equal(("reconnect", false), (wrong.GetProperty("type").GetString(), wrong.GetProperty("ok").GetBoolean()));
        Assert.Single(agent.Settings.Devices);
    }

    [Fact]
    public async Task RepairKeepsTheRowAndUnlinkingRefusesTheOldToken()
    {
        using var agent = new TestAgent();
        var (first, firstReply) = await agent.PairAsync("Pixel");
        first.Dispose();
        var device = agent.Settings.Devices[0];
        var (second, secondReply) = await agent.PairAsync("Other", device.Id);
        using (second)
        {
            Assert.Equal(device.Id.ToString(), secondReply.GetProperty("data").GetProperty("deviceId").GetString());
            Assert.Equal("Pixel", Assert.Single(agent.Settings.Devices).Name);
            var old = await second.SendAsync(new { type = "reconnect", deviceId = device.Id.ToString(), reconnectToken = firstReply.GetProperty("data").GetProperty("reconnectToken").GetString() });
            Assert.False(old.GetProperty("ok").GetBoolean());
        }

        agent.Settings.Devices.Clear();
        using var third = await TestPhone.ConnectAsync(agent.Settings.Port);
        var unlinked = await third.SendAsync(new { type = "reconnect", deviceId = device.Id.ToString(), reconnectToken = secondReply.GetProperty("data").GetProperty("reconnectToken").GetString() });
        Assert.False(unlinked.GetProperty("ok").GetBoolean());
        var repair = await third.SendAsync(new { type = "pair", pairingToken = agent.Server.CreatePairingTicket("127.0.0.1", string.Empty, device.Id).Token });
        Assert.False(repair.GetProperty("ok").GetBoolean());
    }

    [Fact]
    public async Task PortInUseThrowsStopDisconnectsAndTheCertificateStays()
    {
        using var agent = new TestAgent();
        using var phone = await agent.PairedPhoneAsync();
        var fingerprint = phone.Fingerprint;
        var rival = new AgentServer(new AgentSettings { Port = agent.Settings.Port }, _ => { });
        await Assert.ThrowsAnyAsync<Exception>(rival.StartAsync);
        Assert.False(rival.IsRunning);

        await agent.Server.StopAsync();
        Assert.False(agent.Server.IsRunning);
        Assert.False(agent.Settings.Devices[0].IsConnected);
        Assert.Contains("changed", agent.Events);

        await agent.Server.StartAsync();
        using var again = await TestPhone.ConnectAsync(agent.Settings.Port);
        Assert.Equal(fingerprint, again.Fingerprint);
    }

    [Fact]
    public void RefreshListsTheFolderScriptsKeepingTheirChoice()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        foreach (var name in new[] { "b.ps1", "a.bat", "c.cmd", "notes.txt" }) File.WriteAllText(Path.Combine(folder, name), string.Empty);
        var settings = new AgentSettings { ScriptsFolder = folder, ScriptsFolderAuthorized = true, Scripts = [new() { Id = "c.cmd", Enabled = true }] };
        var server = new AgentServer(settings, _ => { });

        server.RefreshAuthorizedScripts();
        Assert.Equal(["a.bat", "b.ps1", "c.cmd"], settings.Scripts.Select(script => script.Id));
        Assert.Equal(["a", "b", "c"], settings.Scripts.Select(script => script.Name));
        Assert.Equal([false, false, true], settings.Scripts.Select(script => script.Enabled));

        settings.ScriptsFolderAuthorized = false;
        server.RefreshAuthorizedScripts();
        Assert.Empty(settings.Scripts);
    }
}
