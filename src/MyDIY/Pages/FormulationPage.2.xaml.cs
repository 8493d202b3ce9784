using MyDIY.Models;
using MyDIY.Services;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MyDIY;

// ── QueryProperty : reçoit "id" depuis Shell ───────────────────────────
[QueryProperty(nameof(RecetteId), "id")]
public partial class FormulationPage : ContentPage, INotifyPropertyChanged
{
}
