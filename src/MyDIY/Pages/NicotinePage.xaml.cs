/*
 * Works out how many 20 mg/ml nicotine boosters and how much nicotine-free base make a target
 * volume at a target strength, and shows the result in labels. It recalculates on construction and
 * again from the calculate handler.
 */
using System;
using Microsoft.Maui.Controls;

namespace MyDIY;

public partial class NicotinePage : ContentPage
{
    private const double BOOSTER_STRENGTH = 20; // mg/ml
    private const double BOOSTER_VOLUME = 10; // ml

    public NicotinePage()
    {
        InitializeComponent();
        PerformCalculation();
    }

    private void OnCalculate(object sender, TextChangedEventArgs e)
    {
        PerformCalculation();
    }

    private void OnQuickRateClicked(object sender, EventArgs e)
    {
        if (sender is Button btn) EntryRate.Text = btn.CommandParameter.ToString();
    }

    private void PerformCalculation()
    {
        // Bad or non-positive input returns early and leaves the previous labels as they were; a
        // rate of 0 is accepted.
        if (!double.TryParse(EntryVolume.Text, out double targetVol) || targetVol <= 0) return;
        if (!double.TryParse(EntryRate.Text, out double targetRate) || targetRate < 0) return;

        // Formule: Volume Booster = (Vol Total * Taux Cible) / Force Booster
        double targetNicotineMg = targetVol * targetRate;
        // Example: 50 ml at 3 mg/ml needs 150 mg, so 7.5 ml of booster, which is 0.75 boosters,
        // plus 42.5 ml of base.
        double boosterMl = targetNicotineMg / BOOSTER_STRENGTH;
        
        // Nombre de boosters (en unités de 10ml)
        double boosterCount = boosterMl / BOOSTER_VOLUME;
        
        // Le reste est en Base
        double baseMl = targetVol - boosterMl;

        // This happens only when the target rate is above BOOSTER_STRENGTH, so booster alone would
        // exceed the target volume.
        if (baseMl < 0)
        {
            LblBoosterCount.Text = "IMPOSSIBLE";
            LblBoosterMl.Text = "Taux trop élevé";
            LblBaseMl.Text = "0";
            LblSummary.Text = "Le taux demandé est supérieur à celui des boosters purs (20mg).";
        }
        else
        {
            LblBoosterCount.Text = boosterCount.ToString("0.##");
            LblBoosterMl.Text = $"({boosterMl:0.#} ml)";
            LblBaseMl.Text = baseMl.ToString("0.#");
            
            LblSummary.Text = $"Pour obtenir {targetVol}ml à {targetRate}mg/ml :\n" +
                             $"Ajoutez {boosterCount:0.##} boosters ({boosterMl:0.#}ml) " +
                             $"à {baseMl:0.#}ml de base neutre (ou base + arômes).";
        }
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        // The route ".." navigates back one level in the Shell stack.
        await Shell.Current.GoToAsync("..");
    }
}
