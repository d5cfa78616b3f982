/*
 * Entry point: applies the project's WinForms settings and runs MainForm until it closes.
 */
namespace Teclas.Configurator;

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.Run(new MainForm());
    }
}
