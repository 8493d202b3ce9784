/*
 * Bindable card model for a downloadable module. IsInstalled is not stored: it is read from
 * ModuleService by Id. Because of this, the card must be told when the service state changes, and
 * the IsInstalled setter then re-announces every install-dependent property. IsBusy swaps the
 * action button for a spinner.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Graphics;

namespace MyDIY;

public class ModuleItem : INotifyPropertyChanged
{
    public string Id { get; set; }
    public string Nom { get; set; }
    public string Description { get; set; }
    public string Icon { get; set; }
    
    private bool _isBusy;
    /// <summary>
    /// Also notifies ShowActionBtn and ShowSpinner, since both are computed from IsBusy and
    /// bindings would otherwise keep stale values. It fires even when the value is unchanged.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            _isBusy = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(ShowActionBtn));
            OnPropertyChanged(nameof(ShowSpinner));
        }
    }

    public bool IsInstalled
    {
        // Queried on every read, so each derived property below reflects the service's current
        // state rather than a snapshot.
        get => ModuleService.IsInstalled(Id);
        set
        {
            // The assigned value is discarded. Setting this property only signals that the install
            // state and the six properties derived from it should be read again.
            OnPropertyChanged();
            OnPropertyChanged(nameof(StatusText));
            OnPropertyChanged(nameof(StatusColor));
            OnPropertyChanged(nameof(ActionText));
            OnPropertyChanged(nameof(ActionBgColor));
            OnPropertyChanged(nameof(ActionTextColor));
            OnPropertyChanged(nameof(IconBgColor));
        }
    }

    public bool ShowActionBtn => !IsBusy;
    public bool ShowSpinner => IsBusy;

    public string StatusText => IsInstalled ? "INSTALLÉ" : "DISPONIBLE";
    public Color StatusColor => IsInstalled ? Color.FromArgb("#10B981") : Color.FromArgb("#94A3B8");

    public string ActionText => IsInstalled ? "SUPPRIMER" : "TÉLÉCHARGER";
    public Color ActionBgColor => IsInstalled ? Color.FromArgb("#FEF2F2") : Color.FromArgb("#EEF2FF");
    public Color ActionTextColor => IsInstalled ? Color.FromArgb("#F43F5E") : Color.FromArgb("#6366F1");
    
    public Color IconBgColor => IsInstalled ? Color.FromArgb("#ECFDF5") : Color.FromArgb("#F1F5F9");

    public event PropertyChangedEventHandler PropertyChanged;
    public void NotifyChange() => IsInstalled = IsInstalled; // le setter signale tout ce que la carte affiche
    private void OnPropertyChanged([CallerMemberName] string name = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
