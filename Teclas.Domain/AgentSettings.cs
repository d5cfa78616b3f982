/*
 * Domain model for the agent's persisted settings: network port, language, scripts folder, startup
 * flags, and the lists of scripts, paired devices and authorized commands. A new AgentSettings
 * starts with the built-in command list from AuthorizedCommand.Defaults. EnsureCurrentCommands
 * later merges that same built-in list into whatever Commands holds. ValidatePort reports an
 * out-of-range port as a message, or as an empty string when the port is acceptable.
 */
namespace Teclas.Domain;

public sealed class AgentSettings
{
    public const int DefaultPort = 53211;

    public int SchemaVersion { get; set; } = 1;
    public int Port { get; set; } = DefaultPort;
    public string Language { get; set; } = "Español";
    public string ScriptsFolder { get; set; } = @"C:\Scripts";
    public bool StartWithWindows { get; set; }
    public bool StartServerOnLaunch { get; set; }
    public bool ScriptsFolderAuthorized { get; set; }
    public List<AuthorizedScript> Scripts { get; set; } = new();
    public List<PairedDevice> Devices { get; set; } = new();
    /// <summary>
    /// Each new instance gets its own fresh list, because Defaults builds new objects on every
    /// call.
    /// </summary>
    public List<AuthorizedCommand> Commands { get; set; } = AuthorizedCommand.Defaults();

    /// <summary>
    /// Brings the stored list up to date with the built-in list, matching by Id without regard to
    /// case. Missing built-ins are appended at the end. For entries that already exist, Name,
    /// Category and RequiresConfirmation are overwritten, but Enabled is kept. For example, a
    /// stored "VOLUME.UP" with Enabled false ends up named "Subir volumen" and stays disabled.
    /// Stored commands whose Ids are not built-ins are left untouched.
    /// </summary>
    public void EnsureCurrentCommands()
    {
        // The setter accepts null, so an empty list replaces it before the loop reads it.
        Commands ??= [];

        foreach (var command in AuthorizedCommand.Defaults())
        {
            var existing = Commands.FirstOrDefault(c =>
                c.Id.Equals(command.Id, StringComparison.OrdinalIgnoreCase));

            if (existing is null)
            {
                Commands.Add(command);
                continue;
            }

            existing.Name = command.Name;
            existing.Category = command.Category;
            existing.RequiresConfirmation = command.RequiresConfirmation;
        }
    }

    /// <summary>
    /// Returns an empty string for a valid port and the Spanish message otherwise. The bounds are
    /// inclusive: 1024 and 65535 pass, while 80 or 70000 fail.
    /// </summary>
    public static string ValidatePort(int port)
        => port is < 1024 or > 65535 ? "El puerto debe estar entre 1024 y 65535." : string.Empty;
}

public sealed class PairedDevice
{
    /// <summary>
    /// A fresh Guid is generated for every new device unless a stored value is assigned over it.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();
    public string Name { get; set; } = "Nuevo dispositivo";
    public string ProtectedReconnectToken { get; set; } = string.Empty;
    public bool IsConnected { get; set; }
    public DateTimeOffset? LastConnectionUtc { get; set; }
}

public sealed class AuthorizedCommand
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public bool RequiresConfirmation { get; set; }

    /// <summary>
    /// Builds new objects on each call, so changes made to existing entries never leak into later
    /// defaults. Enabled is true unless an entry sets it to false, as the open.* and network.*
    /// entries do. Those entries, along with most system.* ones, also require confirmation.
    /// </summary>
    public static List<AuthorizedCommand> Defaults() =>
    [
        new() { Id = "volume.up", Name = "Subir volumen", Category = "Audio" },
        new() { Id = "volume.down", Name = "Bajar volumen", Category = "Audio" },
        new() { Id = "volume.mute", Name = "Silenciar", Category = "Audio" },

        new() { Id = "media.playPause", Name = "Reproducir / Pausar", Category = "Multimedia" },
        new() { Id = "media.next", Name = "Siguiente pista", Category = "Multimedia" },
        new() { Id = "media.previous", Name = "Pista anterior", Category = "Multimedia" },
        new() { Id = "media.stop", Name = "Detener reproducción", Category = "Multimedia" },

        new() { Id = "system.lock", Name = "Bloquear equipo", Category = "Sistema", RequiresConfirmation = true },
        new() { Id = "system.shutdown", Name = "Apagar equipo", Category = "Sistema", RequiresConfirmation = true },
        new() { Id = "system.restart", Name = "Reiniciar equipo", Category = "Sistema", RequiresConfirmation = true },
        new() { Id = "system.sleep", Name = "Suspender equipo", Category = "Sistema", RequiresConfirmation = true },
        new() { Id = "system.hibernate", Name = "Hibernar equipo", Category = "Sistema", RequiresConfirmation = true },
        new() { Id = "system.logoff", Name = "Cerrar sesión", Category = "Sistema", RequiresConfirmation = true },
        new() { Id = "display.off", Name = "Apagar pantalla", Category = "Pantalla" },
        new() { Id = "screen.capture", Name = "Tomar captura de pantalla", Category = "Pantalla" },

        new() { Id = "open.application", Name = "Abrir aplicación", Category = "Abrir", RequiresConfirmation = true, Enabled = false },
        new() { Id = "open.path", Name = "Abrir archivo", Category = "Abrir", RequiresConfirmation = true, Enabled = false },
        new() { Id = "open.url", Name = "Abrir URL", Category = "Abrir", RequiresConfirmation = true, Enabled = false },
        new() { Id = "open.folder", Name = "Abrir carpeta", Category = "Abrir", RequiresConfirmation = true, Enabled = false },

        new() { Id = "system.notification", Name = "Mostrar notificación", Category = "Sistema" },

        new() { Id = "network.bluetooth", Name = "Activar / desactivar Bluetooth", Category = "Red", RequiresConfirmation = true, Enabled = false },
        new() { Id = "network.wifi", Name = "Activar / desactivar Wi-Fi", Category = "Red", RequiresConfirmation = true, Enabled = false }
    ];
}

public sealed class AuthorizedScript
{
    public string Id { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Unlike commands, a script starts disabled until Enabled is set.
    /// </summary>
    public bool Enabled { get; set; }
}

/// <summary>
/// DeviceId is optional and defaults to null when not supplied.
/// </summary>
public sealed record PairingTicket(string Token, DateTimeOffset ExpiresAtUtc, string Payload, Guid? DeviceId = null);

public sealed record LogEntry(DateTimeOffset Timestamp, string Level, string Message);
