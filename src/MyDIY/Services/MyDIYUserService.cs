using System.Text.Json;

namespace MyDIY;

public class MyDIYUser
{
    public string Username { get; set; }
    public string Role { get; set; }
    public bool IsLoggedIn { get; set; }
}

// Les membres de l'appareil, gardés en JSON dans le dossier de l'application
public static class MyDIYUserService
{
    private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "users.json");

    // Les membres enregistrés ; au premier lancement, le membre local (invité)
    public static List<MyDIYUser> Load => File.Exists(FilePath)
        ? JsonSerializer.Deserialize<List<MyDIYUser>>(File.ReadAllText(FilePath))
        : new List<MyDIYUser> { new MyDIYUser { Username = "Invité", Role = LangResources.Instance.T("MemberCurrentRole"), IsLoggedIn = true } };

    public static void Save(List<MyDIYUser> users)
    {
        File.WriteAllText(FilePath, JsonSerializer.Serialize(users));
    }

    // Le membre connecté (ou le premier) devient administrateur
    public static void UpgradeCurrentToAdmin()
    {
        var users = Load;
        var user = users.FirstOrDefault(u => u.IsLoggedIn) ?? users.First();
        user.Role = "Admin";
        Save(users);
    }
}
