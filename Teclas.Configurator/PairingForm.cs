/*
 * Shows a fixed-size dialog with a QR code built from a pairing ticket's payload and a countdown
 * to the ticket's expiry. A one-second WinForms timer calls Tick, which refreshes the label with
 * the seconds left, rounded up, and closes the dialog once the expiry time has passed. The timer
 * is disposed when the form closes.
 */
using Teclas.Domain;

namespace Teclas.Configurator;

internal sealed class PairingForm : Form
{
    private readonly PairingTicket _ticket;
    private readonly string _language;
    /// <summary>
    /// Looks up localized text for the language given at construction.
    /// </summary>
    private string T(string key) => WindowsTexts.Get(_language, key);
    private readonly System.Windows.Forms.Timer _timer = new() { Interval = 1000 };
    private readonly Label _countdown = new() { AutoSize = true };

    public PairingForm(PairingTicket ticket, string language)
    {
        _ticket = ticket;
        _language = language;
        Text = T("pairTitle");
        ClientSize = new Size(330, 420);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = MinimizeBox = false;
        StartPosition = FormStartPosition.CenterParent;
        var instruction = new Label
        {
            Text = T("pairInstruction"),
            Location = new Point(16, 10),
            Size = new Size(298, 70),
            TextAlign = ContentAlignment.MiddleCenter,
            Font = new Font("Segoe UI", 10f, FontStyle.Bold)
        };
        Controls.Add(instruction);
        using var generator = new QRCoder.QRCodeGenerator();
        // ECC level Q lets the code still be read with roughly a quarter of it damaged.
        using var data = generator.CreateQrCode(ticket.Payload, QRCoder.QRCodeGenerator.ECCLevel.Q);
        using var qr = new QRCoder.QRCode(data);
        // Seven pixels per module; the PictureBox zooms the bitmap to fit 225×225.
        var image = qr.GetGraphic(7);
        Controls.Add(new PictureBox { Image = image, Location = new Point(52, 80), Size = new Size(225, 225), SizeMode = PictureBoxSizeMode.Zoom });
        Controls.Add(new Label { Text = T("pairNotice"), Location = new Point(28, 315), Size = new Size(274, 35), TextAlign = ContentAlignment.MiddleCenter });
        _countdown.Location = new Point(110, 345);
        Controls.Add(_countdown);
        _timer.Tick += (_, _) => Tick();
        _timer.Start();
        // Runs once at once, so the label has text before the first tick a second later.
        Tick();
        FormClosed += (_, _) => _timer.Dispose();
    }

    private void Tick()
    {
        var remaining = _ticket.ExpiresAtUtc - DateTimeOffset.UtcNow;
        // e.g. 12.3 s left shows 13; at zero or below, the dialog closes and FormClosed disposes
        // the timer.
        if (remaining <= TimeSpan.Zero) Close();
        else _countdown.Text = string.Format(T("expires"), Math.Ceiling(remaining.TotalSeconds));
    }
}
