/*
 * Main configuration window for the agent: it loads persisted settings into controls, writes every
 * user change back through the settings store, and drives the agent server's start, stop and
 * pairing. Server events can arrive off the UI thread, so the handlers marshal through BeginInvoke
 * before saving and redrawing the device, command and script grids. The `_loading` flag is shared
 * state that keeps change handlers from saving while controls are filled from code. The window
 * minimizes to a tray icon, and closing is split into two passes so the server can stop
 * asynchronously before the form goes away.
 */
using System.Reflection;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Teclas.Agent;
using Teclas.Domain;

namespace Teclas.Configurator;

public partial class MainForm : Form
{
    /// <summary>
    /// Value name written under the current user's Run registry key when "start with Windows" is
    /// checked, and deleted when it is unchecked.
    /// </summary>
    private const string StartupValueName = "Teclas";
    private readonly AgentSettings _settings;
    private readonly AgentServer _server;
    private readonly NotifyIcon _tray;
    private readonly SettingsStore _store = new();
    private PairingForm? _pairingDialog;
    /// <summary>
    /// True while controls are filled from code; change handlers and the grid update callbacks
    /// check it and return without saving.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Set on the first close attempt so the second Close() issued by OnFormClosing is let through.
    /// </summary>
    private bool _allowClose;

    /// <summary>
    /// Order matters: settings load before the server is built from them, and the tray exists
    /// before LoadSettingsIntoControls, because ApplyLocalization and UpdateRunningUi both write to
    /// it.
    /// </summary>
    public MainForm()
    {
        InitializeComponent();
        Icon = AppIcon();
        _settings = _store.Load();
        _server = new AgentServer(_settings, Log);
        _server.PairingCompleted += OnAgentChanged;
        _server.DeviceStateChanged += OnAgentChanged;
        _server.NotificationRequested += ShowRemoteNotification;

        _tray = new NotifyIcon
        {
            Icon = AppIcon(),
            Text = "Teclas — detenido",
            Visible = true,
            ContextMenuStrip = BuildTrayMenu()
        };
        _tray.DoubleClick += (_, _) => RestoreWindow();

        ConfigureRuntimeControls();
        LoadSettingsIntoControls();
        // Stored logs go through AddLog, not Log, so they are shown without being appended to the
        // store a second time.
        foreach (var item in _store.LoadRecentLogs())
            AddLog(item);

        Resize += OnResize;
        FormClosing += OnFormClosing;
        // The server starts only after the window is shown, and only if the stored setting asks
        // for it; a failure is reported by StartServerAsync.
        Shown += async (_, _) =>
        {
            Log(new LogEntry(DateTimeOffset.Now, "Info", T("appOpened")));
            if (_settings.StartServerOnLaunch)
                await StartServerAsync();
        };
    }

    /// <summary>
    /// Looks up the text for a key in the currently selected language, so a language change takes
    /// effect at the next call.
    /// </summary>
    private string T(string key) => WindowsTexts.Get(_settings.Language, key);

    /// <summary>
    /// Builds a new Icon from the embedded resource on each call; the form and the tray icon each
    /// get their own instance.
    /// </summary>
    private static Icon AppIcon()
    {
        using var stream = typeof(MainForm).Assembly
            .GetManifestResourceStream("Teclas.Configurator.Assets.teclas.ico")!;
        return new Icon(stream);
    }

    private void ApplyLocalization()
    {
        Text = T("app");
        lblPort.Text = T("port");
        lblScripts.Text = T("scripts");
        btnNewQR.Text = T("pair");
        btnChangeFolder.Text = T("chooseFolder");
        chkWindowsStart.Text = T("windowsStart");
        chkServiceStart.Text = T("serviceStart");
        tabDevices.Text = T("devices");
        tabCommands.Text = T("commands");
        tabScripts.Text = T("scriptsTab");
        tabLogs.Text = T("logs");
        colDeviceStatus.HeaderText = T("status");
        colDeviceName.HeaderText = T("name");
        colDeviceEdit.HeaderText = T("edit");
        colDeviceUnLink.HeaderText = T("unlink");
        colReLink.HeaderText = T("relink");
        colCommandActive.HeaderText = T("active");
        colCommandName.HeaderText = T("name");
        colCommandCategory.HeaderText = T("category");
        colScriptActive.HeaderText = T("active");
        colScriptName.HeaderText = T("name");
        colScriptCategory.HeaderText = T("category");
        // Items 0 and 1 are the Show and Exit entries in the order BuildTrayMenu adds them.
        if (_tray.ContextMenuStrip is { Items.Count: >= 2 })
        {
            _tray.ContextMenuStrip.Items[0].Text = T("show");
            _tray.ContextMenuStrip.Items[1].Text = T("exit");
        }
    }

