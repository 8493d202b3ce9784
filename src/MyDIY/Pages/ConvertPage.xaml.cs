using Microsoft.Maui.Controls;
using System;

namespace MyDIY;

public partial class ConvertPage : ContentPage
{
    private bool _isUpdating = false;
    private double _ratio = 30;

    public ConvertPage()
    {
        InitializeComponent();
        UpdateRatioButtons();
    }

    // --- GESTION DES RATIOS ---
    private void OnRatioClicked(object sender, EventArgs e)
    {
        if (sender is Button btn && double.TryParse(btn.CommandParameter.ToString(), out double newRatio))
        {
            _ratio = newRatio;
            UpdateRatioButtons();

            // On recalcule la conversion immédiatement avec le nouveau ratio
            // On force l'événement de modification du ML pour mettre à jour les gouttes
            OnMlChanged(EntryMl, null);
        }
    }

    private void UpdateRatioButtons()
    {
        // Remettre tous les boutons en "Normal"
        VisualStateManager.GoToState(Btn20, "Normal");
        VisualStateManager.GoToState(Btn30, "Normal");
        VisualStateManager.GoToState(Btn50, "Normal");

        // Mettre le bon bouton en "Selected"
        if (_ratio == 20) VisualStateManager.GoToState(Btn20, "Selected");
        else if (_ratio == 50) VisualStateManager.GoToState(Btn50, "Selected");
        else VisualStateManager.GoToState(Btn30, "Selected"); // Par défaut le 30

        // Mise à jour du texte explicatif
        LblRatioInfo.Text = $"Ratio sélectionné : {_ratio} gouttes pour 1 ml";

        // Recalculer l'affichage en dessous
        UpdateVisualText();
    }

    // --- LOGIQUE DE CONVERSION ---
    private void OnDropsChanged(object sender, TextChangedEventArgs e)
    {
        if (_isUpdating) return;
        _isUpdating = true;

        if (double.TryParse(EntryDrops.Text, out double drops))
        {
            // Calcul : Gouttes / Ratio = Millilitres
            double ml = drops / _ratio;
            EntryMl.Text = Math.Round(ml, 2).ToString(); // On arrondit à 2 décimales
        }
        else if (string.IsNullOrEmpty(EntryDrops.Text))
        {
            EntryMl.Text = "";
        }
        UpdateVisualText();

        _isUpdating = false;
    }

    private void OnMlChanged(object sender, TextChangedEventArgs e)
    {
        if (_isUpdating) return;
        _isUpdating = true;

        if (double.TryParse(EntryMl.Text, out double ml))
        {
            // Calcul : Millilitres * Ratio = Gouttes
            double drops = ml * _ratio;
            EntryDrops.Text = Math.Round(drops, 0).ToString(); // On arrondit à 0 décimale pour des gouttes
        }
        else if (string.IsNullOrEmpty(EntryMl.Text))
        {
            EntryDrops.Text = "";
        }
        UpdateVisualText();

        _isUpdating = false;
    }

    private void UpdateVisualText()
    {
        if (double.TryParse(EntryMl.Text, out double ml) && double.TryParse(EntryDrops.Text, out double drops))
        {
            LblVisualText.Text = $"{drops:0} gouttes ≈ {ml:0.##} ml";
        }
        else LblVisualText.Text = "";
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("..");
    }
}
