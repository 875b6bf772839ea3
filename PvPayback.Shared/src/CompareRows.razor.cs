/*
 * Renders four comparison rows for a period: production, benefit, self-consumption and autarky.
 * Each row shows the current value, a Trend fed the current and previous figure, and a caption for
 * the prior-year value. Current is required and read directly, while Previous is optional and
 * every access to it is either null-conditional or guarded. PreviousText builds the caption for
 * three rows; the self-consumption row builds its own caption from the consumption rates.
 */
using PvPayback.Core.Calculation;
using Microsoft.AspNetCore.Components;

namespace PvPayback.Shared.Components;

public class CompareRows : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "compare");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "compare-row");
        __builder.OpenElement(4, "span");
        __builder.AddAttribute(5, "class", "compare-label");
        __builder.OpenComponent<Icon>(6);
        __builder.AddAttribute(7, "Name", "sun");
        __builder.AddAttribute(8, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
        __builder.CloseComponent();
        __builder.AddContent(9, "Produktion");
        __builder.CloseElement();
        __builder.AddMarkupContent(10, "\r\n        ");
        __builder.OpenElement(11, "span");
        __builder.AddAttribute(12, "class", "compare-value");
        // Production and self-consumption are shown in whole kWh with zero decimals; the
        // percentages further down use one decimal.
        __builder.AddContent(13, Format.Kwh(Current.Production, 0));
        __builder.CloseElement();
        __builder.AddMarkupContent(14, "\r\n        ");
        __builder.OpenElement(15, "span");
        __builder.AddAttribute(16, "class", "compare-meta");
        __builder.OpenComponent<Trend>(17);
        __builder.AddAttribute(18, "Current", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Current.Production)));
        // Trend takes nullable decimals, so a missing Previous passes null here instead of
        // throwing.
        __builder.AddAttribute(19, "Previous", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Previous?.Production)));
        __builder.CloseComponent();
        __builder.AddMarkupContent(20, "\r\n            ");
        // The formatted previous value is computed even when Previous is null. In that case
        // PreviousText ignores it and returns the no-value caption.
        __builder.AddContent(21, PreviousText(Format.Kwh(Previous?.Production, 0)));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(22, "\r\n    ");
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "class", "compare-row");
        __builder.OpenElement(25, "span");
        __builder.AddAttribute(26, "class", "compare-label");
        __builder.OpenComponent<Icon>(27);
        __builder.AddAttribute(28, "Name", "euro");
        __builder.AddAttribute(29, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
        __builder.CloseComponent();
        __builder.AddContent(30, "Nutzen");
        __builder.CloseElement();
        __builder.AddMarkupContent(31, "\r\n        ");
        __builder.OpenElement(32, "span");
        __builder.AddAttribute(33, "class", "compare-value");
        __builder.AddContent(34, Format.Euro(Current.Benefit));
        __builder.CloseElement();
        __builder.AddMarkupContent(35, "\r\n        ");
        __builder.OpenElement(36, "span");
        __builder.AddAttribute(37, "class", "compare-meta");
        __builder.OpenComponent<Trend>(38);
        __builder.AddAttribute(39, "Current", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Current.Benefit)));
        __builder.AddAttribute(40, "Previous", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Previous?.Benefit)));
        __builder.CloseComponent();
        __builder.AddMarkupContent(41, "\r\n            ");
        // Benefit is formatted by Format.Euro without an explicit decimal count, for both the
        // current and the previous value.
        __builder.AddContent(42, PreviousText(Format.Euro(Previous?.Benefit)));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(43, "\r\n    ");
        __builder.OpenElement(44, "div");
        __builder.AddAttribute(45, "class", "compare-row");
        __builder.OpenElement(46, "span");
        __builder.AddAttribute(47, "class", "compare-label");
        __builder.OpenComponent<Icon>(48);
        __builder.AddAttribute(49, "Name", "leaf");
        __builder.AddAttribute(50, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
        __builder.CloseComponent();
        __builder.AddContent(51, "Eigenverbrauch");
        __builder.CloseElement();
        __builder.AddMarkupContent(52, "\r\n        ");
        __builder.OpenElement(53, "span");
        __builder.AddAttribute(54, "class", "compare-value");
        __builder.AddContent(55, Format.Kwh(Current.SelfConsumption, 0));
        __builder.CloseElement();
        __builder.AddMarkupContent(56, "\r\n        ");
        __builder.OpenElement(57, "span");
        __builder.AddAttribute(58, "class", "compare-meta");
        __builder.OpenComponent<Trend>(59);
        // This row shows energy as its value but gives Trend the self-consumption rate, with
        // Points set and a title naming the rate. The trend therefore follows the share rather
        // than the kWh amount.
        __builder.AddAttribute(60, "Current", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Current.SelfConsumptionRate)));
        __builder.AddAttribute(61, "Previous", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Previous?.SelfConsumptionRate)));
        __builder.AddAttribute(62, "Points", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)));
        __builder.AddAttribute(63, "Title", "Eigenverbrauchsquote");
        __builder.CloseComponent();
        __builder.AddMarkupContent(64, "\r\n            Quote ");
        __builder.AddContent(65, Format.Percent(Current.SelfConsumptionRate, 1));
        // Previous is checked here, so the direct SelfConsumptionRate access runs only when it is
        // set. Without a previous period, this row shows just the current rate and never the
        // no-value caption.
        __builder.AddContent(66, Previous == null ? "" : ", Vorjahr " + Format.Percent(Previous.SelfConsumptionRate, 1));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(67, "\r\n    ");
        __builder.OpenElement(68, "div");
        __builder.AddAttribute(69, "class", "compare-row");
        __builder.OpenElement(70, "span");
        __builder.AddAttribute(71, "class", "compare-label");
        __builder.OpenComponent<Icon>(72);
        __builder.AddAttribute(73, "Name", "house-bolt");
        __builder.AddAttribute(74, "Size", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(20)));
        __builder.CloseComponent();
        __builder.AddContent(75, "Autarkie");
        __builder.CloseElement();
        __builder.AddMarkupContent(76, "\r\n        ");
        __builder.OpenElement(77, "span");
        __builder.AddAttribute(78, "class", "compare-value");
        __builder.AddContent(79, Format.Percent(Current.Autarky, 1));
        __builder.CloseElement();
        __builder.AddMarkupContent(80, "\r\n        ");
        __builder.OpenElement(81, "span");
        __builder.AddAttribute(82, "class", "compare-meta");
        __builder.OpenComponent<Trend>(83);
        __builder.AddAttribute(84, "Current", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Current.Autarky)));
        __builder.AddAttribute(85, "Previous", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal?>(Previous?.Autarky)));
        // Points is set only for the two rate-based trends, self-consumption rate and autarky, and
        // left unset for the kWh and euro rows.
        __builder.AddAttribute(86, "Points", (Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true)));
        __builder.CloseComponent();
        __builder.AddMarkupContent(87, "\r\n            ");
        __builder.AddContent(88, PreviousText(Format.Percent(Previous?.Autarky, 1)));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Marked EditorRequired and dereferenced without any null check, so it must be set before the
    /// component renders.
    /// </summary>
    [Parameter][EditorRequired] public PeriodTotals Current { get; set; } = default!;
    /// <summary>
    /// Null means there is no prior-year period: every Trend gets a null previous value, and the
    /// captions switch to the no-value text.
    /// </summary>
    [Parameter] public PeriodTotals? Previous { get; set; }

    /// <summary>
    /// Returns "Vorjahr " followed by the given text when Previous is set. When Previous is null,
    /// it returns the fixed no-value caption whatever value was passed.
    /// </summary>
    private string PreviousText(string value) =>
        Previous is null ? "kein Vorjahreswert" : "Vorjahr " + value;
}
