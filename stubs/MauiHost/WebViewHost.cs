// Stand-in for the BlazorWebView's renderer: serves the web view's host page with its root components
// rendered interactively on the server.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace PvPayback.MauiHost;

/// <summary>The host page (wwwroot/index.html) with each root component placed in the element its selector names.</summary>
public sealed class HostPage : ComponentBase
{
    [Inject] private IWebHostEnvironment Environment { get; set; } = default!;
    [Inject] private BlazorWebView WebView { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The app's wwwroot is the web root; the browser runs Blazor's server script in place of the web view's.
        using var reader = new StreamReader(Environment.WebRootFileProvider
            .GetFileInfo(Path.GetRelativePath("wwwroot", WebView.HostPage!)).CreateReadStream());
        var html = reader.ReadToEnd().Replace("_framework/blazor.webview.js", "_framework/blazor.web.js");
        for (var i = 0; i < WebView.RootComponents.Count; i++)
        {
            var id = html.IndexOf($"id=\"{WebView.RootComponents[i].Selector!.TrimStart('#')}\"", StringComparison.Ordinal);
            var at = html.IndexOf('>', id) + 1;
            builder.AddMarkupContent(0, html[..at]);
            builder.OpenComponent<InteractiveRoot>(1);
            builder.AddComponentParameter(2, nameof(InteractiveRoot.Index), i);
            builder.AddComponentRenderMode(RenderMode.InteractiveServer);
            builder.CloseComponent();
            html = html[at..];
        }
        builder.AddMarkupContent(3, html);
    }
}

/// <summary>Renders the web view's root component number <see cref="Index"/>.</summary>
public sealed class InteractiveRoot : ComponentBase
{
    [Parameter] public int Index { get; set; }
    [Inject] private BlazorWebView WebView { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent(0, WebView.RootComponents[Index].ComponentType!);
        builder.CloseComponent();
    }
}
