/*
 * Drives the animation mode of the chassis lighting page. It keeps the chosen effect (breathing or
 * blinking) and speed, and pushes them to the lighting model as a mode byte plus a one-byte speed
 * argument. It writes or reloads them through ChassisLightingHelper when Apply, Restore or Discard
 * arrives. Inputs arrive on ChassisLightingEvents channels subscribed in the constructor, and the
 * choice is mirrored into static Current* fields on Lumiere2LightingControlViewModel, whose
 * CurrentChassisMode gates every device command. Alongside, a self-restarting WPF opacity
 * animation previews the effect on screen; mode changes, navigation and un-minimizing start it,
 * while minimizing or closing stop it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.Lumiere2LightingModule.Enums;
using IXVEVO.Omen.Lumiere2LightingModule.Models;
using IXVEVO.Omen.Lumiere2LightingModule.Views;
using Prism.Commands;
using Color = System.Windows.Media.Color;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;

namespace IXVEVO.Omen.Lumiere2LightingModule.ViewModels;

public class ChassisAnimationControlViewModel : ChassisBaseControlViewModel
{
    private DelegateCommand<ComboBoxMenuItem> _comboBoxSelectedChangeCommand;
    /// <summary>
    /// Backing field for AnimationSpeed and the key into Speed, so it sets both the device speed
    /// byte and the preview timing.
    /// </summary>
    private ChassisAnimationSpeed _speed;

    private string _speedMenuLabel;
    private string _shortMenuLabel;
    private string _mediumMenuLabel;
    private string _longMenuLabel;

    #region Animation Field

    /// <summary>
    /// StartAnimationPreview makes only the selected effect's layer visible.
    /// </summary>
    private Visibility _blinkingEffectVisibility;
    private Visibility _breathEffectVisibility;
    private Brush _breathEffectBrush;
    private SolidColorBrush _blinkingEffectBrush;

    private IMenuItem _effectComboBox;

    /// <summary>
    /// Blinking phase flag that flips on every BlinkingComplete, so a lit pass follows a dark one.
    /// It is not reset when a preview restarts, so a new preview can begin with either phase.
    /// </summary>
    private bool isLighting = false;

    /// <summary>
    /// Seconds for one full preview cycle, also sent as the device speed byte. Short carries the
    /// Fast label: Short 2 gives a breathing pass of 2*1000/2 = 1000 ms each way.
    /// </summary>
    private readonly Dictionary<ChassisAnimationSpeed, byte> Speed = new()
    {
        { ChassisAnimationSpeed.Short, 2 },
        { ChassisAnimationSpeed.Medium, 5 },
        { ChassisAnimationSpeed.Long, 10 }
    };

    /// <summary>
    /// Mode bytes for SetLighting; an animation type missing here makes the lookup in
    /// SendSetColorCMD throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<ChassisAnimationType, byte> Animation = new()
    {
        { ChassisAnimationType.Breathing, 1 },
        { ChassisAnimationType.Blinking, 3 }
    };

    DoubleAnimation AnimationBreathing { get; set; }

    DoubleAnimation AnimationBlinking { get; set; }

    /// <summary>
    /// StartAnimationPreview holds this while it swaps the preview. A Mutex belongs to the thread
    /// that acquired it, so acquire and release stay in the same call.
    /// </summary>
    private System.Threading.Mutex _previewMutex = new Mutex();
    #endregion

    /// <summary>
    /// Subscriptions come before the speed assignment because the AnimationSpeed setter publishes
    /// on the speed channel, so this instance's SpeedChange also receives the value and copies it
    /// into CurrentAnimationSpeed.
    /// </summary>
    public ChassisAnimationControlViewModel(ILumiere2LightingControlModel lightingModel) : base(lightingModel,
        ChassisLightingMode.Animation)
    {
        ZoneButtonCollection = GetZoneButtonCollection();
        LightingBackgroundImageCollection = GetLightingBackgroundImageCollection();
        EffectComboBox = GetEffectComboBox();
        SpeedMenuLabel = Properties.Resources.Text_Speed;
        ShortMenuLabel = Properties.Resources.Text_Fast;
        MediumMenuLabel = Properties.Resources.Text_Medium;
        LongMenuLabel = Properties.Resources.Text_Slow;

        ChassisLightingEvents<ChassisAnimationSpeed>.Instance.Subscribe(SpeedChange);
        ChassisLightingEvents<ChassisLightingMode>.Instance.Subscribe(ModeChange);
        ChassisLightingEvents<KeyboardLightingConsts.CommonButtonActions>.Instance.Subscribe(CommonButtonClickAsync);
        ChassisLightingEvents<ChassisUiEvent>.Instance.Subscribe(ChassisUiEventHandle);
        ChassisLightingEvents<WindowState>.Instance.Subscribe(WindowStateChange);

        var regSpeed = ChassisLightingHelper.ReadAnimationSpeedReg();
        // A missing stored speed falls back to the default setting.
        AnimationSpeed = !regSpeed.Equals(null) ? regSpeed.Value : ChassisLightingHelper.DefaultSetting.AnimationSpeed;
    }

    /// <summary>
    /// Only when animation is the active mode does it adopt the shared current type and speed. The
    /// combo box is rebuilt rather than re-indexed, so its selection follows _animationType.
    /// </summary>
    protected override void RefreshLastSetting(ChassisLightingDefaultData obj)
    {
        if (Lumiere2LightingControlViewModel.CurrentChassisMode == _lightingMode)
        {
            _animationType = Lumiere2LightingControlViewModel.CurrentAnimationType;
            EffectComboBox = GetEffectComboBox();
            AnimationSpeed = Lumiere2LightingControlViewModel.CurrentAnimationSpeed;
        }
        base.RefreshLastSetting(obj);
    }

    /// <summary>
    /// Sends the mode byte for the current type and a one-element speed array; for example,
    /// Blinking at Medium gives mode 3 with {5}.
    /// </summary>
    protected override void SendSetColorCMD()
    {
        var mode = Animation[_animationType];
        var speed = new[]
        {
            Speed[_speed]
        };

        _lightingModel.SetLighting(mode, speed);
    }

    /// <summary>
    /// The preview restarts on every mode change, but the device is told only when this mode is the
    /// active one.
    /// </summary>
    protected override void ModeChange(ChassisLightingMode obj)
    {
        base.ModeChange(obj);

        StartAnimationPreview();
        if (Lumiere2LightingControlViewModel.CurrentChassisMode == _lightingMode)
        {
            SendSetColorCMD();
            return;
        }
    }

    /// <summary>
    /// Stores and shares the new speed. When this mode is active, it sends the speed and
    /// republishes the mode, so ModeChange subscribers, this one included, restart their preview at
    /// the new timing.
    /// </summary>
    private void SpeedChange(ChassisAnimationSpeed obj)
    {
        _speed = obj;
        Lumiere2LightingControlViewModel.CurrentAnimationSpeed = _speed;
        if (Lumiere2LightingControlViewModel.CurrentChassisMode == _lightingMode)
        {
            SendSetColorCMD();
            ChassisLightingEvents<ChassisLightingMode>.Instance.Publish(_lightingMode);
        }
    }

    /// <summary>
    /// The selected index is cast straight to ChassisAnimationType, so the item order built in
    /// GetEffectComboBox (Breathing, Blinking) must match the enum's numbering.
    /// </summary>
    private void ComboBoxSelectedChange(ComboBoxMenuItem obj)
    {
        _animationType = (ChassisAnimationType)obj.MenuSelectedIndex;
        Lumiere2LightingControlViewModel.CurrentAnimationType = _animationType;
        if (Lumiere2LightingControlViewModel.CurrentChassisMode == _lightingMode)
        {
            SendSetColorCMD();
            ChassisLightingEvents<ChassisLightingMode>.Instance.Publish(_lightingMode);
        }
    }

    /// <summary>
    /// Ignores every action while another mode is active, so only the mode currently shown saves,
    /// resets or reloads.
    /// </summary>
    private void CommonButtonClickAsync(KeyboardLightingConsts.CommonButtonActions action)
    {
        if (Lumiere2LightingControlViewModel.CurrentChassisMode == _lightingMode)
        {
            switch (action)
            {
                // Apply persists the current choice; Discard reloads the saved one.
                case KeyboardLightingConsts.CommonButtonActions.Apply:
                    ChassisLightingHelper.WriteModeReg(Lumiere2LightingControlViewModel.CurrentChassisMode);
                    ChassisLightingHelper.WriteAnimationTypeReg(_animationType);
                    ChassisLightingHelper.WriteSpeedReg(AnimationSpeed);
                    break;
                // Restore resets the view, the shared Current* state and the stored values to the
                // defaults, then reinitializes the lighting settings.
                case KeyboardLightingConsts.CommonButtonActions.Restore:
                    _animationType = ChassisLightingHelper.DefaultSetting.AnimationType;
                    EffectComboBox = GetEffectComboBox();
                    AnimationSpeed = ChassisLightingHelper.DefaultSetting.AnimationSpeed;
                    Lumiere2LightingControlViewModel.CurrentChassisMode = ChassisLightingMode.Animation;
                    Lumiere2LightingControlViewModel.CurrentAnimationType = _animationType;
                    Lumiere2LightingControlViewModel.CurrentAnimationSpeed = AnimationSpeed;
                    ChassisLightingHelper.WriteModeReg(ChassisLightingHelper.DefaultSetting.Mode);
                    ChassisLightingHelper.WriteAnimationTypeReg(ChassisLightingHelper.DefaultSetting.AnimationType);
                    ChassisLightingHelper.WriteSpeedReg(ChassisLightingHelper.DefaultSetting.AnimationSpeed);
                    ChassisLightingHelper.InitialLightingSettings();
                    break;
                case KeyboardLightingConsts.CommonButtonActions.Discard:
                    // Discard reads the saved values with .Value and assumes they exist.
                    _animationType = ChassisLightingHelper.ReadAnimationTypeReg().Value;
                    EffectComboBox = GetEffectComboBox();
                    AnimationSpeed = ChassisLightingHelper.ReadAnimationSpeedReg().Value;
                    Lumiere2LightingControlViewModel.CurrentAnimationType = _animationType;
                    Lumiere2LightingControlViewModel.CurrentAnimationSpeed = AnimationSpeed;
                    ChassisLightingHelper.InitialLightingSettings();
                    break;
            }
        }
    }

    /// <summary>
    /// On closing, unsaved changes are discarded before the preview stops; navigating back restarts
    /// the preview.
    /// </summary>
    private void ChassisUiEventHandle(ChassisUiEvent obj)
    {
        switch (obj)
        {
            case ChassisUiEvent.Window_Closing:
                CommonButtonClickAsync(KeyboardLightingConsts.CommonButtonActions.Discard);
                StopAnimationPreview();
                break;
            case ChassisUiEvent.NavigationTo:
                StartAnimationPreview();
                break;
        }
    }

    /// <summary>
    /// Every state except minimized, including a restore from minimized, restarts the preview.
    /// </summary>
    private void WindowStateChange(WindowState obj)
    {
        if (obj == WindowState.Minimized)
        {
            StopAnimationPreview();
        }
        else
        {
            StartAnimationPreview();
        }
    }

    public IMenuItem EffectComboBox
    {
        get => _effectComboBox;
        set => SetProperty(ref _effectComboBox, value);
    }

    public ChassisAnimationSpeed AnimationSpeed
    {
        get => _speed;
        // The setter publishes even when the value is unchanged, which fans out to SpeedChange in
        // every subscriber.
        set
        {
            SetProperty(ref _speed, value);
            ChassisLightingEvents<ChassisAnimationSpeed>.Instance.Publish(value);
        }
    }

    public string SpeedMenuLabel
    {
        get => _speedMenuLabel;
        set => SetProperty(ref _speedMenuLabel, value);
    }

    public string ShortMenuLabel
    {
        get => _shortMenuLabel;
        set => SetProperty(ref _shortMenuLabel, value);
    }

    public string MediumMenuLabel
    {
        get => _mediumMenuLabel;
        set => SetProperty(ref _mediumMenuLabel, value);
    }

    public string LongMenuLabel
    {
        get => _longMenuLabel;
        set => SetProperty(ref _longMenuLabel, value);
    }

    public Brush BreathEffectBrush
    {
        get => _breathEffectBrush;
        set => SetProperty(ref _breathEffectBrush, value);
    }

    public SolidColorBrush BlinkingEffectBrush
    {
        get => _blinkingEffectBrush;
        set => SetProperty(ref _blinkingEffectBrush, value);
    }

    public Visibility BreathEffectVisibility
    {
        get => _breathEffectVisibility;
        set => SetProperty(ref _breathEffectVisibility, value);
    }

    public Visibility BlinkingEffectVisibility
    {
        get => _blinkingEffectVisibility;
        set => SetProperty(ref _blinkingEffectVisibility, value);
    }

    /// <summary>
    /// The command is created once on first use, so every combo box returned by GetEffectComboBox
    /// shares it.
    /// </summary>
    public DelegateCommand<ComboBoxMenuItem> ComboBoxSelectedChangeCommand =>
        _comboBoxSelectedChangeCommand ?? (_comboBoxSelectedChangeCommand = new DelegateCommand<ComboBoxMenuItem>(ComboBoxSelectedChange));

    /// <summary>
    /// Builds a fresh combo box whose selected index is the current type; callers replace
    /// EffectComboBox with it to change the selection. A style resource that is missing leaves that
    /// style null through the as cast.
    /// </summary>
    public IMenuItem GetEffectComboBox()
    {
        return new ComboBoxMenuItem()
        {
            MenuName = Properties.Resources.Text_Blinking,
            MenuStyle = Application.Current.Resources["ComboBoxStyle1"] as Style,
            MenuSelectedIndex = (int)_animationType,
            MenuItemContainerStyle = Application.Current.Resources["ComboBoxItemStyle1"] as Style,
            MenuSelectionChangedCommand = ComboBoxSelectedChangeCommand,
            MenuItemsSource = new ObservableCollection<IMenuItem>
                {
                    new MenuItem
                        { MenuName = Properties.Resources.Text_Breathing, MenuData = ChassisAnimationType.Breathing.ToString() },
                    new MenuItem { MenuName = Properties.Resources.Text_Blinking, MenuData = ChassisAnimationType.Blinking.ToString() },
                }
        };
    }

    #region Animation preview

    /// <summary>
    /// Each call starts a fresh fade from 0 to 1 over half the cycle and reverses it. It then
    /// reattaches itself to Completed, so the loop runs until StopAnimationPreview detaches the
    /// handler. At Medium (5), each direction lasts 2500 ms. SnapshotAndReplace drops any animation
    /// already on the brush's opacity.
    /// </summary>
    private void BreathingComplete(object sender, EventArgs e)
    {
        AnimationBreathing =
            new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(Speed[_speed] * 1000 / 2));
        AnimationBreathing.AutoReverse = true;
        AnimationBreathing.Completed += BreathingComplete;
        BreathEffectBrush.BeginAnimation(Brush.OpacityProperty, AnimationBreathing, HandoffBehavior.SnapshotAndReplace);
    }

    /// <summary>
    /// Alternates a lit pass (opacity 0.8 to 1 and back) with a dark pass (held at 0). Each pass
    /// takes a quarter cycle each way: Short 2 gives 500 ms forward plus 500 ms back, so lit plus
    /// dark is 2 s, the same as a breathing cycle.
    /// </summary>
    private void BlinkingComplete(object sender, EventArgs e)
    {
        // Uses one fixed preview color when the chassis color is exactly opaque pure green, and
        // another for every other color.
        var color = _lightingColor.Equals(System.Drawing.Color.FromArgb(255, 0, 255, 0))
            ? System.Windows.Media.Color.FromArgb(255, 15, 250, 54)
            : System.Windows.Media.Color.FromArgb(255, 238, 130, 238);
        if (isLighting)
        {
            AnimationBlinking =
                new DoubleAnimation(0.8, 1, TimeSpan.FromMilliseconds(Speed[_speed] * 1000 / 2 / 2));
        }
        else
        {
            AnimationBlinking =
                new DoubleAnimation(0, 0, TimeSpan.FromMilliseconds(Speed[_speed] * 1000 / 2 / 2));
        }

        AnimationBlinking.AutoReverse = true;
        AnimationBlinking.Completed += BlinkingComplete;
        isLighting = !isLighting;
        BlinkingEffectBrush.Color = color;
        BlinkingEffectBrush.BeginAnimation(Brush.OpacityProperty, AnimationBlinking, HandoffBehavior.SnapshotAndReplace);
    }
    
    /// <summary>
    /// Stops the old loop first so two loops never drive the preview. If the mutex is not free
    /// within 1500 ms, it returns without starting anything. Both layers are hidden, and only the
    /// selected type's layer is then shown with a new brush. Its loop starts by calling the
    /// completion handler directly; any other type leaves both layers hidden.
    /// </summary>
    private void StartAnimationPreview()
    {
        StopAnimationPreview();
        bool effectPreviewReady = _previewMutex.WaitOne( 1500 );
        if ( !effectPreviewReady )
            return;
        BreathEffectVisibility = Visibility.Hidden;
        BlinkingEffectVisibility = Visibility.Hidden;
        switch (_animationType)
        {
            case ChassisAnimationType.Breathing:
                BreathEffectVisibility = Visibility.Visible;
                BreathEffectBrush = CreateLinearGradientBrush();
                BreathingComplete(this, null);
                break;
            case ChassisAnimationType.Blinking:
                BlinkingEffectVisibility = Visibility.Visible;
                BlinkingEffectBrush = new SolidColorBrush();
                BlinkingComplete(this, null);
                break;
        }
        _previewMutex.ReleaseMutex();
    }


    private List<System.Windows.Media.Brush> _thisEffectColors { get; set; }

    private void BuildOnScreenAnimationColorBrush()
    {
        SolidColorBrush aBrush = new SolidColorBrush(Colors.Yellow);
        SolidColorBrush bBrush = new SolidColorBrush(Colors.Red);
        _thisEffectColors = new List<System.Windows.Media.Brush>();
        _thisEffectColors.Add(aBrush);
        _thisEffectColors.Add(bBrush);
    }

    /// <summary>
    /// Only detaches the loop handlers: the running pass plays to its end and no new one starts,
    /// and nothing is cleared from the brushes.
    /// </summary>
    private void StopAnimationPreview()
    {
        if (AnimationBlinking != null)
        {
            AnimationBlinking.Completed -= BlinkingComplete;
        }

        if (AnimationBreathing != null)
        {
            AnimationBreathing.Completed -= BreathingComplete;
        }
    }

    #endregion
}
