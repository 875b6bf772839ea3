/*
 * Application object that loads its compiled XAML, then opens one window titled "PV Payback" with
 * MainPage as its root.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace PvPayback.Maui;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class App : Application
{
    public App()
    {
        InitializeComponent();
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new MainPage()) { Title = "PV Payback" };
    }
}
