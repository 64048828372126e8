/*
 * Instance wrapper over the static privacy events, so consumers can depend on an interface instead
 * of the static class. Each add and remove forwards straight to PrivacyEvents, so all watchers
 * share one subscriber list, and a handler stays attached after its watcher is dropped unless it
 * is removed.
 */
using System;
using IXVEVO.Omen.Onboarding.Privacy.Events;

namespace IXVEVO.Omen.Features.Services.Onboarding.Privacy.Module.Internal {
    internal sealed class PrivacyEventWatcher : IPrivacyEventWatcher {
        public event EventHandler<PrivacyConfigurationChangedEventArgs> PrivacyConfigurationChanged {
            add {
                PrivacyEvents.PrivacyConfigurationChanged += value;
            }
            remove {
                PrivacyEvents.PrivacyConfigurationChanged -= value;
            }
        }

        public event EventHandler<PrivacyUserEventArgs> PrivacyUserEvent {
            add {
                PrivacyEvents.PrivacyUserEvent += value;
            }
            remove {
                PrivacyEvents.PrivacyUserEvent -= value;
            }
        }
        public event EventHandler<PrivacyViewChangedEventArgs> PrivacyViewChanged {
            add {
                PrivacyEvents.PrivacyViewChanged += value;
            }
            remove {
                PrivacyEvents.PrivacyViewChanged -= value;
            }
        }
    }
}
