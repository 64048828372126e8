using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.Common.Utilities;
using IXVEVO.Omen.Core.UI.Common;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Models;
using IXVEVO.Omen.RewardsCommonLib.Enums;
using IXVEVO.Omen.RewardsCommonLib.Interfaces;
using IXVEVO.Omen.RewardsCommonLib.Models;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Command;
using IXVEVO.Omen.RewardsCommonLib.PipeUtility.Notify;
using IXVEVO.Omen.RewardsModule.Events;
using IXVEVO.Omen.RewardsModule.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static IXVEVO.Omen.RewardsModule.Properties.Resources;

namespace IXVEVO.Omen.RewardsModule.ViewModels
{
    /// <summary>
    /// This is the ViewModel for the Phone Authentication Control.
    /// </summary>
    public sealed class PhoneAuthViewModel : BindableBase, INavigationAware
    {
        /// <summary>
        /// Codes are sent and shown as exactly this many digits. VerifyExecute left-pads with
        /// zeros, so a code entered as 42 is sent as "000042".
        /// </summary>
        private const int VERIFICATION_CODE_LENGTH = 6;
        /// <summary>
        /// Maps server error codes to localized messages. Codes not listed here fall back to the
        /// raw server ErrorMessage, and a warning is logged. 1002 and 1005 show the same text.
        /// </summary>
        private static readonly IDictionary<int, string> _twoFactorAuthenticationErrorCodeMessageLookup = new Dictionary<int, string>
        {
            [1000] = TwoFactorAuthenticationErrorMaxVerificationAttempts,
            [1001] = TwoFactorAuthenticationErrorInvalidPhoneNumber,
            [1002] = TwoFactorAuthenticationErrorInvalidVerificationCode,
            [1003] = TwoFactorAuthenticationErrorCannotStartPhoneValidation,
            [1004] = TwoFactorAuthenticationErrorCannotValidatePhone,
            [1005] = TwoFactorAuthenticationErrorInvalidVerificationCode
        };
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private NavigationParameters _cachedNavigationParameters;
        private bool _canContinue;
        private ChallengeItem _challengeItem;
        private Visibility _codeEntryVisibility = Visibility.Collapsed;
        private Visibility _codeErrorVisibility = Visibility.Hidden;
        private int _countryCode;
        private string _expireText;
        private string _instructionsText;
        private bool _isCodeValid;
        private bool _isPhoneValid = true;
        private string _narratorInstructionsText;
        private Visibility _phoneEntryVisibility;
        private Visibility _phoneErrorVisibility = Visibility.Hidden;
        private long _phoneNumber;
        private PhoneNumber _phoneNumberModel;
        private string _phoneNumberErrorMessage = string.Empty;
        private long _verificationCode;
        private VerificationCode _verificationCodeModel;
        private string _verificationCodeErrorMessage = string.Empty;
        private bool _verifyContinue;

        /// <summary>
        /// A required DI constructor.
        /// </summary>
        /// <param name="regionManager">A Prism <see cref="IRegionManager"/> used to manage navigation.</param>
        public PhoneAuthViewModel(IRegionManager regionManager)
            : this(Mediator.EventAggregator, regionManager)
        { }

        /// <summary>
        /// A internal constructor available for unit testing to inject dependencies.
        /// </summary>
        /// <param name="eventAggregator">The Prism <see cref="IEventAggregator"/>.</param>
        /// <param name="regionManager">A Prism <see cref="IRegionManager"/> used to manage navigation.</param>
        internal PhoneAuthViewModel(IEventAggregator eventAggregator, IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _regionManager = regionManager ?? throw new ArgumentNullException(nameof(regionManager));

            CodeErrorChangedEvent = _eventAggregator.GetEvent<UpdateVerificationCodeErrorEvent>();
            PhoneNumberErrorChangedEvent = _eventAggregator.GetEvent<UpdatePhoneNumberErrorEvent>();

            // Each lambda throws away the method's result. None of these commands has a
            // CanExecute, so the view has to gate them with CanContinue and VerifyContinue.
            ContinueCommand = new DelegateCommand(() => ContinueExecute());
            VerifyCommand = new DelegateCommand(() => VerifyExecute());
            ResendCommand = new DelegateCommand(() => ResendExecute());
            BackCommand = new DelegateCommand(() => BackExecute());

            // ExpireText is worked out before NarratorInstructionsText. The narrator string fills
            // InstructionsText's placeholder with ExpireText, for example "...expires in 10
            // minutes".
            ExpireText = string.Format(TwoFactorAuthenticationVerificationCodeExpiration, CodeExpireTime.ToString());
            InstructionsText = $"{TwoFactorAuthenticationVerificationCodeSubheader} {TwoFactorAuthenticationVerificationCodeExpirationIn}";
            NarratorInstructionsText = string.Format(InstructionsText, ExpireText);
        }

