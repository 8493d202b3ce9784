/*
 * Shared-recipe model deserialized with System.Text.Json. Three properties map to lowercase or
 * snake_case keys through JsonPropertyName, and the others use their C# names.
 */
using System.Text.Json.Serialization;

namespace MyDIY;

public class RecettePartage
{
    public int Id { get; set; }
    public string Nom { get; set; }
    public string Image { get; set; }
    
    [JsonPropertyName("auteur")]
    public string Auteur { get; set; }
    
    public string Description { get; set; }
    public string Categorie { get; set; }
    public string Composition { get; set; }
    public string Type { get; set; }
    
    [JsonPropertyName("moyenne_note")]
    public double NoteMoyenne { get; set; }
    
    [JsonPropertyName("nb_avis")]
    public int NombreAvis { get; set; }

    public bool HasRatings => NombreAvis > 0;
    /// <summary>
    /// Uses the default double format of the current culture. For example, 4.5 with 2 reviews gives
    /// "⭐ 4.5 (2)" under the culture's decimal separator.
    /// </summary>
    public string NoteDisplay => $"⭐ {NoteMoyenne} ({NombreAvis})";
}
