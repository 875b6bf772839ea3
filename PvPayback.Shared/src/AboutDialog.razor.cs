/*
 * Shows a modal about box with the app name, platform, version and build, and optionally an update
 * check and a list of bundled app downloads. The update and download services are looked up when
 * the component initialises and may be absent; when one is missing, its section is not rendered. A
 * parent holds a reference to the component, calls Show to open it, and receives any update found
 * through OnUpdateFound after the box has closed itself. CheckAsync drives the update section: it
 * sets the busy flag, stores the service's result, and the render reads that result to pick a
 * success or warning notice.
 */
using PvPayback.Shared.Services;
using Syncfusion.Blazor.Popups;
using Microsoft.AspNetCore.Components;

namespace PvPayback.Shared.Components;

public class AboutDialog : ComponentBase
{
    /// <summary>
    /// Bound two-way to the dialog's Visible. It becomes false when the user clicks the close icon
    /// or the Schließen button, and when CheckAsync finds an update.
    /// </summary>
    private bool _visible;
    /// <summary>
    /// True only while CheckAsync waits for the service. It disables the check button so a second
    /// click cannot start an overlapping check.
    /// </summary>
    private bool _checking;
    /// <summary>
    /// Holds the result of the latest check. It is null before any check and again after Show. The
    /// render shows a notice only for an up-to-date result or for a result that carries an error.
    /// </summary>
    private UpdateCheckResult? _result;
    /// <summary>
    /// Both services are optional and stay null when not registered, which hides the matching
    /// section of the dialog.
    /// </summary>
    private UpdateService? _updates;
    private IAppDownloads? _downloads;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(0);
        __builder.AddComponentParameter(1, "Width", (object?)("min(440px, 94vw)")
);
        __builder.AddComponentParameter(2, "IsModal", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)
));
        __builder.AddComponentParameter(3, "ShowCloseIcon", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)
));
        __builder.AddComponentParameter(4, "Header", (object?)("Über PV Payback")
);
        __builder.AddComponentParameter(5, "Visible", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_visible)
));
        __builder.AddComponentParameter(6, "VisibleChanged", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _visible = __value, _visible)))
));
        __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(8);
            __builder2.AddAttribute(9, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(10, "div");
                __builder3.AddAttribute(11, "class", "about");
                __builder3.OpenElement(12, "div");
                __builder3.AddAttribute(13, "class", "about-head");
                __builder3.AddMarkupContent(14, "<img src=\"_content/PvPayback.Shared/img/valsarex-mark.svg\" alt width=\"44\" height=\"44\">\r\n                    ");
                __builder3.OpenElement(15, "div");
                __builder3.AddMarkupContent(16, "<div class=\"about-name\">PV Payback</div>\r\n                        ");
                __builder3.OpenElement(17, "div");
                __builder3.AddAttribute(18, "class", "muted small");
                __builder3.AddContent(19, App.PlatformName);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(20, "\r\n\r\n                ");
                __builder3.OpenElement(21, "div");
                __builder3.AddAttribute(22, "class", "reference");
                __builder3.AddMarkupContent(23, "<span>Version</span>");
                __builder3.OpenElement(24, "strong");
                __builder3.AddContent(25, App.Version.Version.ToString(3));
                __builder3.CloseElement();
                __builder3.AddMarkupContent(26, "\r\n                    ");
                __builder3.AddMarkupContent(27, "<span>Build</span>");
                __builder3.OpenElement(28, "strong");
                // Non-release builds show a fixed local-build label instead of their build number.
                __builder3.AddContent(29, App.Version.IsReleaseBuild ? App.Version.Build.ToString() : "lokaler Build");
                __builder3.CloseElement();
                __builder3.CloseElement();
                // The whole update block, both the button and its notices, exists only when an
                // UpdateService was resolved. CheckAsync relies on this for its null-forgiving
                // access.
                if (_updates != null)
                {
                    __builder3.OpenElement(30, "div");
                    __builder3.AddAttribute(31, "class", "about-update");
                    __builder3.OpenComponent<Syncfusion.Blazor.Buttons.SfButton>(32);
                    __builder3.AddAttribute(33, "CssClass", "e-outline btn-with-icon");
                    __builder3.AddAttribute(34, "Disabled", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_checking)));
                    __builder3.AddAttribute(35, "onclick", (Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, CheckAsync)));
                    __builder3.AddAttribute(36, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<Icon>(37);
                        __builder4.AddAttribute(38, "Name", "refresh");
                        __builder4.AddAttribute(39, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
                        __builder4.CloseComponent();
                        __builder4.AddContent(40, "Nach Updates suchen");
                    }
                    ));
                    __builder3.CloseComponent();
                    // Up-to-date is checked before the error. A result that is neither, meaning an
                    // update was found, shows no notice, because CheckAsync closes the dialog in
                    // that case.
                    if (_result is { IsUpToDate: true })
                    {
                        __builder3.OpenElement(41, "div");
                        __builder3.AddAttribute(42, "class", "notice success");
                        __builder3.OpenComponent<Icon>(43);
                        __builder3.AddAttribute(44, "Name", "check");
                        __builder3.AddAttribute(45, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(46, "<span>Du verwendest die aktuelle Version.</span>");
                        __builder3.CloseElement();
                    }
                    else if (_result?.Error is { } error)
                    {
                        __builder3.OpenElement(47, "div");
                        __builder3.AddAttribute(48, "class", "notice warning");
                        __builder3.OpenComponent<Icon>(49);
                        __builder3.AddAttribute(50, "Name", "warning");
                        __builder3.AddAttribute(51, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
                        __builder3.CloseComponent();
                        __builder3.OpenElement(52, "span");
                        __builder3.AddContent(53, error);
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }
                    __builder3.CloseElement();
                }
                // The install list needs both a registered IAppDownloads and a Current with at
                // least one file. A null Current or an empty Files hides the whole block.
                var bundled = _downloads?.Current;
                if (bundled is { Files.Count: > 0 })
                {
                    __builder3.OpenElement(54, "div");
                    __builder3.AddMarkupContent(55, "<div class=\"field-label\">Als App installieren</div>\r\n                        ");
                    __builder3.OpenElement(56, "div");
                    __builder3.AddAttribute(57, "class", "list");
                    // Files are keyed by platform and listed in key order, so android comes before
                    // windows. Each entry links to downloads/ plus the key, and the download
                    // attribute suggests the stored file name for saving.
                    foreach (var (platform, file) in bundled.Files.OrderBy(f => f.Key))
                    {
                        __builder3.OpenElement(58, "a");
                        __builder3.AddAttribute(59, "class", "list-item");
                        __builder3.AddAttribute(60, "href", "downloads/" + platform);
                        __builder3.AddAttribute(61, "download", file.File);
                        __builder3.OpenElement(62, "span");
                        __builder3.AddAttribute(63, "class", "list-title");
                        __builder3.OpenComponent<Icon>(64);
                        // Only the android key gets the phone icon; every other platform key uses
                        // the monitor icon.
                        __builder3.AddAttribute(65, "Name", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(platform == "android" ? "phone" : "monitor")));
                        __builder3.AddAttribute(66, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
                        __builder3.CloseComponent();
                        __builder3.AddContent(67, PlatformLabel(platform));
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(68, "\r\n                                    ");
                        __builder3.OpenElement(69, "span");
                        __builder3.AddAttribute(70, "class", "list-meta");
                        // Every row shows the bundle's single AppVersion, followed by that file's
                        // own size in megabytes.
                        __builder3.AddContent(71, bundled.AppVersion);
                        __builder3.AddMarkupContent(72, " · ");
                        __builder3.AddContent(73, Megabytes(file.Size));
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(74, "\r\n                                    ");
                        __builder3.OpenElement(75, "span");
                        __builder3.AddAttribute(76, "class", "list-amount");
                        __builder3.OpenComponent<Icon>(77);
                        __builder3.AddAttribute(78, "Name", "import");
                        __builder3.AddAttribute(79, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }

                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                __builder3.OpenElement(80, "p");
                __builder3.AddAttribute(81, "class", "about-company");
                __builder3.AddMarkupContent(82, "\r\n                    Ein Produkt der ");
                __builder3.OpenElement(83, "a");
                __builder3.AddAttribute(84, "href", "https://www.valsarex.example");
                __builder3.AddAttribute(85, "target", "_blank");
                __builder3.AddAttribute(86, "rel", "noopener");
                __builder3.AddContent(87, "valsarex GmbH");
                __builder3.OpenComponent<Icon>(88);
                __builder3.AddAttribute(89, "Name", "external");
                __builder3.AddAttribute(90, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(14)));
                __builder3.AddAttribute(91, "CssClass", "inline-icon");
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(92, "\r\n    ");
            __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(93);
            __builder2.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(95);
                __builder3.AddAttribute(96, "Content", "Schließen");
                __builder3.AddAttribute(97, "CssClass", "e-outline");
                // Closing only clears the flag, and the render after the click hides the dialog.
                // _result is kept until the next Show clears it.
                __builder3.AddAttribute(98, "OnClick", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => _visible = false))));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// The service provider is injected instead of the two services because [Inject] throws for an
    /// unregistered service, whereas GetService in OnInitialized simply returns null.
    /// </summary>
    [Inject] private IServiceProvider Services { get; set; } = default!;
    [Inject] private AppEnvironment App { get; set; } = default!;
    /// <summary>
    /// Receives the update found by CheckAsync. It is invoked only after the dialog has hidden
    /// itself and rendered that state.
    /// </summary>
    [Parameter] public EventCallback<AvailableUpdate?> OnUpdateFound { get; set; }

    protected override void OnInitialized()
    {
        // GetService returns null for an unregistered type, and the as cast keeps the field null,
        // which makes the render skip the related section.
        _updates = Services.GetService(typeof(UpdateService)) as UpdateService;
        _downloads = Services.GetService(typeof(IAppDownloads)) as IAppDownloads;
    }

    /// <summary>
    /// Called by a parent through a component reference. It clears the previous result so an old
    /// notice does not reappear. StateHasChanged is needed because a call from outside this
    /// component's event handlers does not trigger a render on its own.
    /// </summary>
    public void Show()
    {
        _result = null;
        _visible = true;
        StateHasChanged();
    }

    private async Task CheckAsync()
    {
        // Set before the await. The event handler renders once when the service call yields, so
        // the button shows as disabled during the check, and renders again when the method
        // finishes.
        _checking = true;
        // Only reachable from the check button, which is rendered only when _updates is non-null.
        _result = await _updates!.CheckAsync();
        _checking = false;

        // When an update is available, the dialog is hidden and rendered before the callback is
        // awaited. The parent's handling therefore runs with the about box already closed rather
        // than waiting on it.
        if (_result.Update is { } update)
        {
            _visible = false;
            StateHasChanged();
            await OnUpdateFound.InvokeAsync(update);
        }
    }

    /// <summary>
    /// Maps the two known platform keys to display labels; any other key is shown unchanged.
    /// </summary>
    private static string PlatformLabel(string platform) => platform switch
    {
        "android" => "Android-App (APK)",
        "windows" => "Windows-App (ZIP)",
        _ => platform
    };

    /// <summary>
    /// Divides in decimal to avoid integer truncation. For example, 5,767,168 bytes gives 5632
    /// after the first division and 5.5 after the second, which Format.Number renders with one
    /// decimal before the MB suffix.
    /// </summary>
    public static string Megabytes(long bytes) => Format.Number(bytes / 1024m / 1024m, 1) + " MB";
}
