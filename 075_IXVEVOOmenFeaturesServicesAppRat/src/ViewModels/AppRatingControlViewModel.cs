/*
 * Drives the rating dialog as three panels shown one at a time through the three Visibility
 * properties: the question step, the rate-our-app step and the feedback step. The dialog service
 * calls OnDialogOpened with the condition type, which picks the question title and resets to the
 * question step. Answering the question hides it and shows one follow-up panel. The follow-up
 * commands and the close command all end in CloseInteraction, which marks the rating done unless a
 * reminder was chosen, then asks the dialog to close.
 */
using IXVEVO.Omen.Core.Analytics;
using IXVEVO.Omen.Core.Common;
using IXVEVO.Omen.Core.Common.DialogAware;
using IXVEVO.Omen.Core.Common.Extensions;
using IXVEVO.Omen.Core.UI.Common.Events;
using IXVEVO.Omen.Features.Services.AppRating.Module.Models;
using IXVEVO.Omen.Features.Services.AppRating.Module.Properties;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Windows;

namespace IXVEVO.Omen.Features.Services.AppRating.Module.ViewModels
{
    public class AppRatingControlViewModel : DialogAwareBindableBase
    {
        private Visibility _provideFeedbackVisibility = Visibility.Collapsed;
        /// <summary>
        /// Left at the Visibility default, which is Visible, so the question panel starts shown
        /// while the other two start collapsed; SetDefaultView then sets the same state again.
        /// </summary>
        private Visibility _whatDoYouThinkVisibility;
        private Visibility _rateOurAppVisibility = Visibility.Collapsed;

        public Visibility WhatDoYouThinkVisibility
        {
            get
            {
                return _whatDoYouThinkVisibility;
            }
            set
            {
                SetProperty(ref _whatDoYouThinkVisibility, value);
            }
        }

        public Visibility ProvideFeedbackVisibility
        {
            get
            {
                return _provideFeedbackVisibility;
            }
            set
            {
                SetProperty(ref _provideFeedbackVisibility, value);
            }
        }
        public DelegateCommand<bool?> QuestionAnsweredCommand { get; set; }
        public DelegateCommand ProvideFeedbackEndCommand { get; set; }
        public DelegateCommand CloseCommand { get; set; }
        public DelegateCommand<bool?> RateOurAppCompletedCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand UnloadedCommand { get; set; }

        public Visibility RateOurAppVisibility
        {
            get
            {
                return _rateOurAppVisibility;
            }
            set
            {
                SetProperty(ref _rateOurAppVisibility, value);
            }
        }

        private string _questionTitleText;
        public string QuestionTitleText
        {
            get
            {
                return _questionTitleText;
            }
            set
            {
                SetProperty(ref _questionTitleText, value);
            }
        }

        /// <summary>
        /// Stays at the enum's default until OnDialogOpened finds a condition type in the dialog
        /// parameters, so the constructor's SetDefaultView call uses that default.
        /// </summary>
        private AppRatingConditionType _conditionType;

        public AppRatingControlViewModel()
        {
            SetDefaultView();

            ProvideFeedbackEndCommand = new DelegateCommand(() => CloseInteraction());
            CloseCommand = new DelegateCommand(() => CloseInteraction());
            RateOurAppCompletedCommand = new DelegateCommand<bool?>(RateOurAppCompletedCommandExecute);
            QuestionAnsweredCommand = new DelegateCommand<bool?>(QuestionAnsweredCommandExecute);
            LoadedCommand = new DelegateCommand(LoadedExecute);
            UnloadedCommand = new DelegateCommand(UnloadedExecute);
        }

        private void UnloadedExecute()
        {
        }

        private void LoadedExecute()
        {
            // A fresh id is made on every load, and the same id goes to both the analytics view
            // tracking and the logged UI event, which ties the two records together.
            var trackid = Guid.NewGuid().ToString();
            AnalyticsLocator.AnalyticsService.TrackView(trackid, AppRatingAnalytics._appRatingView);
            VSAppCenterLogger.Instance.SendEvent("UIActivityEvent", "TrackID=" + trackid + ", ViewData=" + AppRatingAnalytics._appRatingView);
        }

        /// <summary>
        /// Any condition type other than Service gets the Text_GreatJob title. Resets to the
        /// question step with the other two panels hidden.
        /// </summary>
        private void SetDefaultView()
        {
            switch (_conditionType)
            {
                case AppRatingConditionType.Service:
                    QuestionTitleText = Resources.Text_GreatJobService;
                    break;
                case AppRatingConditionType.Hardware:
                default:
                    QuestionTitleText = Resources.Text_GreatJob;
                    break;
            }

            WhatDoYouThinkVisibility = Visibility.Visible;
            RateOurAppVisibility = Visibility.Collapsed;
            ProvideFeedbackVisibility = Visibility.Collapsed;
        }

        public void QuestionAnsweredCommandExecute(bool? onTarget)
        {
            WhatDoYouThinkVisibility = Visibility.Collapsed;
            // onTarget must not be null, because reading Value on a null bool? throws
            // InvalidOperationException. True leads to the rating prompt and false to the feedback
            // prompt; the question panel stays hidden either way until SetDefaultView runs again.
            if (onTarget.Value)
                RateOurAppVisibility = Visibility.Visible;
            else
                ProvideFeedbackVisibility = Visibility.Visible;
        }

        public void RateOurAppCompletedCommandExecute(bool? isReminderSet)
        {
            // A set reminder means the rating isn't done yet. True closes without marking it,
            // false marks it done and closes, and null takes CloseInteraction's default, so it
            // also marks it done.
            if (isReminderSet.HasValue)
                CloseInteraction(isRatingDone: !isReminderSet.Value);
            else
                CloseInteraction();

        }

        public override void OnDialogOpened(IDialogParameters parameters)
        {
            // Without the condition-type entry, the title and panels chosen in the constructor
            // stay as they are.
            if (parameters.TryGetValue(AppRatingConditionMetEvent.CONDITION_TYPE_STRING, out AppRatingConditionType value))
            {
                _conditionType = value;
                SetDefaultView();
            }
        }

        public virtual void CloseInteraction(bool isRatingDone = true)
        {
            // A new AppRatingModel is created on each call to record completion; with isRatingDone
            // false, only the close request is raised.
            if (isRatingDone)
            {
                AppRatingModel appRatingModel = new AppRatingModel();
                appRatingModel.AppRatingIsDone();
            }

            this.RaiseRequestCloseEvent();
        }
    }
}
