
/*
 * Holds shared constants for the aroma page: an accent, a light and a border colour for each of
 * the DIY and MIX sets, plus the family names for each set. Being static readonly, they are built
 * once and shared by every page instance.
 */
namespace MyDIY;

public partial class AromesPage : ContentPage
{
    // ── Couleurs DIY ───────────────────────────────────────────────────────
    private static readonly Color DiyAccent = Color.FromArgb("#EC4899");
    private static readonly Color DiyLight  = Color.FromArgb("#FDF2F8");
    /// <summary>
    /// Six-digit hex strings carry no alpha part, so these colours are fully opaque.
    /// </summary>
    private static readonly Color DiyBorder = Color.FromArgb("#FBCFE8");

    // ── Couleurs MIX ───────────────────────────────────────────────────────
    private static readonly Color MixAccent = Color.FromArgb("#8B5CF6");
    private static readonly Color MixLight  = Color.FromArgb("#F5F3FF");
    private static readonly Color MixBorder = Color.FromArgb("#DDD6FE");

    // ── Familles DIY ───────────────────────────────────────────────────────
    private static readonly string[] FamillesDiy =
        { "Fruité", "Gourmand", "Frais", "Floral", "Tabac", "Autre" };

    // ── Familles MIX ───────────────────────────────────────────────────────
    private static readonly string[] FamillesMix =
        { "Fruité", "Alcool", "Floral", "Gourmand", "Frais", "Autre" };
}
