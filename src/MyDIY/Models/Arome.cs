/*
 * In-memory flavour model whose Statut string selects matching background and foreground colours.
 * StatutFromQuantite maps a quantity to one of the three status strings, but nothing here assigns
 * its result to Statut.
 */
using Microsoft.Maui.Graphics;

namespace MyDIY;

public class Arome
{
    public string Nom { get; set; } = "";
    public string Marque { get; set; } = "";
    public string Categorie { get; set; } = "DIY";   // "DIY" ou "Mixologie"
    public string Famille { get; set; } = "Autre";
    public string Description { get; set; } = "";
    public int Quantite { get; set; } = 0;
    public int Dosage { get; set; } = 5;
    public string Statut { get; set; } = "OPTIMAL";   // OPTIMAL, FAIBLE, CRITIQUE

    /// <summary>
    /// A Dosage of zero or less shows a dash instead of a number.
    /// </summary>
    public string DosageDisplay => Dosage > 0 ? $"{Dosage}" : "—";

    /// <summary>
    /// Any Statut other than the three known values falls back to neutral slate tones, here and in
    /// StatutFg.
    /// </summary>
    public Color StatutBg => Statut switch
    {
        "CRITIQUE" => Color.FromArgb("#FEF2F2"),
        "FAIBLE"   => Color.FromArgb("#FFFBEB"),
        "OPTIMAL"  => Color.FromArgb("#F0FDF4"),
        _          => Color.FromArgb("#F8FAFC"),
    };

    public Color StatutFg => Statut switch
    {
        "CRITIQUE" => Color.FromArgb("#F43F5E"),
        "FAIBLE"   => Color.FromArgb("#F59E0B"),
        "OPTIMAL"  => Color.FromArgb("#10B981"),
        _          => Color.FromArgb("#94A3B8"),
    };

    /// <summary>
    /// Thresholds are inclusive and checked in order. Five or less, including negatives, gives
    /// CRITIQUE, six to fifteen gives FAIBLE, and sixteen or more gives OPTIMAL. For example, 15
    /// gives FAIBLE and 16 gives OPTIMAL.
    /// </summary>
    public static string StatutFromQuantite(int qte) => qte switch
    {
        <= 5  => "CRITIQUE",
        <= 15 => "FAIBLE",
        _      => "OPTIMAL"
    };
}
