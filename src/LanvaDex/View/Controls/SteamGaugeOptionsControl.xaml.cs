/*
 * Backs a XAML options panel with bindable dependency properties: a list of modes, a selected
 * mode, a status value and two commands for its buttons. Only the selection is written back to its
 * bound source by default; the other properties take values from the owner. In a designer, the
 * constructor assigns sample modes, a selection and a status for the preview.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvaDex.View.Controls;

public partial class SteamGaugeOptionsControl
{
    public SteamGaugeOptionsControl()
    {
        InitializeComponent();

        if (DesignerProperties.GetIsInDesignMode(this))
        {
            // Unlike a ??= guard, these plain assignments replace any values the XAML set, but
            // only in the designer.
            Modes = new[] { "Steam Gauge Mode 1", "Steam Gauge Mode 2", "Steam Gauge Mode 3" };
            SelectedMode = "Steam Gauge Mode 1";
            Status = "OK";
        }
    }

    public IEnumerable Modes
    {
        get => (IEnumerable)GetValue(ModesProperty);
        set => SetValue(ModesProperty, value);
    }

    public object SelectedMode
    {
        get => GetValue(SelectedModeProperty);
        set => SetValue(SelectedModeProperty, value);
    }

    /// <summary>
    /// Typed as object, so any content, such as the sample string "OK", can be bound; it is null
    /// until set.
    /// </summary>
    public object Status
    {
        get => GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    public ICommand NextCommand
    {
        get => (ICommand)GetValue(NextCommandProperty);
        set => SetValue(NextCommandProperty, value);
    }

    public ICommand ResetCommand
    {
        get => (ICommand)GetValue(ResetCommandProperty);
        set => SetValue(ResetCommandProperty, value);
    }

    public static readonly DependencyProperty ModesProperty =
        DependencyProperty.Register(nameof(Modes), typeof(IEnumerable), typeof(SteamGaugeOptionsControl));

    /// <summary>
    /// BindsTwoWayByDefault means a binding without an explicit Mode still pushes the chosen mode
    /// back to the source.
    /// </summary>
    public static readonly DependencyProperty SelectedModeProperty =
        DependencyProperty.Register(nameof(SelectedMode), typeof(object), typeof(SteamGaugeOptionsControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty StatusProperty =
        DependencyProperty.Register(nameof(Status), typeof(object), typeof(SteamGaugeOptionsControl));

    public static readonly DependencyProperty NextCommandProperty =
        DependencyProperty.Register(nameof(NextCommand), typeof(ICommand), typeof(SteamGaugeOptionsControl));

    public static readonly DependencyProperty ResetCommandProperty =
        DependencyProperty.Register(nameof(ResetCommand), typeof(ICommand), typeof(SteamGaugeOptionsControl));
}
