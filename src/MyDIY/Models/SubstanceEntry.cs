/*
 * A substance record holding plain text fields plus an integer danger level and an IARC group
 * string, with derived colors and a label for UI display. Each derived property re-evaluates its
 * switch on every read, so it follows the current value of Categorie, Danger or IarcGroupe without
 * any stored state.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MyDIY;

// ══════════════════════════════════════════════════════════════════════════════
//  SubstanceEntry  —  donnée pure
// ══════════════════════════════════════════════════════════════════════════════
public class SubstanceEntry : System.ComponentModel.INotifyPropertyChanged
{
    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    
    public string  Nom             { get; set; } = "";
    public string  NomScientifique { get; set; } = "";
    public string  Categorie       { get; set; } = "";
    public string  Description     { get; set; } = "";
    public string  Quantite        { get; set; } = "";
    /// <summary>
    /// Read as a 0–4 scale by the badge properties below: only 2, 3 and 4 have their own cases, so
    /// 0, 1, negatives and values above 4 all get the "Nocif" label and the default colors.
    /// </summary>
    public int     Danger           { get; set; }
    /// <summary>
    /// The "—" default matches no IARC case, so a new entry shows the grey fallback badge until a
    /// group is assigned.
    /// </summary>
    public string  IarcGroupe       { get; set; } = "—";

    // ── Couleurs calculées depuis Categorie ───────────────────────────────────
    public Microsoft.Maui.Graphics.Color CatColor => Categorie switch
    {
        "Cancérigène" => Microsoft.Maui.Graphics.Color.FromArgb("#F43F5E"),
        "Toxique"     => Microsoft.Maui.Graphics.Color.FromArgb("#F97316"),
        "Irritant"    => Microsoft.Maui.Graphics.Color.FromArgb("#F59E0B"),
        "Métaux"      => Microsoft.Maui.Graphics.Color.FromArgb("#8B5CF6"),
        "Gaz"         => Microsoft.Maui.Graphics.Color.FromArgb("#3B82F6"),
        _             => Microsoft.Maui.Graphics.Color.FromArgb("#94A3B8")
    };

    /// <summary>
    /// Light background paired with CatColor for the same category; the empty default Categorie
    /// falls to the neutral slate tint.
    /// </summary>
    public Microsoft.Maui.Graphics.Color CatBg => Categorie switch
    {
        "Cancérigène" => Microsoft.Maui.Graphics.Color.FromArgb("#FEF2F2"),
        "Toxique"     => Microsoft.Maui.Graphics.Color.FromArgb("#FFF7ED"),
        "Irritant"    => Microsoft.Maui.Graphics.Color.FromArgb("#FFFBEB"),
        "Métaux"      => Microsoft.Maui.Graphics.Color.FromArgb("#F5F3FF"),
        "Gaz"         => Microsoft.Maui.Graphics.Color.FromArgb("#EFF6FF"),
        _             => Microsoft.Maui.Graphics.Color.FromArgb("#F8FAFC")
    };

    /// <summary>
    /// Delegates to CatColor, so changing the category palette there also changes this foreground.
    /// </summary>
    public Microsoft.Maui.Graphics.Color CatFg => CatColor; // même teinte que CatColor

    // ── Badge danger (0–4) ────────────────────────────────────────────────────
    public string DangerLabel => Danger switch { 4 => "☠ Cancérigène avéré", 3 => "▲ Très dangereux", 2 => "△ Dangereux", _ => "⬇ Nocif" };

    /// <summary>
    /// Levels 4, 3 and 2 reuse the Cancérigène, Toxique and Irritant backgrounds, so the danger
    /// badge and the category chip share a tint.
    /// </summary>
    public Microsoft.Maui.Graphics.Color DangerBg => Danger switch { 4 => Microsoft.Maui.Graphics.Color.FromArgb("#FEF2F2"), 3 => Microsoft.Maui.Graphics.Color.FromArgb("#FFF7ED"), 2 => Microsoft.Maui.Graphics.Color.FromArgb("#FFFBEB"), _ => Microsoft.Maui.Graphics.Color.FromArgb("#F8FAFC") };
    /// <summary>
    /// The fallback foreground #64748B is darker than CatColor's fallback #94A3B8.
    /// </summary>
    public Microsoft.Maui.Graphics.Color DangerFg => Danger switch { 4 => Microsoft.Maui.Graphics.Color.FromArgb("#F43F5E"), 3 => Microsoft.Maui.Graphics.Color.FromArgb("#F97316"), 2 => Microsoft.Maui.Graphics.Color.FromArgb("#F59E0B"), _ => Microsoft.Maui.Graphics.Color.FromArgb("#64748B") };

    // ── Badge IARC — depuis `IarcGroupe` ("1"/"2A"/"2B"/"3") ─────────────────
    public Microsoft.Maui.Graphics.Color IarcBg => IarcGroupe switch
    {
        "1"  => Microsoft.Maui.Graphics.Color.FromArgb("#FEF2F2"),
        "2A" => Microsoft.Maui.Graphics.Color.FromArgb("#FFF7ED"),
        "2B" => Microsoft.Maui.Graphics.Color.FromArgb("#FFFBEB"),
        _    => Microsoft.Maui.Graphics.Color.FromArgb("#F8FAFC")
    };

    /// <summary>
    /// String cases match exactly and are case-sensitive: "3", "2a" or " 1" fall to the grey
    /// default.
    /// </summary>
    public Microsoft.Maui.Graphics.Color IarcFg => IarcGroupe switch
    {
        "1"  => Microsoft.Maui.Graphics.Color.FromArgb("#F43F5E"),
        "2A" => Microsoft.Maui.Graphics.Color.FromArgb("#F97316"),
        "2B" => Microsoft.Maui.Graphics.Color.FromArgb("#F59E0B"),
        _    => Microsoft.Maui.Graphics.Color.FromArgb("#94A3B8")
    };
}
