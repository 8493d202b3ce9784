namespace MyDIY;

// ── Filtres de l'aromathèque : états du stock et familles ─────────────────
public static class AromesFilterDefinitions
{
    // Dans l'ordre : Idéal, Stock Bas, Solde (AromesPage les lit par index)
    public static readonly string[] Etats = { "Idéal", "Stock Bas", "Solde" };

    public static readonly string[] Familles =
        { "Fruité", "Gourmand", "Frais", "Floral", "Tabac", "Alcool", "Autre" };

    public static string GetFamilleDisplay(string famille) => famille switch
    {
        "Fruité"   => "🍓 Fruité",
        "Gourmand" => "🍰 Gourmand",
        "Frais"    => "❄️ Frais",
        "Floral"   => "🌸 Floral",
        "Tabac"    => "🍂 Tabac",
        "Alcool"   => "🍸 Alcool",
        "Autre"    => "✨ Autre",
        _          => famille,
    };
}

// ── Puces de filtre ────────────────────────────────────────────────────────
public static class ChipExtensions
{
    // Texte foncé pour une puce choisie, atténué sinon
    public static View WithChipStyle(this View view, bool isSelected)
    {
        if (view is Label label)
            label.TextColor = isSelected ? Color.FromArgb("#1E293B") : Color.FromArgb("#64748B");
        return view;
    }
}