        /// <summary>
        /// A command that executes when the user hits the back button.
        /// </summary>
        public DelegateCommand BackCommand { get; }

        /// <summary>
        /// A boolean indicating whether or not the user can proceed with phone verification.
        /// </summary>
        public bool CanContinue
        {
            get => _canContinue;
            private set => SetProperty(ref _canContinue, value);
        }

        /// <summary>
        /// A <see cref="Visibility"/> indicating whether the verfication code entry and validation controls are visible.
        /// </summary>
        public Visibility CodeEntryVisibility
        {
            get => _codeEntryVisibility;
            private set => SetProperty(ref _codeEntryVisibility, value);
        }

        /// <summary>
        /// A <see cref="Visibility"/> indicating whether or not the validation error message controls are visible.
        /// </summary>
        public Visibility CodeErrorVisibility
        {
            get => _codeErrorVisibility;
            private set => SetProperty(ref _codeErrorVisibility, value);
        }

        /// <summary>
        /// The code expiration time in minutes.
        /// </summary>
        public int CodeExpireTime => 10;

        /// <summary>
        /// A command that executes when a user is continuing with phone number verification.
        /// </summary>
        public DelegateCommand ContinueCommand { get; }

        /// <summary>
        /// The country code of the Phone Number.
        /// </summary>
        public int CountryCode
        {
            get => _countryCode;
            private set => SetProperty(ref _countryCode, value);
        }

        /// <summary>
        /// The inline code expiration text.
        /// </summary>
        public string ExpireText
        {
            get => _expireText;
            private set => SetProperty(ref _expireText, value);
        }

        /// <summary>
        /// The inline code expiration instructions.
        /// </summary>
        public string InstructionsText
        {
            get => _instructionsText;
            private set => SetProperty(ref _instructionsText, value);
        }

        /// <summary>
        /// A boolean indicating whether or not the 6 digit verification code is valid.
        /// </summary>
        public bool IsCodeValid
        {
            get => _isCodeValid;
            internal set => SetProperty(ref _isCodeValid, value);
        }

        /// <summary>
        /// A boolean indicating whether or not the Phone Number is valid.
        /// </summary>
        public bool IsPhoneValid
        {
            get => _isPhoneValid;
            internal set => SetProperty(ref _isPhoneValid, value);
        }

        /// <summary>
        /// The inline code expiration instructions for screen reader.
        /// </summary>
        public string NarratorInstructionsText
        {
            get => _narratorInstructionsText;
            private set => SetProperty(ref _narratorInstructionsText, value);
        }

        /// <summary>
        /// A <see cref="Visibility"/> indicating whether or not the phone entry controls are visible.
        /// </summary>
        public Visibility PhoneEntryVisibility
        {
            get => _phoneEntryVisibility;
            private set => SetProperty(ref _phoneEntryVisibility, value);
        }

        /// <summary>
        /// A <see cref="Visibility"/> indicating whether or not the validation error message controls are visible.
        /// </summary>
        public Visibility PhoneErrorVisibility
        {
            get => _phoneErrorVisibility;
            private set => SetProperty(ref _phoneErrorVisibility, value);
        }

        /// <summary>
        /// The phone number.
        /// </summary>
        public long PhoneNumber
        {
            get => _phoneNumber;
            private set => SetProperty(ref _phoneNumber, value);
        }

        /// <summary>
        /// A user-friendly message indicating an error for the phone number.
        /// </summary>
        public string PhoneNumberErrorMessage
        {
            get => _phoneNumberErrorMessage;
            private set => SetProperty(ref _phoneNumberErrorMessage, value ?? string.Empty);
        }

