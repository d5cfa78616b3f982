// Stand-in for the Teclas Android app: connects to the agent named by a QR payload, accepts its
// certificate only when the SHA-256 matches the payload's fingerprint, sends each line of standard
// input as one message and prints each reply on its own line. It computes nothing itself.
// Usage: dotnet run --project stubs/phone -- '<QR payload JSON>' [host]
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

var payload = JsonDocument.Parse(args[0]).RootElement;
var host = args.Length > 1 ? args[1] : payload.GetProperty("host").GetString();
var fingerprint = payload.GetProperty("fingerprint").GetString();
using var socket = new ClientWebSocket();
socket.Options.RemoteCertificateValidationCallback = (_, certificate, _, _) =>
    certificate != null && Convert.ToHexString(SHA256.HashData(certificate.GetRawCertData())) == fingerprint;
await socket.ConnectAsync(new Uri($"wss://{host}:{payload.GetProperty("port").GetInt32()}/"), CancellationToken.None);
var buffer = new byte[8192];
while (Console.ReadLine() is { } line)
{
    await socket.SendAsync(Encoding.UTF8.GetBytes(line), WebSocketMessageType.Text, true, CancellationToken.None);
    using var reply = new MemoryStream();
    WebSocketReceiveResult result;
    do
    {
        result = await socket.ReceiveAsync(buffer, CancellationToken.None);
        reply.Write(buffer, 0, result.Count);
    } while (!result.EndOfMessage);
    Console.WriteLine(Encoding.UTF8.GetString(reply.ToArray()));
}
await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
