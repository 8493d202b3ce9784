/*
 * Mutable data classes: a named Colorant holding a Teinte of four integer properties.
 */
namespace MyDIY;

public class Colorant
{
    public string Nom { get; set; } = string.Empty;
    /// <summary>
    /// Unlike Nom, this has no initializer, so it stays null until assigned.
    /// </summary>
    public Teinte Couleur { get; set; }
}

public class Teinte
{
    public int Rouge { get; set; }
    public int Vert { get; set; }
    public int Bleu { get; set; }
    public int Gris { get; set; }
}
