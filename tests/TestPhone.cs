/*
 * Provides both ends of the tests' conversations. TestPhone opens TLS, performs the WebSocket
 * opening handshake itself, then sends one JSON request and reads one JSON reply. TestAgent starts
 * an AgentServer on a free port and collects its log entries and events in lists. PairAsync
 * connects a phone and sends a pair message carrying a ticket from the server, so pairing comes
 * before any command. Tests run one at a time, which the shared PATH, stored files and ports rely
 * on.
 */
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Teclas.Agent;
using Teclas.Domain;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Teclas.Tests;

/// <summary>
/// A phone for the tests: TLS and the WebSocket upgrade by hand, because Mono's ClientWebSocket
/// ignores certificate callbacks.
/// </summary>
internal sealed class TestPhone : IDisposable
{
    /// <summary>
    /// The TcpClient is kept only so Dispose can close the connection under the WebSocket.
    /// </summary>
    private readonly TcpClient _client;
    private readonly WebSocket _socket;

    private TestPhone(TcpClient client, WebSocket socket) { _client = client; _socket = socket; }

    public string Fingerprint { get; private set; } = string.Empty;

    public static async Task<TestPhone> ConnectAsync(int port)
    {
        var client = new TcpClient();
        await client.ConnectAsync(IPAddress.Loopback, port);
        var fingerprint = string.Empty;
        // The validation callback accepts any certificate and records the SHA-256 of its raw bytes
        // as uppercase hex, which tests read from Fingerprint.
        var stream = new SslStream(client.GetStream(), false, (_, certificate, _, _) =>
        {
            using var sha = SHA256.Create();
            fingerprint = string.Concat(sha.ComputeHash(certificate!.GetRawCertData()).Select(item => item.ToString("X2")));
            return true;
        });
        // Only TLS 1.2 is offered and revocation is not checked; the target name cannot fail the
        // handshake, because the callback accepts every certificate.
        await stream.AuthenticateAsClientAsync("Teclas", null, SslProtocols.Tls12, false);
        // Sixteen random bytes in Base64 form the Sec-WebSocket-Key that the handshake requires.
        var key = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        var request = Encoding.ASCII.GetBytes($"GET / HTTP/1.1\r\nHost: 127.0.0.1\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Key: {key}\r\nSec-WebSocket-Version: 13\r\n\r\n");
        await stream.WriteAsync(request, 0, request.Length);
        var response = new StringBuilder();
        var buffer = new byte[1];
        // Reads one byte at a time, so nothing past the blank line that ends the headers is taken
        // from the WebSocket frames; a closed stream ends the loop and the asserts below fail.
        while (!response.ToString().EndsWith("\r\n\r\n") && await stream.ReadAsync(buffer, 0, 1) == 1)
            response.Append((char)buffer[0]);
        using var sha1 = SHA1.Create();
        // The server must answer with Base64 of SHA-1 over the key plus the fixed GUID the
        // WebSocket protocol defines; matching it shows the server really upgraded the connection.
        var accept = Convert.ToBase64String(sha1.ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
        Assert.StartsWith("HTTP/1.1 101", response.ToString());
        Assert.Contains($"Sec-WebSocket-Accept: {accept}\r\n", response.ToString());
        // Wraps the stream as the client side (isServer false) with a 30-second keep-alive.
        return new TestPhone(client, WebSocketProtocol.CreateFromStream(stream, false, null, TimeSpan.FromSeconds(30))) { Fingerprint = fingerprint };
    }

    public Task<JsonElement> SendAsync(object message) => SendTextAsync(JsonSerializer.Serialize(message));

    public async Task<JsonElement> SendTextAsync(string text)
    {
        await _socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
        // Each send is paired with exactly one receive, so a message the server sends on its own
        // would be read as the reply to the next request.
        var buffer = new byte[65536];
        var result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
        return JsonDocument.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)).RootElement;
    }

    public void Dispose() => _client.Close();
}

/// <summary>
/// An agent joined as MainForm joins it, on a free port, with the log entries and events it raised.
/// </summary>
internal sealed class TestAgent : IDisposable
{
    public TestAgent()
    {
        // The port is set before the server is built, so the server listens on it.
        Settings.Port = FreePort();
        Server = new AgentServer(Settings, Logs.Add);
        Server.PairingCompleted += () => Events.Add("paired");
        Server.DeviceStateChanged += () => Events.Add("changed");
        Server.NotificationRequested += message => Events.Add("notify " + message);
        // Blocks until the server has started, so tests can connect straight after construction.
        Server.StartAsync().Wait();
    }

    public AgentSettings Settings { get; } = new();
    public AgentServer Server { get; }
    public List<LogEntry> Logs { get; } = new();
    public List<string> Events { get; } = new();

    public static int FreePort()
    {
        // Port 0 makes the system pick a free port, which is read and then released for the caller
        // to use.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public async Task<(TestPhone Phone, JsonElement Reply)> PairAsync(string deviceName = "Pixel", Guid? deviceId = null)
    {
        var phone = await TestPhone.ConnectAsync(Settings.Port);
        // The ticket is created for the loopback address with a fixed string argument and an
        // optional device id; the phone sends its token to pair.
        var ticket = Server.CreatePairingTicket("127.0.0.1", "0A1B2C3D4E5F", deviceId);
        return (phone, await phone.SendAsync(new { type = "pair", pairingToken = ticket.Token, deviceName }));
    }

    public async Task<TestPhone> PairedPhoneAsync() => (await PairAsync()).Phone;

    /// <summary>
    /// Events and closes arrive on other threads; this waits a little for them.
    /// </summary>
    public static void WaitFor(Func<bool> condition)
    {
        // Up to 100 tries at 50 ms each, about five seconds, before the final assert.
        for (var tries = 0; tries < 100 && !condition(); tries++) Thread.Sleep(50);
        Assert.True(condition());
    }

    /// <summary>
    /// Stopping blocks until the server is down, so its port is released before the next test.
    /// </summary>
    public void Dispose() => Server.StopAsync().Wait();
}
