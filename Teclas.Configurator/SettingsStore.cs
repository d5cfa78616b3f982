/*
 * Keeps agent settings as an indented JSON file and an activity log as JSON Lines, both beside the
 * executable. On construction it copies in either file that is not already there, from the user's
 * local app data folder or from another copy under a delivery folder. Settings are written through
 * a temporary file. Log appends are serialized by a lock and trim the file to its last 250 lines
 * once it passes 1 MiB.
 */
using System.Text.Json;
using Teclas.Domain;

namespace Teclas.Configurator;

internal sealed class SettingsStore
{
    public const int MaximumLogEntries = 250;
    private const long MaximumLogBytes = 1024 * 1024;
    private static readonly JsonSerializerOptions Options = new() { WriteIndented = true };
    private readonly string _path;
    private readonly string _logsPath;
    private readonly object _sync = new();
    public SettingsStore()
    {
        var legacyDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Teclas");
        var directory = AppContext.BaseDirectory;
        Directory.CreateDirectory(directory);
        _path = Path.Combine(directory, "settings.v1.json");
        _logsPath = Path.Combine(directory, "logs.v1.jsonl");
        // Runs after the paths are set, so a copied-in file is what Load and LoadRecentLogs read
        // later.
        MigrateLegacyFiles(legacyDirectory);
    }
    public AgentSettings Load()
    {
        try
        {
            // A missing file or a JSON null gives default settings; malformed JSON goes to the
            // catch below, while other I/O errors propagate.
            var settings = !File.Exists(_path) ? new AgentSettings() : JsonSerializer.Deserialize<AgentSettings>(File.ReadAllText(_path), Options) ?? new AgentSettings();
            settings.EnsureCurrentCommands();
            return settings;
        }
        catch (JsonException) { return new AgentSettings(); }
    }
    public void Save(AgentSettings settings)
    {
        var temp = _path + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(settings, Options));
        // The real file is replaced only by the final move, so a failure while writing leaves the
        // previous settings in place.
        File.Move(temp, _path, true);
    }

    /// <summary>
    /// Each line is parsed on its own; a malformed one, such as a line cut short while AppendLog
    /// was writing, is passed over.
    /// </summary>
    public IReadOnlyList<LogEntry> LoadRecentLogs() => !File.Exists(_logsPath)
        ? Array.Empty<LogEntry>()
        : File.ReadLines(_logsPath).TakeLast(MaximumLogEntries).Select(ParseLog).OfType<LogEntry>().ToList();

    private static LogEntry? ParseLog(string line)
    {
        try { return JsonSerializer.Deserialize<LogEntry>(line); }
        catch (JsonException) { return null; }
    }

    public void AppendLog(LogEntry entry)
    {
        lock (_sync)
        {
            // e.g. a 1.2 MB log is cut back to its last 250 lines before the new entry is added,
            // so it then holds 251.
            if (File.Exists(_logsPath) && new FileInfo(_logsPath).Length > MaximumLogBytes)
                File.WriteAllLines(_logsPath, File.ReadLines(_logsPath).TakeLast(MaximumLogEntries).ToArray());
            File.AppendAllText(_logsPath, JsonSerializer.Serialize(entry) + Environment.NewLine);
        }
    }

    private void MigrateLegacyFiles(string legacyDirectory)
    {
        foreach (var filename in new[] { "settings.v1.json", "logs.v1.jsonl" })
        {
            var destination = Path.Combine(AppContext.BaseDirectory, filename);
            // A file already beside the executable always wins, and nothing is overwritten.
            if (File.Exists(destination)) continue;
            var source = Path.Combine(legacyDirectory, filename);
            // Local app data is tried first, then the newest copy under the delivery folder.
            if (!File.Exists(source)) source = FindPreviousPortableFile(filename) ?? source;
            if (File.Exists(source)) File.Copy(source, destination);
        }
    }

    private static string? FindPreviousPortableFile(string filename)
    {
        // BaseDirectory normally ends in a separator, so GetParent yields that folder itself and
        // this is its grandparent: for C:\x\07-Entregas\v2\bin\ it is C:\x\07-Entregas.
        var deliveries = Directory.GetParent(AppContext.BaseDirectory)?.Parent?.Parent;
        if (deliveries == null || !deliveries.Name.Equals("07-Entregas", StringComparison.OrdinalIgnoreCase)) return null;
        // Searches every subfolder, skips the executable's own file, and takes the most recently
        // written match.
        return Directory.EnumerateFiles(deliveries.FullName, filename, SearchOption.AllDirectories)
            .Where(path => !path.Equals(Path.Combine(AppContext.BaseDirectory, filename), StringComparison.OrdinalIgnoreCase))
            .OrderByDescending(File.GetLastWriteTimeUtc)
            .FirstOrDefault();
    }
}
