/*
 * Exercises the Configurator's main window without real clicks. The tests read its private control
 * fields and invoke its private handlers through reflection, then pump the message loop until the
 * UI shows the change. The constructor deletes the settings and log files beside the test binary,
 * and the restart and close tests then check that the window writes those same files back. Because
 * the tests reach members by name, renaming a private field or handler breaks them at run time,
 * not at compile time.
 */
using System.Reflection;
using System.Text.Json;
using System.Windows.Forms;
using Teclas.Configurator;
using Teclas.Domain;
using Xunit;

namespace Teclas.Tests;

/// <summary>
/// The Configurator's window, built as Program builds it, under Xvfb. Each test starts from no
/// stored settings or logs.
/// </summary>
public class ConfiguratorTests
{
    public ConfiguratorTests()
    {
        foreach (var name in new[] { "settings.v1.json", "logs.v1.jsonl" }) File.Delete(Path.Combine(AppContext.BaseDirectory, name));
    }

    /// <summary>
    /// Reads a private instance field by name; a renamed field fails the test with a
    /// NullReferenceException.
    /// </summary>
    private static T Field<T>(object target, string name) => (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(target)!;

    /// <summary>
    /// Invokes a private instance method by name, here used for event handlers that take a sender
    /// and EventArgs.
    /// </summary>
    private static void Call(object target, string name, params object?[] arguments) =>
        target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(target, arguments);

    /// <summary>
    /// Work finishes back on the UI thread, so this processes pending messages every 20 ms for up
    /// to 250 tries, about five seconds, before asserting.
    /// </summary>
    private static void Pump(Func<bool> condition)
    {
        for (var tries = 0; tries < 250 && !condition(); tries++) { Application.DoEvents(); Thread.Sleep(20); }
        Assert.True(condition());
    }

    [Fact]
    public void OpensWithTheStoredLogsPassingOverACutOffLine()
    {
        // Writes one valid entry followed by a second line cut off mid-value; the window must skip
        // the broken line instead of failing to open.
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "logs.v1.jsonl"), JsonSerializer.Serialize(new LogEntry(DateTimeOffset.Now, "Info", "kept")) + "\n{\"Timestamp\":\"2026-12-");
        using var form = new MainForm();
        form.Show();
        var logs = Field<ListBox>(form, "lstLogs");
        // Expects two items: the window's own opening message first, then the stored entry.
        Pump(() => logs.Items.Count == 2);
        Assert.EndsWith("[Info] Aplicación abierta; el agente permanece detenido.", (string)logs.Items[0]);
        Assert.EndsWith("[Info] kept", (string)logs.Items[1]);
        Assert.NotNull(Field<PictureBox>(form, "imgLogo").Image);
    }

    [Fact]
    public void HeaderClicksLeaveTheRowsOnTheirItems()
    {
        using var form = new MainForm();
        form.Show();
        var settings = Field<AgentSettings>(form, "_settings");
        settings.Devices.AddRange([new PairedDevice { Name = "Zeta" }, new PairedDevice { Name = "Alfa" }]);
        Call(form, "PopulateGrids");
        var grids = new[] { "grdDevices", "grdCommands", "grdScripts" }.Select(name => Field<DataGridView>(form, name)).ToList();
        // DataGridView's protected header-click handler is invoked directly, so every column gets
        // the same sort request a real click would give.
        var headerClick = typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)!;
        foreach (var grid in grids)
            foreach (DataGridViewColumn column in grid.Columns)
                headerClick.Invoke(grid, [new DataGridViewCellMouseEventArgs(column.Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0))]);

        // After all the header clicks, rows must stay in insertion order, so Zeta remains above
        // Alfa.
        Assert.Equal(["Zeta", "Alfa"], grids[0].Rows.Cast<DataGridViewRow>().Select(row => row.Cells[1].Value));
        Assert.Equal(settings.Commands.Select(command => command.Name), grids[1].Rows.Cast<DataGridViewRow>().Select(row => row.Cells[1].Value));
        // Ticking column 0 of a row must enable the command named in that same row, which shows
        // the row still maps to its item.
        grids[1].Rows[15].Cells[0].Value = true;
        Assert.True(settings.Commands.Single(command => command.Name == (string)grids[1].Rows[15].Cells[1].Value).Enabled);
    }

    [Fact]
    public void StartStopAndTheSettingsSurviveARestart()
    {
        var port = TestAgent.FreePort();
        using (var form = new MainForm())
        {
            form.Show();
            var status = Field<Label>(form, "lblStatus");
            var tray = Field<NotifyIcon>(form, "_tray");
            Field<NumericUpDown>(form, "nudPort").Value = port;
            // The same handler toggles: the first call starts the agent and the second stops it.
            Call(form, "btnStartStop_Click", form, EventArgs.Empty);
            Pump(() => status.Text.StartsWith("En ejecución · WSS "));
            Assert.Equal($"Teclas — WSS {port}", tray.Text);
            Call(form, "btnStartStop_Click", form, EventArgs.Empty);
            Pump(() => status.Text.StartsWith("Detenido"));
            Assert.Equal("Teclas — detenido", tray.Text);
            // Language and start option are changed while the window is open, so they must be
            // saved by the time the using block disposes it.
            Field<ComboBox>(form, "cmbLanguage").SelectedItem = "English";
            Field<CheckBox>(form, "chkServiceStart").Checked = true;
        }
        // A new window reads the saved settings: the port comes back, the texts are in English,
        // and the agent runs on Show without Start being pressed.
        using var restarted = new MainForm();
        Assert.Equal(port, Field<NumericUpDown>(restarted, "nudPort").Value);
        restarted.Show();
        Pump(() => Field<Label>(restarted, "lblStatus").Text.StartsWith("Running · WSS "));
        Call(restarted, "btnStartStop_Click", restarted, EventArgs.Empty);
        Pump(() => Field<Label>(restarted, "lblStatus").Text == "Stopped · press Start to open the server");
    }

    [Fact]
    public void ClosingTheWindowStopsTheAgentSavesAndEnds()
    {
        // Not in a using block, because Close itself must dispose the form.
        var form = new MainForm();
        form.Show();
        var server = Field<Teclas.Agent.AgentServer>(form, "_server");
        Field<NumericUpDown>(form, "nudPort").Value = TestAgent.FreePort();
        Call(form, "btnStartStop_Click", form, EventArgs.Empty);
        Pump(() => server.IsRunning);
        form.Close();
        Pump(() => form.IsDisposed);
        Assert.False(server.IsRunning);
        Assert.True(File.Exists(Path.Combine(AppContext.BaseDirectory, "settings.v1.json")));
        // The last JSON log line must end with the stop message, so the agent is stopped and
        // logged before the log file is written.
        Assert.EndsWith("\"Agente detenido.\"}", File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "logs.v1.jsonl")).Last());
    }

    [Fact]
    public void AuthorizingAFolderListsItsScriptsAndRevokingEmptiesThem()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        File.WriteAllText(Path.Combine(folder, "backup.bat"), string.Empty);
        File.WriteAllText(Path.Combine(folder, "notes.txt"), string.Empty);
        using var form = new MainForm();
        var scripts = Field<DataGridView>(form, "grdScripts");
        Field<TextBox>(form, "txtScripts").Text = folder;
        // The button toggles. The first call lists only backup.bat, shown without its extension,
        // and leaves notes.txt out; the second call revokes the folder and empties the grid.
        Call(form, "btnAllowUnallowFolder_Click", form, EventArgs.Empty);
        Assert.Equal("backup", Assert.Single(scripts.Rows.Cast<DataGridViewRow>()).Cells[1].Value);
        Call(form, "btnAllowUnallowFolder_Click", form, EventArgs.Empty);
        Assert.Empty(scripts.Rows.Cast<DataGridViewRow>());
    }

    [Fact]
    public void TheLogoOpensTheDialogWithTheProgramsNameAndVersion()
    {
        using var form = new MainForm();
        form.Show();
        System.Drawing.Image? picture = null;
        string[] texts = [];
        // ShowDialog blocks imgLogo_Click, so a timer ticking inside the dialog's message loop
        // captures the picture and labels, then closes the dialog to let the call return.
        using var timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (_, _) =>
        {
            // Matched by type name, since the dialog type is not referenced here.
            var shown = Application.OpenForms.OfType<Form>().FirstOrDefault(item => item.GetType().Name == "AboutForm");
            if (shown == null) return;
            picture = shown.Controls.OfType<PictureBox>().Single().Image;
            texts = shown.Controls.OfType<Label>().Select(label => label.Text).ToArray();
            shown.Close();
        };
        timer.Start();
        Call(form, "imgLogo_Click", form, EventArgs.Empty);
        Assert.NotNull(picture);
        Assert.Contains("Teclas v.1.0", texts);
    }
}
