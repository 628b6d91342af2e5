/*
 * Declares the Prism pub/sub events for activation and license-manager actions; only
 * OpenActivationViewEvent carries a payload, the Type of the view model to open.
 */
using Prism.Events;
using System;

namespace DranoVio.Activation.Events
{
    public class OpenLicenseManagerEvent: PubSubEvent
    {

    }
    public class OpenNlmWindow : PubSubEvent { }

    public class ReloadActivatedAppsEvent : PubSubEvent { }

    public class ShowNlmMainViewEvent : PubSubEvent { }

    public class ContinueActivationEvent : PubSubEvent { }

    public class OpenActivationViewEvent: PubSubEvent<OpenActivationViewEventArgs>
    {

    }
    public class OpenActivationViewEventArgs
    {
        public Type ViewModelType { get; set; }
    }
}