        /// <summary>
        /// The user control's <see cref="PhoneNumber"/> model.
        /// </summary>
        internal PhoneNumber PhoneNumberModel
        {
            get => _phoneNumberModel;
            set
            {
                SetProperty(ref _phoneNumberModel, value);

                // A null model counts as invalid, with country code and number 0. Continue is
                // disabled and the invalid-number message is shown.
                IsPhoneValid = value?.IsValid ?? false;
                CanContinue = IsPhoneValid;
                CountryCode = value?.CountryCode ?? 0;
                PhoneNumber = value?.Number ?? 0;

                UpdatePhoneNumberErrorState(IsPhoneValid ? string.Empty : TwoFactorAuthenticationErrorInvalidPhoneNumber);
                // Editing the phone number always clears any verification-code error left from an
                // earlier attempt.
                UpdateVerificationCodeErrorState(string.Empty);
            }
        }

        /// <summary>
        /// An <see cref="UpdateVerificationCodeErrorEvent"/> indicating that the Verification Code error changed.
        /// </summary>
        private UpdateVerificationCodeErrorEvent CodeErrorChangedEvent { get; }

        /// <summary>
        /// An <see cref="UpdatePhoneNumberErrorEvent"/> indicating that the Phone Number error changed.
        /// </summary>
        private UpdatePhoneNumberErrorEvent PhoneNumberErrorChangedEvent { get; }

        /// <summary>
        /// A command that executes when the user requests a new verification code to be sent.
        /// </summary>
        public DelegateCommand ResendCommand { get; }

        /// <summary>
        /// The 6 digit verification code.
        /// </summary>
        public long VerificationCode
        {
            get => _verificationCode;
            private set => SetProperty(ref _verificationCode, value);
        }

        /// <summary>
        /// A user-friendly message indicating an error for the verification code.
        /// </summary>
        public string VerificationCodeErrorMessage
        {
            get => _verificationCodeErrorMessage;
            private set => SetProperty(ref _verificationCodeErrorMessage, value ?? string.Empty);
        }
        
        /// <summary>
        /// The user control's <see cref="VerificationCode"/> model.
        /// </summary>
        internal VerificationCode VerificationCodeModel
        {
            get => _verificationCodeModel;
            set
            {
                // Code input is ignored while the phone number is invalid. The model and
                // VerifyContinue then keep their last values.
                if (!IsPhoneValid)
                {
                    return;
                }

                SetProperty(ref _verificationCodeModel, value);

                IsCodeValid = value?.IsValid ?? false;
                VerifyContinue = IsCodeValid;
                // The code is held as a number, so leading zeros are lost here. VerifyExecute puts
                // them back.
                VerificationCode = value?.Number ?? 0;

                UpdateVerificationCodeErrorState(IsCodeValid ? string.Empty : TwoFactorAuthenticationErrorInvalidVerificationCode);
            }
        }

        /// <summary>
        /// A command that executes when a user is verifying their Phone Number.
        /// </summary>
        public DelegateCommand VerifyCommand { get; }

        /// <summary>
        /// A boolean indicating whether or not the user can proceed with verification.
        /// </summary>
        public bool VerifyContinue
        {
            get => _verifyContinue;
            private set => SetProperty(ref _verifyContinue, value);
        }

        /// <summary>
        /// A method that indicates whether or not the current view supports navigation to a navigation request.
        /// </summary>
        /// <param name="navigationContext">The <see cref="NavigationContext"/>.</param>
        /// <returns><see langword="true"/> indicating whether or not the current view supports navigation to the navigation request.</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext) => true;

        /// <summary>
        /// This method is invoked prior to navigating away from the phone authentication view.
        /// </summary>
        /// <param name="navigationContext">The <see cref="NavigationContext"/>.</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // These unsubscriptions must match the subscriptions in OnNavigatedTo. If one is
            // missed, a later visit registers its handler twice, and the callbacks and navigation
            // run more than once.
            LogoutUtilitiesHolder.Instance.UserLoggedOutEvent -= OnUserLoggedOut;

            RewardsNotifyPipeManager.StartPhoneVerification -= OnStartPhoneVerificationResult;
            RewardsNotifyPipeManager.VerifyPhone -= OnVerifyPhoneResult;
            RewardsNotifyPipeManager.PrizeRefreshed -= OnPrizeRefreshed;