    private void ConfigureRuntimeControls()
    {
        grdDevices.SelectionMode = grdCommands.SelectionMode = grdScripts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        // With column text used as the button value, every row's button shows the column's symbol.
        colDeviceEdit.UseColumnTextForButtonValue = colDeviceUnLink.UseColumnTextForButtonValue = colReLink.UseColumnTextForButtonValue = true;
        grdDevices.CellContentClick += DevicesCellClick;
        // Row indexes are list indexes, so a header click must not sort the rows.
        foreach (var grid in new[] { grdDevices, grdCommands, grdScripts })
            foreach (DataGridViewColumn column in grid.Columns) column.SortMode = DataGridViewColumnSortMode.NotSortable;
        // Both grids share the same commit-and-callback wiring; only the settings list they write
        // to differs.
        ConfigureAuthorizationGrid(grdCommands, UpdateCommandAuthorization);
        ConfigureAuthorizationGrid(grdScripts, UpdateScriptAuthorization);
    }

    private static void ConfigureAuthorizationGrid(DataGridView grid, Action<int, bool> update)
    {
        // A checkbox change stays "dirty" until the cell loses focus; committing it at once makes
        // CellValueChanged fire on the click itself.
        grid.CurrentCellDirtyStateChanged += (_, _) =>
        {
            if (grid.IsCurrentCellDirty)
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        };
        grid.CellValueChanged += (_, eventArgs) =>
        {
            // Column 0 is the checkbox column. The row index is used directly as an index into the
            // settings list; the columns are not sortable, so rows keep that list's order.
            if (eventArgs.RowIndex >= 0 && eventArgs.ColumnIndex == 0)
                update(eventArgs.RowIndex, grid.Rows[eventArgs.RowIndex].Cells[0].Value is true);
        };
    }

    private void LoadSettingsIntoControls()
    {
        _loading = true;
        nudPort.Value = _settings.Port;
        txtScripts.Text = _settings.ScriptsFolder;
        // The combo box holds display names, so the stored language must match one exactly; if
        // none matches, the first item is selected instead.
        cmbLanguage.SelectedItem = _settings.Language;
        if (cmbLanguage.SelectedIndex < 0) cmbLanguage.SelectedIndex = 0;
        chkWindowsStart.Checked = _settings.StartWithWindows;
        chkServiceStart.Checked = _settings.StartServerOnLaunch;
        // Refreshed before PopulateGrids, which lists _settings.Scripts.
        _server.RefreshAuthorizedScripts();
        ApplyLocalization();
        PopulateGrids();
        ApplyAuthorization();
        UpdateRunningUi(false);
        _loading = false;
    }

    private async void btnStartStop_Click(object sender, EventArgs e)
    {
        // A running server is stopped and the UI reset; otherwise the same path as the startup
        // auto-start is taken.
        if (_server.IsRunning) { await _server.StopAsync(); UpdateRunningUi(false); return; }
        await StartServerAsync();
    }

