namespace WinFormsApp1
{
    /// <summary>
    /// The net48 form of the start-up configuration that Program.Main calls before Form1 is created.
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
