/*
 * Process-wide holder that maps page names to tutorial actions and runs the action for the current
 * page when the tutorial button fires. Creating it publishes a registration event that pairs the
 * Optimization tutorial with TutorialBtnCallback.
 */
using System;
using System.Collections.Generic;
using IXVEVO.Omen.Core.Common.Events;
using IXVEVO.Omen.Core.UI.Common.Enums;
using IXVEVO.Omen.Core.UI.Common.Events;
using Prism.Events;

namespace IXVEVO.Omen.SystemOptimizerModule.Models
{
    public class ShareDataControllerModel
    {
        private readonly IEventAggregator _eventAggregator;

        private static ShareDataControllerModel _instance;
        public static ShareDataControllerModel Instance
        {
            get
            {
                // Created lazily on first access, which is also when the registration event is
                // published.
                if (_instance == null)
                {
                    _instance = new ShareDataControllerModel();
                }
                return _instance;
            }
        }

        private Dictionary<string, Action> TutorialTable = new Dictionary<string, Action>();

        public ShareDataControllerModel()
        {
            _eventAggregator = Mediator.EventAggregator;
            _eventAggregator.GetEvent<TutorialRegistrationEvent>().Publish(new TutorialRegistrationEventArgs(CommonTutorialEnum.Optimization,TutorialBtnCallback));
        }

        public string CurrentlyPage { get; set; }       

        public void RegisterTutorialPage(string pageStr, Action callbackAction)
        {
            // The first action registered for a page wins and later ones are ignored; a null page
            // name throws from the dictionary.
            if (false == TutorialTable.ContainsKey(pageStr))
            {
                TutorialTable.Add(pageStr, callbackAction);
            }
        }

        public void TutorialBtnCallback()
        {
            // Does nothing when no page is current or the current page never registered an action.
            if (string.IsNullOrEmpty(CurrentlyPage) == false && TutorialTable.ContainsKey(CurrentlyPage))
            {
                TutorialTable[CurrentlyPage].Invoke();
            }
        }
    }
}
