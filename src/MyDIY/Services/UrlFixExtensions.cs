using System.Text.RegularExpressions;

namespace MyDIY;

// Petites retouches des adresses ; une adresse bien formée reste telle quelle
public static class UrlFixExtensions
{
    // Espaces autour et barres obliques inversées
    public static string FixSpacesAndBackslashes(this string url) => url.Trim().Replace('\\', '/');

    // Barres obliques doublées dans le chemin (pas celles de « http:// »)
    public static string FixDoubleSlashes(this string url) => Regex.Replace(url, "(?<!:)/{2,}", "/");
}
