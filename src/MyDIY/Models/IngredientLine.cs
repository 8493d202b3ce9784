/*
 * Bindable ingredient row holding a percentage, a millilitre amount and a gram amount, plus text
 * forms of each for editing. Setting Percentage raises a change notification and then invokes the
 * RequestRecalculate callback so the owner can recompute Ml and Grams. SyncTexts refreshes the
 * three text forms from the numeric values.
 */
using MyDIY;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MyDIY
{
public class IngredientLine : INotifyPropertyChanged
{
/// <summary>
/// The text fields are kept separately from the numbers and change only through their setters or
/// SyncTexts.
/// </summary>
private string _pctText = "0";
private string _mlText = "0";
private string _gText = "0";

public string Nom { get; set; }
public string Type { get; set; }
public string Color { get; set; }

public double Percentage
{
    get => _percentage;
    set
    {
        _percentage = value;
        OnPropertyChanged(nameof(Percentage));
        // The callback runs after notification, on every set, even when the value is unchanged.
        UpdateCalculations();
    }
}

public double Ml
{
    get => _ml;
    set { _ml = value; OnPropertyChanged(nameof(Ml)); }
}

public double Grams
{
    get => _grams;
    set { _grams = value; OnPropertyChanged(nameof(Grams)); }
}

private double _percentage;
private double _ml;
private double _grams;

/// <summary>
/// Left null, setting Percentage only notifies.
/// </summary>
public Action RequestRecalculate;
public string PctText

{
get => _pctText;
set { _pctText = value; OnPropertyChanged(nameof(PctText)); }
}

public string MlText
{
    get => _mlText;
    set { _mlText = value; OnPropertyChanged(nameof(MlText)); }
}

public string GText
{
    get => _gText;
    set { _gText = value; OnPropertyChanged(nameof(GText)); }
}

public void SyncTexts()
{
    // Backing fields are written directly and notified together afterwards. Invariant culture
    // always uses '.', e.g. 2.5 gives "2.5" here and "2.50" for grams.
    _pctText = Percentage.ToString("F1", CultureInfo.InvariantCulture);
    _mlText  = Ml.ToString      ("F1", CultureInfo.InvariantCulture);
    _gText   = Grams.ToString   ("F2", CultureInfo.InvariantCulture);
    OnPropertyChanged(nameof(PctText));
    OnPropertyChanged(nameof(MlText));
    OnPropertyChanged(nameof(GText));
}

private void UpdateCalculations()
{
    RequestRecalculate?.Invoke();
}
public event PropertyChangedEventHandler PropertyChanged;
protected void OnPropertyChanged([CallerMemberName] string name = "")
    => PropertyChanged?.Invoke(this, new(name));
}
}
