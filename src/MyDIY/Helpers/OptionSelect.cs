/*
 * Pairs a display name with either a string Id or a typed value; names and ids start as empty
 * strings rather than null.
 */
namespace MyDIY;

public class OptionSelect
{
	public string Nom { get; set; } = string.Empty;
	public string Id { get; set; } = string.Empty;

	public OptionSelect() { }

	public OptionSelect(string nom, string id)
	{
		Nom = nom; Id = id;
	}
}


public class OptionSelect<T>
{
	public string Nom { get; set; } = string.Empty;
	/// <summary>
	/// Starts as default(T), which is null for reference types until a value is assigned.
	/// </summary>
	public T Valeur { get; set; } = default!;

	public OptionSelect() { }

	public OptionSelect(string nom, T valeur)
	{
		Nom = nom; Valeur = valeur;
	}
}
