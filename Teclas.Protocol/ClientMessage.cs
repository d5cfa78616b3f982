/*
 * Holds one client request: a Type string plus optional nullable fields, with Parameters kept as
 * an unparsed JsonElement so its shape is left to the reader.
 */
using System.Text.Json;

namespace Teclas.Protocol;

public sealed class ClientMessage
{
    public string Type { get; init; } = string.Empty;
    public string? PairingToken { get; init; }
    public string? DeviceId { get; init; }
    public string? ReconnectToken { get; init; }
    public string? DeviceName { get; init; }
    public string? Command { get; init; }
    public JsonElement? Parameters { get; init; }
    public bool? RequiresConfirmation { get; init; }
}
