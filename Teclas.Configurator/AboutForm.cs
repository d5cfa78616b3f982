namespace Teclas.Configurator;

/// <summary>
/// Modal dialog opened by the logo: the program's picture, name and version, and a button that
/// closes it.
/// </summary>
internal sealed class AboutForm : Form
{
    public AboutForm()
    {
        Text = "Teclas";
        ClientSize = new Size(300, 250);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        var close = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(112, 210) };
        Controls.AddRange([
            new PictureBox { Image = Properties.Resources.Móvil_Pc_transparente, Location = new Point(50, 15), Size = new Size(200, 150), SizeMode = PictureBoxSizeMode.Zoom },
            new Label { Text = $"Teclas v.{typeof(AboutForm).Assembly.GetName().Version.ToString(2)}", Location = new Point(15, 175), Size = new Size(270, 25), TextAlign = ContentAlignment.MiddleCenter },
            close]);
        AcceptButton = close;
    }
}
