/*
 * Builds a label editor page. Text and date entries feed a live preview that shows placeholder
 * values when a field is blank, and the width and height entries, in millimetres, resize a preview
 * box. Printing reads the preview texts rather than the raw entries. It writes a one-page PDF at
 * the label's size into the cache directory and opens it with the system launcher. The PDF is
 * assembled by hand as Latin-1 text, with computed byte offsets for its cross-reference table.
 */
using Microsoft.Maui.Controls;
using System.Globalization;
using System.Text;

namespace MyDIY;

public partial class LabelsPage : ContentPage
{
    public LabelsPage()
    {
        InitializeComponent();
        
        // Date par défaut = Aujourd'hui
        EntryDate.Date = DateTime.Now;
        // Run here so the preview texts that printing reads hold their fallback values before any
        // edit.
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
        // Returns early while any of these named controls is still null.
        if (EntryWidth == null || EntryHeight == null || LabelPreviewBorder == null) return;

        var (w, h) = Dimensions();

        // Mise à jour du texte
        LblDimensions.Text = $"APERÇU ({w}mm x {h}mm)";

        // Calcul du ratio pour le visuel à l'écran
        // On fixe une largeur écran de 300px (zone visuelle)
        // Et on calcule la hauteur proportionnelle
        double screenW = 300.0;
        // Dimensions never returns zero or less, so this division is always defined; for 60 x 30
        // mm the scale is 5 and the box is 300 by 150.
        double scale = screenW / w;
        
        double screenH = h * scale; // Hauteur en pixels écran

        LabelPreviewBorder.WidthRequest = screenW;
        LabelPreviewBorder.HeightRequest = screenH;
    }

    // Taille de l'étiquette en mm
    (double w, double h) Dimensions()
    {
        // Valeurs par défaut
        double w = 60, h = 30;

        // Lecture sécurisée
        if (double.TryParse(EntryWidth.Text, out double inputW) && inputW > 0) w = inputW;
        // Text that does not parse in the current culture, or a zero or negative value, keeps the
        // default.
        if (double.TryParse(EntryHeight.Text, out double inputH) && inputH > 0) h = inputH;
        return (w, h);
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
        var (w, h) = Dimensions();
        try
        {
            var path = Path.Combine(FileSystem.CacheDirectory, "etiquette.pdf");
            File.WriteAllBytes(path, EtiquettePdf(w, h, PreviewName.Text, PreviewNicotine.Text, PreviewMix.Text,
                $"Fabriqué le : {PreviewDate.Text}", $"Steep : {PreviewSteep.Text}"));

            // The viewer opens only after this alert is dismissed.
            await DisplayAlert("Impression", $"Génération du PDF au format {w}mm x {h}mm...", "OK");
            await Launcher.OpenAsync(new OpenFileRequest($"Étiquette {PreviewName.Text}", new ReadOnlyFile(path)));
        }
        catch (Exception ex)
        {
            // Any failure while writing the file or launching the viewer ends up here.
            await DisplayAlert("Erreur", ex.Message, "OK");
        }
    }

    // PDF d'une page à la taille de l'étiquette (1 mm = 72 / 25,4 points), un texte par ligne en Helvetica
    static byte[] EtiquettePdf(double w, double h, params string[] lignes)
    {
        var inv = CultureInfo.InvariantCulture;
        // Corps du texte : une ligne par hauteur, la plus longue (0,6 em par lettre) dans la largeur
        double pw = w * 72 / 25.4, ph = h * 72 / 25.4;
        // A 60 x 30 mm label is about 170.08 x 85.04 points; with 7 lines the height limit is
        // 85.04 / 9 ≈ 9.45, and a longest line of 20 characters gives a width limit of 170.08 / 14
        // ≈ 12.15, so the smaller value, 9.45, is used.
        double taille = Math.Min(ph / (lignes.Length + 2), pw / (lignes.Max(l => l.Length) * 0.6 + 2));
        // The first baseline sits 1.5 font sizes below the top edge. Backslashes are escaped
        // before the parentheses so the escapes added for the parentheses are not doubled.
        var texte = string.Join("\n", lignes.Select((l, i) => string.Format(inv, "BT /F1 {0:0.##} Tf {0:0.##} {1:0.##} Td ({2}) Tj ET",
            taille, ph - taille * (i + 1.5), l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)"))));
        // Objects are numbered 1 to 5 by their position in this array, and references such as "2 0
        // R" and "4 0 R" rely on that order.
        string[] objets =
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            string.Format(inv, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0:0.##} {1:0.##}] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>", pw, ph),
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(texte)} >>\nstream\n{texte}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var positions = new List<int>();
        for (int i = 0; i < objets.Length; i++)
        {
            // Each object's byte offset is recorded before it is appended. Latin-1 encodes one
            // byte per character.
            positions.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objets[i]}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        // Entry 0 is the free-list head. Each following line gives the 10-digit offset of one
        // object.
        pdf.Append($"xref\n0 {objets.Length + 1}\n0000000000 65535 f \n");
        foreach (var p in positions) pdf.Append($"{p:D10} 00000 n \n");
        // startxref points at the byte where the xref table begins.
        pdf.Append($"trailer\n<< /Size {objets.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        // ".." navigates back to the previous page in the Shell stack.
        await Shell.Current.GoToAsync("..");
    }
}
