/*
 * Provides an awaitable yes/no confirmation. AskAsync fills in the title, message and button text,
 * shows the dialog, and returns a task that completes when the user answers. The confirm button
 * completes the task with true, while Cancel and any closing of the dialog complete it with false
 * through Complete. A single TaskCompletionSource links the open dialog to the caller waiting on
 * it.
 */
using Syncfusion.Blazor.Popups;

namespace PvPayback.Shared.Components;

public class ConfirmDialog : Microsoft.AspNetCore.Components.ComponentBase
{
    private bool _visible;
    private string _title = "";
    private string _message = "";
    private string _confirmText = "OK";
    /// <summary>
    /// When true, the confirm button gets the e-danger class; AskAsync sets this to true unless
    /// told otherwise.
    /// </summary>
    private bool _danger;
    /// <summary>
    /// The task of the current caller. It stays assigned after completion, so later TrySetResult
    /// calls on it have no effect.
    /// </summary>
    private TaskCompletionSource<bool>? _pending;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(0);
        __builder.AddComponentParameter(1, "Width", (object?)("420px")
);
        __builder.AddComponentParameter(2, "IsModal", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)
));
        __builder.AddComponentParameter(3, "ShowCloseIcon", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)
));
        __builder.AddComponentParameter(4, "Header", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_title)
));
        __builder.AddComponentParameter(5, "CssClass", (object?)("confirm-dialog")
);
        __builder.AddComponentParameter(6, "Visible", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_visible)
));
        __builder.AddComponentParameter(7, "VisibleChanged", (object?)(Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _visible = __value, _visible)))
));
        __builder.AddAttribute(8, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(9);
            // Any close reports false, including the close that follows a button click. After
            // Confirm the task already holds true, so this second TrySetResult is ignored and the
            // answer stays true.
            __builder2.AddComponentParameter(10, "Closed", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Syncfusion.Blazor.Popups.CloseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Syncfusion.Blazor.Popups.CloseEventArgs>(this, () => Complete(false)))
));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(11, "\r\n    ");
            __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(12);
            __builder2.AddAttribute(13, "Content", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenElement(14, "p");
                __builder3.AddContent(15, _message);
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(16, "\r\n    ");
            __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(17);
            __builder2.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(19);
                __builder3.AddAttribute(20, "Content", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_confirmText)));
                __builder3.AddAttribute(21, "IsPrimary", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)));
                // Danger mode only changes the confirm button's style; its result is still true.
                __builder3.AddAttribute(22, "CssClass", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(_danger ? "e-danger" : "")));
                __builder3.AddAttribute(23, "OnClick", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Complete(true)))));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(24, "\r\n        ");
                __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(25);
                __builder3.AddAttribute(26, "Content", "Abbrechen");
                __builder3.AddAttribute(27, "OnClick", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => Complete(false)))));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Called on a rendered instance through a component reference. StateHasChanged is needed
    /// because the call does not come from this component's own event handlers. For example,
    /// awaiting AskAsync with a title, a message and the button text "Löschen" yields true only if
    /// that button is clicked.
    /// </summary>
    public Task<bool> AskAsync(string title, string message, string confirmText = "OK", bool danger = true)
    {
        _pending?.TrySetResult(false); // alter Aufruf ohne Antwort
        // Each call gets a fresh source, so every caller awaits its own task.
        _pending = new TaskCompletionSource<bool>();
        (_title, _message, _confirmText, _danger) = (title, message, confirmText, danger);
        _visible = true;
        StateHasChanged();
        return _pending.Task;
    }

    /// <summary>
    /// Hides the dialog and resolves the pending task. TrySetResult lets repeated calls pass
    /// without error, which matters because every button click is followed by the Closed event.
    /// </summary>
    private void Complete(bool result)
    {
        _visible = false;
        _pending?.TrySetResult(result);
    }
}
