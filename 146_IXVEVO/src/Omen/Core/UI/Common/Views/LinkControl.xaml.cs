/*
 * Shows text with up to two hyperlinks and turns a click into one of three actions: opening an
 * HTTPS address through the shell, publishing an in-app navigation event for "navigate:" targets,
 * or launching another shell target. Each link's target, display text and style come from
 * dependency properties whose change callbacks write straight into the named XAML elements. A
 * click reads the link's displayed Run text and picks FirstLink or SecondLink by the sender's
 * element name. For non-HTTPS text it also reports a tracking event when the first link's URI is
 * in a fixed table.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common.ViewModels;
using Prism.Events;

namespace IXVEVO.Omen.Core.UI.Common.Views;

/// <summary>
///     Interaction logic for LinkControl.xaml
/// </summary>
public partial class LinkControl : UserControl
{
    public static readonly DependencyProperty LinkTextProperty = DependencyProperty.Register(
        nameof(LinkText),
        typeof(string),
        typeof(LinkControl));

    /// <summary>
    /// Target string for the first link, such as "navigate:ViewName", a "nourl:" shell target or a
    /// plain address; like the other link properties it binds two-way by default and defaults to an
    /// empty string.
    /// </summary>
    public static readonly DependencyProperty FirstLinkProperty = DependencyProperty.Register(
        nameof(FirstLink),
        typeof(string),
        typeof(LinkControl),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnFirstLinkChanged));

    public static readonly DependencyProperty SecondLinkProperty = DependencyProperty.Register(
        nameof(SecondLink),
        typeof(string),
        typeof(LinkControl),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnSecondLinkChanged));

    /// <summary>
    /// Display text of the first link; its callback rebuilds the hyperlink's inlines, and this text
    /// also decides the HTTPS branch on click.
    /// </summary>
    public static readonly DependencyProperty FirstLinkTextProperty = DependencyProperty.Register(
        nameof(FirstLinkText),
        typeof(string),
        typeof(LinkControl),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnFirstLinkTextChanged));

    public static readonly DependencyProperty SecondLinkTextProperty = DependencyProperty.Register(
        nameof(SecondLinkText),
        typeof(string),
        typeof(LinkControl),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnSecondLinkTextChanged));

    public static readonly DependencyProperty TextStyleProperty = DependencyProperty.Register(
        nameof(TextStyle),
        typeof(Style),
        typeof(LinkControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnNonLinkStyleChanged));

    public static readonly DependencyProperty LinkStyleProperty = DependencyProperty.Register(
        nameof(LinkStyle),
        typeof(Style),
        typeof(LinkControl),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnLinkStyleChanged));

    /// <summary>
    /// Prefix marking a target to launch through the shell with the prefix removed, rather than
    /// wrapped in "url:".
    /// </summary>
    private const string NO_URL = "nourl:";

    /// <summary>
    /// Maps exact NavigateUri strings of the first hyperlink to the tracking action reported after
    /// a non-HTTPS click; a URI not in the table reports nothing.
    /// </summary>
    private readonly Dictionary<string, StartupSanityCheckGA.Action> _gaEvents = new()
    {
        { "https://support.hp.com/us-en/document/c08184449", StartupSanityCheckGA.Action.Here_Clicked },
        { "windowsdefender://coreisolation/", StartupSanityCheckGA.Action.CoreIsolation_Clicked },
        { "nourl:optionalfeatures", StartupSanityCheckGA.Action.Feature_Clicked }
    };

    public LinkControl()
    {
        InitializeComponent();
        // Both hyperlinks share one handler, which tells them apart by element name.
        FirstHyperlink.RequestNavigate += Link_RequestNavigate;
        SecondHyperlink.RequestNavigate += Link_RequestNavigate;
    }

    private void Link_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
        var linkSender = e.Source as Hyperlink;
        // Assumes the first inline is a Run, which holds when the text came through the text
        // callbacks, since adding a string to Inlines wraps it in a Run.
        var text = ((Run)linkSender!.Inlines.ToArray()[0]).Text;

        // The HTTPS test uses the displayed text, not the FirstLink or SecondLink target, and
        // ToLower makes it case-insensitive; these clicks skip tracking.
        if (text.ToLower().StartsWith("https")) //specific case of external url.
        {
            try
            {
                // The address is passed to the shell with a "url:" prefix; a failure to start is
                // only logged.
                Process.Start(new ProcessStartInfo("url:" + text) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                this.LogInfo($"Link_RequestNavigate:{ex.Message}");
            }
        }
        else
        {
            // Any element name other than FirstHyperlink selects SecondLink.
            PerformNavigationFromProperty(linkSender.Name.Equals(nameof(FirstHyperlink))
                ? FirstLink
                : SecondLink);
            TrackGaEvent();
        }
    }

    private void TrackGaEvent()
    {
        // Reads the first hyperlink's NavigateUri whichever link was clicked; the null-conditional
        // access yields null when it is unset, which skips tracking.
        var link = FirstHyperlink?.NavigateUri?.ToString();
        if (link != null && _gaEvents.ContainsKey(link))
        {
            var action = _gaEvents[link];
            StartupSanityCheckGA.TrackEvent(
                StartupSanityCheckGA.Category.VBS,
                action,
                StartupSanityCheckGA.Label.NA);
        }
    }

    private void PerformNavigationFromProperty(string request)
    {
        if (request.StartsWith("navigate:", StringComparison.OrdinalIgnoreCase))
        {
            // Splitting on ':' keeps only the segment right after the prefix:
            // "navigate:Settings:Extra" yields "Settings".
            var parts = request.Split(':');
            if (parts.Length > 1)
            {
                var viewName = parts[1];
                // The view name goes out on the shared navigation event with an empty second
                // argument; this control does no navigation itself.
                OmenPubSubEventBase<FeatureInitiatedNavigationEvent, FeatureInitiatedNavigationEventArgs>.Instance
                    .Publish(new FeatureInitiatedNavigationEventArgs(viewName, ""));
                this.LogInfo($"Requested navigation to view {viewName}");
            }
        }
        else
        {
            //specific case of Urls. Hyperlinks support https and quickstart. Example use cases windowsdefender and optional feature page.
            try
            {
                // This prefix test is case-sensitive, unlike the "navigate:" check:
                // "nourl:optionalfeatures" starts "optionalfeatures" via the shell, while other
                // strings launch as "url:" plus the string.
                if (request.StartsWith(NO_URL))
                {
                    request = request.Replace(NO_URL, "");
                    Process.Start(new ProcessStartInfo(request) { UseShellExecute = true });
                }
                else
                {
                    Process.Start(new ProcessStartInfo("url:" + request) { UseShellExecute = true });
                }
            }
            catch (Exception ex)
            {
                this.LogInfo($"PerformNavigationFromProperty{ex.Message}");
            }
        }
    }

    private static void OnFirstLinkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            var linkControl = (LinkControl)d;
            // Building a Uri fails on relative or empty strings; the exception is logged and the
            // previous NavigateUri stays. A set NavigateUri is what lets a click raise
            // RequestNavigate.
            linkControl.FirstHyperlink.NavigateUri = new Uri(e.NewValue.ToString());
        }
        catch (Exception ex)
        {
            OMENEventSource.Log.Info("OnFirstLinkChanged:" + ex.Message);
        }
    }

    private static void OnSecondLinkChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            var linkControl = (LinkControl)d;
            // As for the first link, an unparsable value is logged and the old NavigateUri kept.
            linkControl.SecondHyperlink.NavigateUri = new Uri(e.NewValue.ToString());
        }
        catch (Exception ex)
        {
            OMENEventSource.Log.Info("OnSecondLinkChanged:" + ex.Message);
        }
    }

    private static void OnLinkStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var linkControl = (LinkControl)d;
        // Only FirstHyperlink receives this style; SecondHyperlink keeps its own.
        linkControl.FirstHyperlink.Style = e.NewValue as Style;
    }

    private static void OnNonLinkStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var linkControl = (LinkControl)d;
        linkControl.textBlock_Link.Style = e.NewValue as Style;
    }

    private static void OnFirstLinkTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var linkControl = (LinkControl)d;
        // Clearing first leaves exactly one inline, the Run that Link_RequestNavigate reads at
        // index 0.
        linkControl.FirstHyperlink.Inlines.Clear();
        linkControl.FirstHyperlink.Inlines.Add(e.NewValue.ToString());
    }

    private static void OnSecondLinkTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var linkControl = (LinkControl)d;
        linkControl.SecondHyperlink.Inlines.Clear();
        linkControl.SecondHyperlink.Inlines.Add(e.NewValue.ToString());
    }

    #region Properties

    public string LinkText
    {
        get => (string)GetValue(LinkTextProperty);
        set => SetValue(LinkTextProperty, value);
    }

    public string FirstLink
    {
        get => (string)GetValue(FirstLinkProperty);
        set => SetValue(FirstLinkProperty, value);
    }

    public string FirstLinkText
    {
        get => (string)GetValue(FirstLinkTextProperty);
        set => SetValue(FirstLinkTextProperty, value);
    }

    public string SecondLink
    {
        get => (string)GetValue(SecondLinkProperty);
        set => SetValue(SecondLinkProperty, value);
    }

    public string SecondLinkText
    {
        get => (string)GetValue(SecondLinkTextProperty);
        set => SetValue(SecondLinkTextProperty, value);
    }

    public Style TextStyle
    {
        get => (Style)GetValue(TextStyleProperty);
        set => SetValue(TextStyleProperty, value);
    }

    public Style LinkStyle
    {
        get => (Style)GetValue(LinkStyleProperty);
        set => SetValue(LinkStyleProperty, value);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new LinkControlAutomationPeer(this);
    }

    #endregion
}

/// <summary>
/// Lets UI automation clients see the control's type as a hyperlink.
/// </summary>
public class LinkControlAutomationPeer : UserControlAutomationPeer
{
    public LinkControlAutomationPeer(LinkControl owner)
        : base(owner)
    {
    }

    protected override string GetLocalizedControlTypeCore()
    {
        return AutomationControlType.Hyperlink.ToString();
    }
}
