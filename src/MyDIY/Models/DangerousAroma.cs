/*
 * Holds one aroma entry with its danger level and turns that level into a text color, background
 * color and icon for display, plus an expand flag that tells listeners when it changes. The three
 * level switches match the same four strings, and any other value, including the empty default,
 * gets the neutral gray and white circle.
 */
using System.Net.Http.Json;
using System.Text.Json;
namespace MyDIY;
public class DangerousAroma : System.ComponentModel.INotifyPropertyChanged
{
    private bool _isExpanded;
    public string Nom         { get; set; } = "";
    public string Niveau      { get; set; } = "";
    public string Categorie   { get; set; } = "";
    public string Raison      { get; set; } = "";
    public string Aliases     { get; set; } = "";
    public string Alternatives{ get; set; } = "";
    public string Brands      { get; set; } = "";
    public string Source      { get; set; } = "";

    /// <summary>
    /// Empty strings count as absent, so the "" defaults make these false.
    /// </summary>
    public bool HasAliases      => !string.IsNullOrEmpty(Aliases);
    public bool HasAlternatives => !string.IsNullOrEmpty(Alternatives);
    public bool HasBrands       => !string.IsNullOrEmpty(Brands);

    /// <summary>
    /// Matching is exact and case-sensitive, so "critique" falls through to the default.
    /// </summary>
    public string DangerColor => Niveau switch
    {
        "Critique"    => "#991B1B",
        "Élevée"      => "#9A3412",
        "Modérée"     => "#92400E",
        "À surveiller" => "#1E40AF",
        _             => "#475569"
    };

    public string DangerBg => Niveau switch
    {
        "Critique"    => "#FEE2E2",
        "Élevée"      => "#FFEDD5",
        "Modérée"     => "#FEF3C7",
        "À surveiller" => "#DBEAFE",
        _             => "#F1F5F9"
    };

    public string DangerIcon => Niveau switch
    {
        "Critique"    => "🔴",
        "Élevée"      => "🟠",
        "Modérée"     => "🟡",
        "À surveiller" => "🔵",
        _             => "⚪"
    };

    public bool IsExpanded
    {
        get => _isExpanded;
        // Notifies on every assignment, even when the value is unchanged. Only this property
        // raises PropertyChanged, so later changes to the others do not refresh bound views.
        set { _isExpanded = value; OnPropertyChanged(nameof(IsExpanded)); }
    }

    public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;
    protected void OnPropertyChanged(string name) =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
}
