// Stand-in for the MAUI platform (Android) and its BlazorWebView, which do not run here. It installs
// MAUI Essentials stand-ins, starts the app through MauiProgram.CreateMauiApp(), creates its window and
// serves that window's BlazorWebView root components in a browser with Blazor's interactive server
// rendering, e.g. on --urls http://127.0.0.1:5080. --DataFolder names the app's data folder.
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Maui.Controls;
using PvPayback.Maui;
using PvPayback.MauiHost;

var builder = WebApplication.CreateBuilder(args);
MauiPlatform.Install(Path.GetFullPath(builder.Configuration["DataFolder"] ?? "../pvpayback-data"));
var mauiApp = MauiProgram.CreateMauiApp();
var webView = (BlazorWebView)((ContentPage)MauiPlatform.CreateWindow(mauiApp).Page!).Content;

builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddSingleton(webView);
// The components resolve what CreateMauiApp registered, as inside the MAUI web view: the web host's
// rendering services stay first, and the app's singletons are the very instances of the MAUI app.
var webServices = builder.Services.Select(service => service.ServiceType).ToHashSet();
foreach (var service in mauiApp.Services.GetRequiredService<BlazorWebViewServices>().Services.Where(s => !webServices.Contains(s.ServiceType)))
{
    builder.Services.Add(service.Lifetime != ServiceLifetime.Singleton || service.IsKeyedService || service.ServiceType.IsGenericTypeDefinition
        ? service
        : ServiceDescriptor.Singleton(service.ServiceType, _ => mauiApp.Services.GetRequiredService(service.ServiceType)));
}

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<HostPage>().AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(webView.RootComponents.Select(root => root.ComponentType!.Assembly).Distinct().ToArray());
app.Run();
