using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Windows.Forms;

namespace Teclas.Agent;

/// <summary>
/// What each command id does on Windows. A missing or wrong parameter throws, and the agent
/// refuses the command with the exception's message. Programs are started without the shell and
/// not waited for.
/// </summary>
internal sealed class WindowsActions(Action<string> notify)
{
    private const uint KeyUp = 0x0002;

    public object? RunCommand(string id, JsonElement? parameters)
    {
        switch (id.ToLowerInvariant())
        {
            case "volume.up": PressKey(0xAF); break;
            case "volume.down": PressKey(0xAE); break;
            case "volume.mute": PressKey(0xAD); break;
            case "media.playpause": PressKey(0xB3); break;
            case "media.next": PressKey(0xB0); break;
            case "media.previous": PressKey(0xB1); break;
            case "media.stop": PressKey(0xB2); break;
            case "system.lock": LockWorkStation(); break;
            case "system.sleep": SetSuspendState(false, false, false); break;
            case "system.shutdown": Start("shutdown.exe", "/s /t 0"); break;
            case "system.restart": Start("shutdown.exe", "/r /t 0"); break;
            case "system.logoff": Start("shutdown.exe", "/l"); break;
            case "system.hibernate": Start("shutdown.exe", "/h"); break;
            // HWND_BROADCAST, WM_SYSCOMMAND, SC_MONITORPOWER, 2 = off.
            case "display.off": PostMessage(new IntPtr(0xFFFF), 0x0112, new IntPtr(0xF170), new IntPtr(2)); break;
            case "screen.capture": return new { path = CaptureScreen() };
            case "open.url":
                if (!Uri.TryCreate(Text(parameters, "url"), UriKind.Absolute, out var url) || (url.Scheme != Uri.UriSchemeHttp && url.Scheme != Uri.UriSchemeHttps))
                    throw new ArgumentException("La URL debe ser absoluta, http o https.");
                Start("explorer.exe", url.AbsoluteUri);
                break;
            case "open.path":
            case "open.application":
                var file = Text(parameters, "path");
                if (!File.Exists(file)) throw new ArgumentException("El archivo no existe.");
                Start("explorer.exe", $"\"{file}\"");
                break;
            case "open.folder":
                var folder = Text(parameters, "path");
                if (!Directory.Exists(folder)) throw new ArgumentException("La carpeta no existe.");
                Start("explorer.exe", $"\"{folder}\"");
                break;
            case "system.notification":
                var message = Text(parameters, "message");
                if (string.IsNullOrWhiteSpace(message)) throw new ArgumentException("El mensaje está vacío.");
                notify(message);
                break;
            case "network.wifi":
                Start("netsh.exe", $"interface set interface name=\"Wi-Fi\" admin={(Switch(parameters) ? "enabled" : "disabled")}");
                break;
            case "network.bluetooth":
                Start("powershell.exe", $"-NoProfile -Command \"Get-PnpDevice -Class Bluetooth | {(Switch(parameters) ? "Enable" : "Disable")}-PnpDevice -Confirm:$false\"");
                break;
            default: throw new ArgumentException("Comando sin acción.");
        }
        return null;
    }

    public object? RunScript(string path)
    {
        if (Path.GetExtension(path).Equals(".ps1", StringComparison.OrdinalIgnoreCase))
            Start("powershell.exe", $"-NoProfile -ExecutionPolicy Bypass -File \"{path}\"");
        else
            Start("cmd.exe", $"/c \"{path}\"");
        return null;
    }

    private static string CaptureScreen()
    {
        var bounds = SystemInformation.VirtualScreen;
        using var bitmap = new Bitmap(bounds.Width, bounds.Height);
        using (var graphics = Graphics.FromImage(bitmap))
            graphics.CopyFromScreen(bounds.Left, bounds.Top, 0, 0, bounds.Size);
        var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Teclas");
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, $"{DateTime.Now:yyyyMMdd-HHmmss}.png");
        bitmap.Save(path, ImageFormat.Png);
        return path;
    }

    private static string Text(JsonElement? parameters, string name) =>
        Parameter(parameters, name) is { ValueKind: JsonValueKind.String } value ? value.GetString()! : throw new ArgumentException($"Falta el parámetro {name}.");

    private static bool Switch(JsonElement? parameters) => Parameter(parameters, "enabled").ValueKind switch
    {
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        _ => throw new ArgumentException("Falta el parámetro enabled (true o false).")
    };

    private static JsonElement Parameter(JsonElement? parameters, string name) =>
        parameters is { ValueKind: JsonValueKind.Object } value && value.TryGetProperty(name, out var item) ? item : default;

    private static void Start(string program, string arguments) =>
        Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false })?.Dispose();

    private static void PressKey(byte key)
    {
        keybd_event(key, 0, 0, UIntPtr.Zero);
        keybd_event(key, 0, KeyUp, UIntPtr.Zero);
    }

    [DllImport("user32.dll")]
    private static extern void keybd_event(byte virtualKey, byte scanCode, uint flags, UIntPtr extraInfo);

    [DllImport("user32.dll")]
    private static extern bool LockWorkStation();

    [DllImport("user32.dll", EntryPoint = "PostMessageW")]
    private static extern bool PostMessage(IntPtr window, uint message, IntPtr wParam, IntPtr lParam);

    [DllImport("powrprof.dll")]
    private static extern bool SetSuspendState(bool hibernate, bool forceCritical, bool disableWakeEvent);
}
