/*
 * A user control whose state is held entirely in dependency properties for a parent to bind. These
 * cover two profile selectors, One and Two, each with a profile list, a selected profile, an
 * enabled flag and a native-visibility flag. They also cover next, reset and swap commands and a
 * swap-button flag. The constructor fills sample values only in the designer, so at run time every
 * value comes from bindings or from the registered defaults.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanvaDex.View.Controls
{
    /// <summary>
    /// Interaction logic for G1000OptionsContainer.xaml
    /// </summary>
    public partial class G1000OptionsContainer : UserControl
    {
        public G1000OptionsContainer()
        {
            InitializeComponent();

            // Design mode is true only inside a XAML designer, so these sample values never appear
            // in a running app.
            if (DesignerProperties.GetIsInDesignMode(this))
            {

                this.BaseDisplayType = "G1000";

                this.G1000OneProfiles = new[] { "G1000 Profile 1", "G1000 Profile 2", "G1000 Profile 3" };
                this.G1000TwoProfiles = new[] { "G1000 Profile 1", "G1000 Profile 2", "G1000 Profile 3" };
                this.G1000OneSelectedProfile = "G1000 Profile 1";
                this.G1000TwoSelectedProfile = "G1000 Profile 2";

                this.G1000OneIsEnabled = true;
                this.G1000TwoIsEnabled = true;
                this.G1000OneIsNativeVisible = true;
                this.G1000TwoIsNativeVisible = true;

                this.ShowSwapButton = true;
            }
        }

        public string BaseDisplayType
        {
            // These wrappers only call GetValue and SetValue, and bindings and styles go through
            // the registered property directly, so logic added to the setters would not run for
            // bound updates.
            get { return (string)GetValue(BaseDisplayTypeProperty); }
            set { SetValue(BaseDisplayTypeProperty, value); }
        }

        /// <summary>
        /// Defaults to "G1000" when no value is set or bound.
        /// </summary>
        public static readonly DependencyProperty BaseDisplayTypeProperty =
            DependencyProperty.Register("BaseDisplayType", typeof(string), typeof(G1000OptionsContainer), new PropertyMetadata("G1000"));


        public IEnumerable G1000OneProfiles
        {
            get { return (IEnumerable)GetValue(G1000OneProfilesProperty); }
            set { SetValue(G1000OneProfilesProperty, value); }
        }

        /// <summary>
        /// No default is registered, so the list is null until a parent sets or binds it.
        /// </summary>
        public static readonly DependencyProperty G1000OneProfilesProperty =
            DependencyProperty.Register("G1000OneProfiles", typeof(IEnumerable), typeof(G1000OptionsContainer));

        public object G1000OneSelectedProfile
        {
            get { return (object)GetValue(G1000OneSelectedProfileProperty); }
            set { SetValue(G1000OneSelectedProfileProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default, so a selection changed inside the control is written back to
        /// the bound source without Mode=TwoWay in the parent's binding.
        /// </summary>
        public static readonly DependencyProperty G1000OneSelectedProfileProperty =
            DependencyProperty.Register("G1000OneSelectedProfile", typeof(object), typeof(G1000OptionsContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public bool G1000OneIsEnabled
        {
            get { return (bool)GetValue( G1000OneIsEnabledProperty); }
            set { SetValue(G1000OneIsEnabledProperty, value); }
        }

        /// <summary>
        /// No metadata is given, so this bool starts as false unless it is set or bound.
        /// </summary>
        public static readonly DependencyProperty G1000OneIsEnabledProperty =
            DependencyProperty.Register("G1000OneIsEnabled", typeof(bool), typeof(G1000OptionsContainer));


        public bool G1000OneIsNativeVisible
        {
            get { return (bool)GetValue(G1000OneIsNativeVisibleProperty); }
            set { SetValue(G1000OneIsNativeVisibleProperty, value); }
        }

        public static readonly DependencyProperty G1000OneIsNativeVisibleProperty =
            DependencyProperty.Register("G1000OneIsNativeVisible", typeof(bool), typeof(G1000OptionsContainer));

        public IEnumerable G1000TwoProfiles
        {
            get { return (IEnumerable)GetValue(G1000TwoProfilesProperty); }
            set { SetValue(G1000TwoProfilesProperty, value); }
        }

        /// <summary>
        /// Like the first list, this is null until it is set or bound.
        /// </summary>
        public static readonly DependencyProperty G1000TwoProfilesProperty =
            DependencyProperty.Register("G1000TwoProfiles", typeof(IEnumerable), typeof(G1000OptionsContainer));

        public object G1000TwoSelectedProfile
        {
            get { return (object)GetValue(G1000TwoSelectedProfileProperty); }
            set { SetValue(G1000TwoSelectedProfileProperty, value); }
        }

        /// <summary>
        /// Two-way by default, like the first selection.
        /// </summary>
        public static readonly DependencyProperty G1000TwoSelectedProfileProperty =
            DependencyProperty.Register("G1000TwoSelectedProfile", typeof(object), typeof(G1000OptionsContainer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


        public bool G1000TwoIsEnabled
        {
            get { return (bool)GetValue(G1000TwoIsEnabledProperty); }
            set { SetValue(G1000TwoIsEnabledProperty, value); }
        }

        /// <summary>
        /// Starts as false, as the first selector's flags do.
        /// </summary>
        public static readonly DependencyProperty G1000TwoIsEnabledProperty =
            DependencyProperty.Register("G1000TwoIsEnabled", typeof(bool), typeof(G1000OptionsContainer));


        public bool G1000TwoIsNativeVisible
        {
            get { return (bool)GetValue(G1000TwoIsNativeVisibleProperty); }
            set { SetValue(G1000TwoIsNativeVisibleProperty, value); }
        }

        public static readonly DependencyProperty G1000TwoIsNativeVisibleProperty =
            DependencyProperty.Register("G1000TwoIsNativeVisible", typeof(bool), typeof(G1000OptionsContainer));

        public ICommand NextCommand
        {
            get { return (ICommand)GetValue(NextCommandProperty); }
            set { SetValue(NextCommandProperty, value); }
        }

        /// <summary>
        /// Command properties start as null until a parent binds an ICommand.
        /// </summary>
        public static readonly DependencyProperty NextCommandProperty =
            DependencyProperty.Register("NextCommand", typeof(ICommand), typeof(G1000OptionsContainer));

        public ICommand ResetCommand
        {
            get { return (ICommand)GetValue(ResetCommandProperty); }
            set { SetValue(ResetCommandProperty, value); }
        }

        public static readonly DependencyProperty ResetCommandProperty =
            DependencyProperty.Register("ResetCommand", typeof(ICommand), typeof(G1000OptionsContainer));


        public ICommand SwapCommand
        {
            get { return (ICommand)GetValue(SwapCommandProperty); }
            set { SetValue(SwapCommandProperty, value); }
        }

        public static readonly DependencyProperty SwapCommandProperty =
            DependencyProperty.Register("SwapCommand", typeof(ICommand), typeof(G1000OptionsContainer));

        public bool ShowSwapButton
        {
            get { return (bool)GetValue(ShowSwapButtonProperty); }
            set { SetValue(ShowSwapButtonProperty, value); }
        }

        /// <summary>
        /// Defaults to false, and in this class only the designer block sets it to true.
        /// </summary>
        public static readonly DependencyProperty ShowSwapButtonProperty =
            DependencyProperty.Register("ShowSwapButton", typeof(bool), typeof(G1000OptionsContainer));

    }
}