            // This is cleared on leaving. A verify callback that arrives after navigating away
            // would read a null parameter set.
            _cachedNavigationParameters = null;
        }

        /// <summary>
        /// This method is invoked after navigating to the phone authentication view.
        /// </summary>
        /// <param name="navigationContext">The <see cref="NavigationContext"/>.</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            LogoutUtilitiesHolder.Instance.UserLoggedOutEvent += OnUserLoggedOut;

            RewardsNotifyPipeManager.StartPhoneVerification += OnStartPhoneVerificationResult;
            RewardsNotifyPipeManager.VerifyPhone += OnVerifyPhoneResult;
            RewardsNotifyPipeManager.PrizeRefreshed += OnPrizeRefreshed;

            // The parameters are kept so that a successful verification can find the ChallengeItem
            // and refresh its prize.
            _cachedNavigationParameters = navigationContext.Parameters;
            // The analytics calls are fire-and-forget and are not awaited. The same pattern is
            // used everywhere in this class.
            RewardsAnalytics.PhoneNumberPageLoaded().ConfigureAwait(false);
        }

        /// <summary>
        /// A callback event indicating the result of a phone validation request.
        /// </summary>
        /// <param name="sender">The sender of the callback in the callback.</param>
        /// <param name="rewardsCallbackResult">A <see cref="RewardsCallbackResult"/> containing the results of the callback.</param>
        internal void OnStartPhoneVerificationResult(object sender, RewardsCallbackResult rewardsCallbackResult)
        {
            this.LogInfo($"Received callback result. Error: {rewardsCallbackResult.HasError}");
            RewardsAnalytics.PhoneNumberResponse(rewardsCallbackResult.ErrorCode).ConfigureAwait(false);
            string errorMessage = string.Empty;

            if (rewardsCallbackResult.HasError)
            {
                // On a lookup miss, TryGetValue sets errorMessage to null. It is then overwritten
                // by the server message.
                if (!_twoFactorAuthenticationErrorCodeMessageLookup.TryGetValue(rewardsCallbackResult.ErrorCode, out errorMessage))
                {
                    errorMessage = rewardsCallbackResult.ErrorMessage;
                    this.LogWarn($"Unable to look up localized error message for ErrorCode: {rewardsCallbackResult.ErrorCode} Message: {errorMessage}");
                }
            }
            else
            {
                // The screen moves to code entry only when the send succeeds. On an error the user
                // stays on phone entry and the message is shown.
                PhoneEntryVisibility = Visibility.Collapsed;
                CodeEntryVisibility = Visibility.Visible;
                RewardsAnalytics.VerifyCodePageLoaded().ConfigureAwait(false);
            }

            // The error is published, even when it is empty, so other listeners can clear their
            // state. The local error state is then updated.
            PhoneNumberErrorChangedEvent.Publish(new UpdatePhoneNumberErrorEventArgs(rewardsCallbackResult.ErrorCode, errorMessage));

            UpdatePhoneNumberErrorState(errorMessage);
        }

        /// <summary>
        /// A callback event indicating the result of a verification request.
        /// </summary>
        /// <param name="sender">The sender of the callback in the callback.</param>
        /// <param name="rewardsCallbackResult">A <see cref="RewardsCallbackResult"/> containing the results of the callback.</param>
        internal void OnVerifyPhoneResult(object sender, RewardsCallbackResult rewardsCallbackResult)
        {
            this.LogInfo($"Received callback result. Error: {rewardsCallbackResult.HasError}");
            RewardsAnalytics.VerifyCodeResponse(rewardsCallbackResult.ErrorCode).ConfigureAwait(false);
            string errorMessage = string.Empty;

            // This is the same lookup-then-fallback pattern as the phone callback, folded into a
            // single condition.
            if (rewardsCallbackResult.HasError &&
                !_twoFactorAuthenticationErrorCodeMessageLookup.TryGetValue(rewardsCallbackResult.ErrorCode, out errorMessage))
            {
                errorMessage = rewardsCallbackResult.ErrorMessage;
                this.LogWarn($"Unable to look up localized error message for ErrorCode: {rewardsCallbackResult.ErrorCode} Message: {errorMessage}");
            }

            CodeErrorChangedEvent.Publish(new UpdateVerificationCodeErrorEventArgs(rewardsCallbackResult.ErrorCode, errorMessage));

            UpdateVerificationCodeErrorState(errorMessage);

            if (!rewardsCallbackResult.HasError)
            {
                // Success dismisses the banner first. Then the prize refresh is requested, and its
                // result arrives through OnPrizeRefreshed.
                _eventAggregator.GetEvent<DismissRewardsBannerEvent>().Publish();

                // If the item is not found, the request stops here and nothing navigates on.
                if (!_cachedNavigationParameters.TryGetValue("ChallengeItemKey", out _challengeItem) &&
                    _challengeItem?.Challenge?.Prize == null)
                {
                    this.LogWarn("Unable to read ChallengeItem from NavigationParameters in order to refresh ChallengeItemPrize content.");
                    return;
                }

                // The refreshed prize comes back asynchronously through the PrizeRefreshed event.
                RewardsCommandPipeUtility.RefreshChallengePrize(_challengeItem.Challenge);
            }
        }

        private void BackExecute()
        {
            // Going back only swaps which panel is visible. The number that was entered and the
            // error state stay as they are.
            CodeEntryVisibility = Visibility.Collapsed;
            PhoneEntryVisibility = Visibility.Visible;

            RewardsAnalytics.PhoneNumberChange().ConfigureAwait(false);
            RewardsAnalytics.PhoneNumberPageLoaded().ConfigureAwait(false);
        }

        private void ContinueExecute()
        {
            // The number is sent as plain digits with the country code in front, for example 1 and
            // 5551234567 become "15551234567". There is no separator and no "+".
            string phoneNumber = $"{CountryCode}{PhoneNumber}";
            RewardsAnalytics.PhoneNumberClicked().ConfigureAwait(false);
            RewardsCommandPipeUtility.StartPhoneVerification(phoneNumber);
        }

        private void OnPrizeRefreshed(object sender, IRewardsPrize refreshedPrize)
        {
            // The pipe event can arrive off the UI thread. Changing the prize and navigating are
            // therefore marshalled to the dispatcher.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // This changes the cached ChallengeItem in place, so its holders see the new
                // prize. The item is then passed on to the redemption screen.
                _challengeItem.Challenge.Prize = refreshedPrize;

                _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, "RedemptionControl",
                    new NavigationParameters { { "ChallengeItemKey", _challengeItem } });
            })).Task.ConfigureAwait(false);
        }

        private void OnUserLoggedOut(object sender, EventArgs eventArgs)
        {
            _regionManager.RequestNavigate(CommonRegionConsts.FeatureRegion, "RewardsV3");
        }

        /// <summary>
        /// Resend uses the same start request as Continue, with the same digits-only number. Only
        /// the analytics event is different.
        /// </summary>
        private void ResendExecute()
        {
            string phoneNumber = $"{CountryCode}{PhoneNumber}";
            RewardsAnalytics.VerifyCodeResend().ConfigureAwait(false);
            RewardsCommandPipeUtility.StartPhoneVerification(phoneNumber);
        }

        private void UpdatePhoneNumberErrorState(string errorMessage)
        {
            PhoneNumberErrorMessage = errorMessage;
            // Hidden is used here rather than Collapsed, so the error text keeps its layout space
            // and the controls don't shift when it appears.
            PhoneErrorVisibility = string.IsNullOrEmpty(errorMessage) ? Visibility.Hidden : Visibility.Visible;
        }

        private void UpdateVerificationCodeErrorState(string errorMessage)
        {
            VerificationCodeErrorMessage = errorMessage;
            CodeErrorVisibility = string.IsNullOrEmpty(errorMessage) ? Visibility.Hidden : Visibility.Visible;
        }

        private void VerifyExecute()
        {
            // The format "D6" pads to six digits. A value with more digits is not cut short.
            string verificationCode = VerificationCode.ToString($"D{VERIFICATION_CODE_LENGTH}");
            this.LogInfo($"Verifying {verificationCode}");
            RewardsAnalytics.VerifyCodeClicked().ConfigureAwait(false);
            RewardsCommandPipeUtility.VerifyPhone(verificationCode);
        }
    }
}
