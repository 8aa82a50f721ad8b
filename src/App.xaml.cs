namespace ZalraVex;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        // SettingsPage restarts the shell by setting MainPage again.
        MainPage = new AppShell();
    }
}
