using Microsoft.Maui.Controls;

namespace MyDIY;

public partial class LabelsPage : ContentPage
{
    public LabelsPage()
    {
        InitializeComponent();
        
        // Date par défaut = Aujourd'hui
        EntryDate.Date = DateTime.Now;
        UpdatePreview();
        UpdatePreviewDimensions(); // Init du visuel
    }

    void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        UpdatePreview();
    }

    void OnDateChanged(object sender, DateChangedEventArgs e)
    {
        UpdatePreview();
    }

    void OnSizeChanged(object sender, TextChangedEventArgs e)
    {
        UpdatePreviewDimensions();
    }

    void UpdatePreviewDimensions()
    {
        if (EntryWidth == null || EntryHeight == null || LabelPreviewBorder == null) return;

        // Valeurs par défaut
        double w = 60, h = 30;

        // Lecture sécurisée
        if (double.TryParse(EntryWidth.Text, out double inputW) && inputW > 0) w = inputW;
        if (double.TryParse(EntryHeight.Text, out double inputH) && inputH > 0) h = inputH;

        // Mise à jour du texte
        LblDimensions.Text = $"APERÇU ({w}mm x {h}mm)";

        // Calcul du ratio pour le visuel à l'écran
        // On fixe une largeur écran de 300px (zone visuelle)
        // Et on calcule la hauteur proportionnelle
        double screenW = 300.0;
        double scale = screenW / w;
        
        double screenH = h * scale; // Hauteur en pixels écran

        LabelPreviewBorder.WidthRequest = screenW;
        LabelPreviewBorder.HeightRequest = screenH;
    }

    void UpdatePreview()
    {
        // Nom
        PreviewName.Text = string.IsNullOrWhiteSpace(EntryName.Text) ? "Nom Recette" : EntryName.Text;
        
        // Ratio
        PreviewMix.Text = string.IsNullOrWhiteSpace(EntryRatio.Text) ? "50/50" : EntryRatio.Text;
        
        // Nicotine
        PreviewNicotine.Text = string.IsNullOrWhiteSpace(EntryNicotine.Text) ? "0mg" : EntryNicotine.Text;
        
        // Steep
        PreviewSteep.Text = string.IsNullOrWhiteSpace(EntrySteep.Text) ? "-" : EntrySteep.Text + "j";
        
        // Date : dd/MM/yyyy
        PreviewDate.Text = $"{EntryDate.Date:dd/MM/yyyy}";
    }

    private async void OnPrintClicked(object sender, EventArgs e)
    {
        string w = EntryWidth.Text;
        string h = EntryHeight.Text;
        
        await DisplayAlert("Impression", $"Génération du PDF au format {w}mm x {h}mm...", "OK");
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
}
