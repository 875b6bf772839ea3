// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui (not served): the BlazorWebView control
// with its host page and root components, for XAML and for a host that renders them. It renders
// nothing itself.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2021/maui", "Microsoft.AspNetCore.Components.WebView.Maui")]

namespace Microsoft.AspNetCore.Components.WebView.Maui;

public class BlazorWebView : View
{
    public string? HostPage { get; set; }
    public IList<RootComponent> RootComponents { get; } = new List<RootComponent>();
}

public class RootComponent
{
    public string? Selector { get; set; }
    public Type? ComponentType { get; set; }
}

/// <summary>The services that the web view renders its root components with: the app's own.</summary>
public sealed record BlazorWebViewServices(IServiceCollection Services);

public static class BlazorWebViewServiceExtensions
{
    /// <summary>
    /// Registers the web view's Blazor services (navigation, JS interop) from the served WebView
    /// package, and the collection itself for a host that renders the root components.
    /// </summary>
    public static IServiceCollection AddMauiBlazorWebView(this IServiceCollection services) =>
        services.AddBlazorWebView().AddSingleton(new BlazorWebViewServices(services));
}
