namespace MyDIY;

public class Colorant
{
    public string Nom { get; set; } = string.Empty;
    public Teinte Couleur { get; set; }
}
