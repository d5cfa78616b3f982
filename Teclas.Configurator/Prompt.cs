/*
 * Asks for one line of text in a small modal dialog, prefilled with a given value.
 */
namespace Teclas.Configurator;

internal static class Prompt
{
    /// <summary>
    /// Returns the edited text when the save button or Enter closes the dialog, and null when it is
    /// closed any other way, such as with the title bar's close button.
    /// </summary>
    public static string? Show(string text, string caption, string value, string saveText)
    {
        using var form = new Form
        {
            Text = caption,
            ClientSize = new Size(310, 115),
            FormBorderStyle = FormBorderStyle.FixedDialog,
            StartPosition = FormStartPosition.CenterParent,
            MaximizeBox = false,
            MinimizeBox = false
        };
        var input = new TextBox { Text = value, Location = new Point(15, 40), Size = new Size(280, 25) };
        var save = new Button { Text = saveText, DialogResult = DialogResult.OK, Location = new Point(135, 78) };
        form.Controls.AddRange([new Label { Text = text, Location = new Point(15, 15), AutoSize = true }, input, save]);
        form.AcceptButton = save;
        return form.ShowDialog() == DialogResult.OK ? input.Text : null;
    }
}
