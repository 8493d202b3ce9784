/*
 * Keeps each module's installed flag as a boolean preference keyed by its id; install and
 * uninstall wait a fixed delay, then set the key IsInstalled reads.
 */
namespace MyDIY;

public static class ModuleService
{
    public static bool IsInstalled(string moduleId) {
        // A module whose key was never written reads as not installed.
        return Preferences.Get($"module_{moduleId}_installed", false);
    }

    public static async Task InstallModuleAsync(string moduleId) {
        await Task.Delay(2000); // Installation simulée
        Preferences.Set($"module_{moduleId}_installed", true);
    }

    public static async Task UninstallModuleAsync(string moduleId) {
        await Task.Delay(1000);
        Preferences.Set($"module_{moduleId}_installed", false);
    }
}
