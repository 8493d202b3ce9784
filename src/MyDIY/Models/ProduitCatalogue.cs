/*
 * Plain data row describing one catalogue product for display. The string and bool properties are
 * plain values a SQLite mapping can store. The four Color properties carry [Ignore], so that
 * mapping skips them and they keep their defaults unless code sets them. ToString returns Nom.
 */
using Microsoft.Maui.Graphics;
using SQLite;

namespace MyDIY;

public class ProduitCatalogue
{
    public string Nom        { get; set; } = "";
    public string Famille    { get; set; } = "";
    [Ignore]
    public Color  FamilleBg  { get; set; } = Colors.LightGray;
    [Ignore]
    public Color  FamilleFg  { get; set; } = Colors.DarkGray;

    public bool   HasTypeBadge    { get; set; }
    public string TypeBadge       { get; set; } = "";
    [Ignore]
    public Color  TypeBadgeBg     { get; set; } = Colors.Transparent;
    [Ignore]
    public Color  TypeBadgeFg     { get; set; } = Colors.Transparent;

    public bool   HasAlert        { get; set; }
    public string AlertText       { get; set; } = "";

    public string Marque          { get; set; } = "";
    public string DosageDisplay   { get; set; } = "";

    public string CreeParNom      { get; set; } = "";
    public string CreeLeFmt       { get; set; } = "";

    public override string ToString() => Nom;
}
