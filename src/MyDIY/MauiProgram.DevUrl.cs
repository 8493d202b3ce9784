namespace MyDIY;

public static partial class MauiProgram
{
    // Adresse du serveur MyDIY : variable d'environnement MYDIY_DEV_URL, sinon le serveur local
    public static string DevUrl =>
        Environment.GetEnvironmentVariable("MYDIY_DEV_URL") is { Length: > 0 } url ? url : "http://localhost:5080";
}
