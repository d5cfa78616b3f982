namespace Teclas.Configurator;

/// <summary>
/// What the .NET Windows Forms templates generate, written by hand because net48 has no generator.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
