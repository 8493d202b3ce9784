/*
 * Lets the user fill in and publish a recipe to a shared collection. Shell query parameters
 * prefill the name, composition and description fields, and a stored username prefills the author.
 * Two type buttons set the recipe's type. The send handler checks the required fields, builds a
 * RecettePartage, awaits DataService.ShareRecipeAsync, then on success saves the author name and
 * navigates back.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace MyDIY;

[QueryProperty(nameof(RecipeName), "name")]
[QueryProperty(nameof(RecipeComposition), "composition")]
[QueryProperty(nameof(RecipeDescription), "desc")]
public partial class SharePage : ContentPage
{
    /// <summary>
    /// Query values arrive URL-encoded, so "Tarte%20aux%20pommes" becomes "Tarte aux pommes"; a
    /// null value blanks the field instead.
    /// </summary>
    public string RecipeName { set { EntryName.Text = value != null ? Uri.UnescapeDataString(value) : ""; } }
    public string RecipeComposition { set { EditorContent.Text = value != null ? Uri.UnescapeDataString(value) : ""; } }
    public string RecipeDescription { set { EditorDesc.Text = value != null ? Uri.UnescapeDataString(value) : ""; } }

    /// <summary>
    /// Stays "DIY" unless a type button is pressed, and is copied into the recipe's Type on send.
    /// </summary>
    private string _selectedType = "DIY";

    public SharePage()
    {
        InitializeComponent();
        string username = Preferences.Get("MyDIY_Username", "");
        if (!string.IsNullOrEmpty(username)) EntryAuthor.Text = username;
    }

    private void OnTypeClicked(object sender, EventArgs e)
    {
        var btn = (Button)sender;
        // Any parameter other than "DIY" highlights the Mix button.
        _selectedType = btn.CommandParameter.ToString();
        if (_selectedType == "DIY") { SetActive(BtnDiy); SetInactive(BtnMix); }
        else { SetActive(BtnMix); SetInactive(BtnDiy); }
    }

    private void SetActive(Button b)
    {
        b.BackgroundColor = Color.FromArgb("#F5F3FF");
        b.TextColor = Color.FromArgb("#8B5CF6");
        b.BorderColor = Color.FromArgb("#8B5CF6");
    }

    private void SetInactive(Button b)
    {
        b.BackgroundColor = Colors.White;
        b.TextColor = Color.FromArgb("#64748B");
        b.BorderColor = Color.FromArgb("#E2E8F0");
    }

    private async void OnSendClicked(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(EntryName.Text)) { await DisplayAlert("Erreur", "Le nom de la recette est obligatoire.", "OK"); return; }
        if (string.IsNullOrWhiteSpace(EntryAuthor.Text)) { await DisplayAlert("Erreur", "Le pseudo auteur est obligatoire.", "OK"); return; }

        // Hiding the send button during the await stops a second tap from sending a duplicate.
        BtnSend.IsVisible = false;
        Spinner.IsVisible = true;
        Spinner.IsRunning = true;

        var recette = new RecettePartage
        {
            Nom = EntryName.Text,
            Auteur = EntryAuthor.Text,
            Description = EditorDesc.Text,
            Composition = EditorContent.Text,
            Type = _selectedType,
            Categorie = "Communauté",
            NoteMoyenne = 0
        };

        var cloud = new DataService();
        bool success = await cloud.ShareRecipeAsync(recette);

        Spinner.IsRunning = false;
        Spinner.IsVisible = false;
        BtnSend.IsVisible = true;

        if (success)
        {
            // The author name is saved only after a successful send, so the constructor prefills
            // it next time.
            Preferences.Set("MyDIY_Username", EntryAuthor.Text);
            await DisplayAlert("Succès", $"La recette \"{EntryName.Text}\" a été publiée !", "Super");
            await Shell.Current.GoToAsync("..");
        }
        else { await DisplayAlert("Oups", "Échec de l'envoi. Vérifiez votre connexion internet.", "OK"); }
    }

    private async void OnBackClicked(object sender, EventArgs e) { await Shell.Current.GoToAsync(".."); }
}
