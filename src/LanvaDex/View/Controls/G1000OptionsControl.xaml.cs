/*
 * Backs a XAML options panel with bindable dependency properties: a label, a list of profiles with
 * a selected profile, a visibility flag and two commands for the markup's buttons. The owner
 * supplies these through bindings, and the selection is written back to its source. In a designer,
 * the constructor adds sample profiles so the preview shows content.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvaDex.View.Controls;

public partial class G1000OptionsControl
{
    public G1000OptionsControl()
    {
        // Builds the elements declared in this partial class's XAML; it runs before the
        // designer-only sample values below are applied.
        InitializeComponent();

        if (DesignerProperties.GetIsInDesignMode(this))
        {
            // ??= fills in sample data only where the XAML left the property null, so values set
            // in markup win in the designer preview.
            Profiles ??= new[] { "G1000 Profile 1", "G1000 Profile 2", "G1000 Profile 3" };
            SelectedProfile ??= "G1000 Profile 1";
        }

    }

    public string LabelText
    {
        get => (string)GetValue(LabelTextProperty);
        set => SetValue(LabelTextProperty, value);
    }

    public IEnumerable Profiles
    {
        get => (IEnumerable)GetValue(ProfilesProperty);
        set => SetValue(ProfilesProperty, value);
    }

    public object SelectedProfile
    {
        get => GetValue(SelectedProfileProperty);
        set => SetValue(SelectedProfileProperty, value);
    }

    public bool IsNativeVisible
    {
        get => (bool)GetValue(IsNativeVisibleProperty);
        set => SetValue(IsNativeVisibleProperty, value);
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

    public static readonly DependencyProperty LabelTextProperty =
        DependencyProperty.Register(nameof(LabelText), typeof(string), typeof(G1000OptionsControl));

    public static readonly DependencyProperty ProfilesProperty =
        DependencyProperty.Register(nameof(Profiles), typeof(IEnumerable), typeof(G1000OptionsControl));

    /// <summary>
    /// Typed as object so the selection can be any item type from Profiles; BindsTwoWayByDefault
    /// makes a plain binding write the user's choice back to the source.
    /// </summary>
    public static readonly DependencyProperty SelectedProfileProperty =
        DependencyProperty.Register(nameof(SelectedProfile), typeof(object), typeof(G1000OptionsControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Registered without metadata, so it stays false until it is set or bound.
    /// </summary>
    public static readonly DependencyProperty IsNativeVisibleProperty =
        DependencyProperty.Register(nameof(IsNativeVisible), typeof(bool), typeof(G1000OptionsControl));

    public static readonly DependencyProperty NextCommandProperty =
        DependencyProperty.Register(nameof(NextCommand), typeof(ICommand), typeof(G1000OptionsControl));

    public static readonly DependencyProperty ResetCommandProperty =
        DependencyProperty.Register(nameof(ResetCommand), typeof(ICommand), typeof(G1000OptionsControl));
}
