/*
 * Boots the app and hosts an AppShell as each window's root page.
 */
namespace MyDIY;

public partial class App : Application
{
	public App()
	{
		InitializeComponent();
	}

	protected override Window CreateWindow(IActivationState? activationState)
	{
		return new Window(new AppShell());
	}
}