    private async Task StartServerAsync()
    {
        var port = decimal.ToInt32(nudPort.Value);
        // An empty string means the port is valid; anything else is the message shown to the user.
        var portError = AgentSettings.ValidatePort(port);
        if (portError.Length > 0)
        {
            MessageBox.Show(portError, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // The port is saved before the start is attempted, so it is kept even if the server then
        // fails to start.
        _settings.Port = port;
        Save();
        try
        {
            await _server.StartAsync();
            UpdateRunningUi(true);
        }
        catch (Exception error)
        {
            // The "{0}" placeholder in the localized text is replaced with the exception message.
            Log(new LogEntry(DateTimeOffset.Now, "Error", T("cannotStart").Replace("{0}", error.Message)));
            MessageBox.Show(T("startError"), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void btnNewQR_Click(object sender, EventArgs e) => ShowPairing();
    /// <summary>
    /// Pairing needs a running server; when a device id is passed, the ticket re-links that device
    /// instead of adding a new one.
    /// </summary>
    private void ShowPairing(Guid? existingDeviceId = null)
    {
        if (!_server.IsRunning)
        {
            MessageBox.Show(T("startBeforePair"), Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return;
        }
        var endpoint = NetworkAddressResolver.GetLocalEndpoint();
        using var dialog = new PairingForm(_server.CreatePairingTicket(endpoint.IpAddress, endpoint.MacAddress, existingDeviceId), _settings.Language);
        // Stored so OnAgentChanged can close the dialog once pairing completes; the finally block
        // clears it whether the dialog was closed by the user or by the event.
        _pairingDialog = dialog;
        try { dialog.ShowDialog(this); }
        finally { _pairingDialog = null; }
    }

    private void cmbLanguage_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Ignored while loading or when nothing is selected; otherwise every localized surface is
        // redrawn, including grid cells that embed translated text.
        if (_loading || cmbLanguage.SelectedItem is not string language)
            return;
        _settings.Language = language;
        Save();
        ApplyLocalization();
        PopulateGrids();
        ApplyAuthorization();
        UpdateRunningUi(_server.IsRunning);
    }

    private void btnChangeFolder_Click(object sender, EventArgs e)
    {
        // Opens at the current path if it exists, otherwise at the user's Documents folder.
        using var dialog = new FolderBrowserDialog
        {
            SelectedPath = Directory.Exists(txtScripts.Text) ? txtScripts.Text : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
            Description = T("folderDescription")
        };
        if (dialog.ShowDialog(this) != DialogResult.OK) return;
        txtScripts.Text = dialog.SelectedPath;
        _settings.ScriptsFolder = dialog.SelectedPath;
        // A newly chosen folder always starts unauthorized, so the user must authorize it
        // explicitly.
        _settings.ScriptsFolderAuthorized = false;
        _server.RefreshAuthorizedScripts();
        Save();
        PopulateGrids();
        ApplyAuthorization();
    }

    /// <summary>
    /// Toggles authorization of the scripts folder. The folder must exist only when authorizing;
    /// revoking works even if it has been deleted.
    /// </summary>
    private void btnAllowUnallowFolder_Click(object sender, EventArgs e)
    {
        var path = txtScripts.Text.Trim();
        if (!_settings.ScriptsFolderAuthorized && !Directory.Exists(path))
        {
            MessageBox.Show(T("folderMissing"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        _settings.ScriptsFolder = path;
        _settings.ScriptsFolderAuthorized = !_settings.ScriptsFolderAuthorized;
        _server.RefreshAuthorizedScripts();
        Save();
        PopulateGrids();
        ApplyAuthorization();
        Log(new(DateTimeOffset.Now, "Info", _settings.ScriptsFolderAuthorized ? T("folderAuthorized") : T("folderUnauthorized")));
    }

    private void chkWindowsStart_CheckedChanged(object sender, EventArgs e)
    {
        if (_loading) return;
        try
        {
            // The path is quoted so Windows can start an executable whose path contains spaces;
            // DeleteValue with false does not throw when the value is absent.
            using var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);
            if (chkWindowsStart.Checked) key?.SetValue(StartupValueName, $"\"{Application.ExecutablePath}\"");
            else key?.DeleteValue(StartupValueName, false);
            _settings.StartWithWindows = chkWindowsStart.Checked;
            Save();
        }
        catch (UnauthorizedAccessException)
        {
            // The handler is detached while the box is reverted to the stored state, so the revert
            // does not write the registry again.
            chkWindowsStart.CheckedChanged -= chkWindowsStart_CheckedChanged;
            chkWindowsStart.Checked = _settings.StartWithWindows;
            chkWindowsStart.CheckedChanged += chkWindowsStart_CheckedChanged;
            MessageBox.Show(T("startupDenied"), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private void chkServiceStart_CheckedChanged(object sender, EventArgs e)
    {
        if (_loading) return;
        _settings.StartServerOnLaunch = chkServiceStart.Checked;
        Save();
    }

    private void UpdateCommandAuthorization(int rowIndex, bool enabled)
    {
        // The bounds check guards against a grid row with no matching list entry; _loading skips
        // saves triggered while PopulateGrids fills the rows.
        if (_loading || rowIndex >= _settings.Commands.Count) return;
        _settings.Commands[rowIndex].Enabled = enabled;
        Save();
        Log(new(DateTimeOffset.Now, "Info", $"{_settings.Commands[rowIndex].Name}: {(enabled ? T("authorized") : T("unauthorized"))}."));
    }

    private void UpdateScriptAuthorization(int rowIndex, bool enabled)
    {
        if (_loading || rowIndex >= _settings.Scripts.Count) return;
        _settings.Scripts[rowIndex].Enabled = enabled;
        Save();
        Log(new(DateTimeOffset.Now, "Info", $"{_settings.Scripts[rowIndex].Name}: {(enabled ? T("authorized") : T("unauthorized"))}."));
    }

    /// <summary>
    /// CellContentClick fires for the button cells; the clicked column picks the action. Edit
    /// ignores a blank or cancelled name, and unlinking asks for confirmation first.
    /// </summary>
    private void DevicesCellClick(object? sender, DataGridViewCellEventArgs eventArgs)
    {
        if (eventArgs.RowIndex < 0 || eventArgs.RowIndex >= _settings.Devices.Count) return;
        var device = _settings.Devices[eventArgs.RowIndex];
        if (eventArgs.ColumnIndex == colDeviceEdit.Index)
        {
            var name = Prompt.Show(T("deviceName"), T("editDevice"), device.Name, T("save"));
            // The name is trimmed before it is stored, so "  Phone " becomes "Phone".
            if (!string.IsNullOrWhiteSpace(name)) { device.Name = name.Trim(); Save(); PopulateGrids(); }
        }
        else if (eventArgs.ColumnIndex == colDeviceUnLink.Index && MessageBox.Show(T("unlinkQuestion").Replace("{0}", device.Name), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
        {
            _settings.Devices.Remove(device); Save(); PopulateGrids(); Log(new(DateTimeOffset.Now, "Info", T("deviceUnlinked")));
        }
        else if (eventArgs.ColumnIndex == colReLink.Index) ShowPairing(device.Id);
    }

    /// <summary>
    /// Rows are added in list order so a row index equals the list index used by the click and
    /// checkbox handlers.
    /// </summary>
    private void PopulateGrids()
    {
        _loading = true;
        grdDevices.Rows.Clear();
        foreach (var device in _settings.Devices)
            grdDevices.Rows.Add(device.IsConnected ? $"● {T("connected")}" : $"○ {T("disconnected")}", device.Name, "✎", "×", "⟲");
        grdCommands.Rows.Clear();
        foreach (var command in _settings.Commands)
            grdCommands.Rows.Add(command.Enabled, command.Name, command.Category);
        grdScripts.Rows.Clear();
        foreach (var script in _settings.Scripts)
            grdScripts.Rows.Add(script.Enabled, script.Name, T("scriptsTab"));
        _loading = false;
    }

    private void ApplyAuthorization()
    {
        btnAllowUnallowFolder.Text = _settings.ScriptsFolderAuthorized ? T("unauthorize") : T("authorize");
        btnAllowUnallowFolder.BackColor = _settings.ScriptsFolderAuthorized ? Color.FromArgb(244, 204, 204) : Color.FromArgb(128, 255, 128);
        // The path box is locked while the folder is authorized, so the authorized path cannot be
        // edited in place.
        txtScripts.ReadOnly = _settings.ScriptsFolderAuthorized;
    }

    private void UpdateRunningUi(bool running)
    {
        btnStartStop.Text = running ? T("stop") : T("start");
        btnStartStop.BackColor = running ? Color.FromArgb(244, 204, 204) : Color.FromArgb(128, 255, 128);
        nudPort.Enabled = !running;
        var endpoint = NetworkAddressResolver.GetLocalEndpoint();
        lblStatus.Text = running
            ? $"{T("running")} · WSS {endpoint.IpAddress}:{_settings.Port} · {_settings.Devices.Count(device => device.IsConnected)} {T("connected")}"
            : T("stopped");
        // The translated tray text receives the port as its {0} argument.
        _tray.Text = running ? string.Format(T("trayRunning"), _settings.Port) : T("trayStopped");
    }

    /// <summary>
    /// Server events may be raised off the UI thread; the call re-posts itself to the UI thread,
    /// then saves, redraws and closes any open pairing dialog.
    /// </summary>
    private void OnAgentChanged() { if (IsDisposed) return; if (InvokeRequired) { BeginInvoke(OnAgentChanged); return; } Save(); PopulateGrids(); UpdateRunningUi(_server.IsRunning); _pairingDialog?.Close(); }
    /// <summary>
    /// Newest entries go on top, and the oldest are dropped from the bottom once the list exceeds
    /// the store's maximum.
    /// </summary>
    private void AddLog(LogEntry item)
    {
        var line = $"{item.Timestamp:HH:mm:ss} [{item.Level}] {item.Message}";
        // Before the window handle exists, as during construction, the item is inserted directly
        // instead of being marshalled.
        if (IsHandleCreated && InvokeRequired) { BeginInvoke(() => AddLog(item)); return; }
        lstLogs.Items.Insert(0, line);
        while (lstLogs.Items.Count > SettingsStore.MaximumLogEntries) lstLogs.Items.RemoveAt(lstLogs.Items.Count - 1);
    }
    private void ShowRemoteNotification(string message)
    {
        if (IsDisposed) return;
        if (InvokeRequired) { BeginInvoke(() => ShowRemoteNotification(message)); return; }
        // The balloon is shown for 5000 ms, and the event is recorded in the log.
        _tray.ShowBalloonTip(5000, T("app"), message, ToolTipIcon.Info);
        Log(new LogEntry(DateTimeOffset.Now, "Info", T("notificationShown")));
    }
    /// <summary>
    /// Persists the entry to the store first, then shows it in the list.
    /// </summary>
    private void Log(LogEntry item) { _store.AppendLog(item); AddLog(item); }
    /// <summary>
    /// Only IOException is caught; the failure is shown through AddLog, so it is not written to the
    /// stored log.
    /// </summary>
    private void Save() { try { _store.Save(_settings); } catch (IOException error) { AddLog(new(DateTimeOffset.Now, "Error", T("saveError").Replace("{0}", error.Message))); } }
    private ContextMenuStrip BuildTrayMenu()
    {
        var menu = new ContextMenuStrip();
        menu.Items.Add(T("show"), null, (_, _) => RestoreWindow());
        // Exit goes through Close(), so it runs the same two-pass shutdown in OnFormClosing.
        menu.Items.Add(T("exit"), null, (_, _) => Close());
        return menu;
    }
    private void OnResize(object? sender, EventArgs e)
    {
        // Minimizing hides the window from the taskbar, leaving only the tray icon, with a
        // one-second hint balloon.
        if (WindowState == FormWindowState.Minimized)
        {
            Hide();
            _tray.ShowBalloonTip(1000, T("app"), T("trayHint"), ToolTipIcon.Info);
        }
    }
    /// <summary>
    /// Show comes before restoring the state so a window hidden while minimized comes back at
    /// normal size and in focus.
    /// </summary>
    private void RestoreWindow() { Show(); WindowState = FormWindowState.Normal; Activate(); }
    /// <summary>
    /// The first close is cancelled so the server can stop asynchronously, then Close() runs again.
    /// On that second pass _allowClose lets it through, which prevents an endless close loop.
    /// Enabled = false blocks input while the stop is awaited; the window is enabled again before
    /// the second Close(), which a disabled window may ignore.
    /// </summary>
    private async void OnFormClosing(object? sender, FormClosingEventArgs e)
    {
        if (_allowClose) return;
        e.Cancel = true;
        _allowClose = true;
        Enabled = false;
        await _server.StopAsync();
        Save();
        // The tray icon is hidden and disposed before the final Close(), so it does not remain in
        // the notification area after the window is gone.
        _tray.Visible = false;
        _tray.Dispose();
        Enabled = true;
        Close();
    }

    /// <summary>
    /// Opens the About dialog modally; clicking the logo is its only entry point here.
    /// </summary>
    private void imgLogo_Click(object sender, EventArgs e)
    {
        using var dialog = new AboutForm();
        dialog.ShowDialog();
    }
}
