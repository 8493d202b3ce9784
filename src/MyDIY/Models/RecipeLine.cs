using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MyDIY;

// Une ligne de formule : un ingrédient du stock et ses quantités
public class RecipeLine : INotifyPropertyChanged
{
    private double _grams, _ml, _pourcentage;

    public string Nom { get; set; }

    public double GramsRequis
    {
        get => _grams;
        set { _grams = value; OnPropertyChanged(); OnPropertyChanged(nameof(GramsCalcules)); }
    }

    public double VolumeDispenseMl
    {
        get => _ml;
        set { _ml = value; OnPropertyChanged(); }
    }

    public double PourcentageIngredient
    {
        get => _pourcentage;
        set { _pourcentage = value; OnPropertyChanged(); }
    }

    public double GramsCalcules => GramsRequis;

    public event PropertyChangedEventHandler PropertyChanged;
    private void OnPropertyChanged([CallerMemberName] string name = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
