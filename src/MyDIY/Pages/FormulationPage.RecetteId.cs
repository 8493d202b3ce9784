/*
 * Adds a settable integer RecetteId to the partial FormulationPage; it stays zero until assigned.
 */
namespace MyDIY;

public partial class FormulationPage : ContentPage
{
    public int RecetteId { get; set; }
}
