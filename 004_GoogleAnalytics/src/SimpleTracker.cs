using System;
using System.Collections.Generic;
using System.Linq;

namespace GoogleAnalytics
{
    /// <summary>
    /// A simple Google Analytics tracker for PCL environments.
    /// </summary>
    public class SimpleTracker
    {
        protected bool RequiredParamSent { get; set; }
        protected bool ResolutionChanged { get; set; }
        protected bool ViewportChanged { get; set; }

        private readonly IServiceManager _serviceManager;
        private readonly IDictionary<string, string> data;

        public SimpleTracker(string propertyId, IServiceManager serviceManager)
        {
            // A null id throws. An empty one is accepted, but Send then drops every event.
            _serviceManager = serviceManager ?? throw new ArgumentNullException("serviceManager");
            PropertyId = propertyId ?? throw new ArgumentNullException("propertyId");
            SampleRate = 100;
            data = new Dictionary<string, string>();
            RequiredParamSent = false; //GetHashRequired Params, Resend if Dimensions Change AppName, AppVersion, AppID Language, Screen Resolutions.
            ResolutionChanged = false;
        }

        /// <summary>
        /// Gets the user tracking ID.
        /// </summary>
        public string PropertyId { get; private set; }

        public bool AnonymizeIP { get; set; }

        public IDictionary<string, string> requestParams { get; set; }

        public string ClientId { get; set; }

        public Dimensions? ScreenResolution { get; set; }

        public Dimensions? ViewportSize { get; set; }

        public int? ScreenColors { get; set; }

        public string Language { get; set; }

        public string ScreenName { get; set; }

        public string AppName { get; set; }

        public string AppId { get; set; }

        public string AppVersion { get; set; }

        /// <summary>
        /// Used to throttle the number of interactions sent to Google Analytics servers. 
        /// Http tracker only.
        /// </summary>
        public float SampleRate { get; set; }

        /// <summary>
        /// Gets the specified property.
        /// </summary>
        /// <param name="key">Property to get.</param>
        /// <returns>String value of the property. <c>null</c> is returned if the key does not exist.</returns>
        public string Get(string key)
        {
            return data.TryGetValue(key, out var value) ? value : null;
        }

        /// <summary>
        /// Sets the specified property.  
        /// 
        /// Important Note: please use with care; does not check if a data hit expects 
        /// or is formatted to expect a particular keys.  Meaning; if a key is available 
        /// to be set on the specified data hit it is assumed the key has been set with a 
        /// proper value.
        /// </summary>
        /// <param name="key">Property to set.</param>
        /// <param name="value">New value of the property.</param>
        public void Set(string key, string value)
        {
            // Stored values are only returned by Get; Send does not add them to hits.
            data[key] = value;
        }

        /// <summary>
        /// app_name, app_version and cid are always present, even when null. Colours go only with
        /// the first hit; resolution goes with the first hit and after a change. Example: 24 gives
        /// "24-bits", and 1920 by 1080 gives "1920x1080".
        /// </summary>
        private IDictionary<string, string> GetRequiredHitData()
        {
            var dimensions = new Dictionary<string, string>
                   {
                       {"app_name", AppName},
                       {"app_version", AppVersion},
                       {"cid", ClientId}
                   };

            if (AppId != null)
            {
                dimensions.Add("app_id", AppId);
            }

            if (Language != null)
            {
                dimensions.Add("language", Language);
            }

            if (!(RequiredParamSent))
            {
                if (ScreenColors.HasValue)
                {
                    dimensions.Add("screen_colors", string.Format("{0}-bits", ScreenColors.Value));
                }
            }

            if (!RequiredParamSent || ResolutionChanged)
            {
                // Note: ScreenResolution itself is defined on ITracker.
                if (ScreenResolution.HasValue)
                {
                    dimensions.Add("screen_resolution", string.Format("{0}x{1}", ScreenResolution.Value.Width, ScreenResolution.Value.Height));
                    // The change flag stays set until a resolution value is actually sent.
                    ResolutionChanged = false;
                }
            }

            // Set even when no screen values were available, so colours are never sent on a later
            // hit.
            RequiredParamSent = true;
            return dimensions;
        }

        public void Send(IEvent hitEvent, IDictionary<string, string> userDimensions)
        {
            if (!string.IsNullOrEmpty(PropertyId) && !IsSampledOut())
            {
                // A new dictionary each time; user dimensions with the same key override the
                // required ones.
                requestParams = GetRequiredHitData();

                if (userDimensions != null && userDimensions.Count() > 0)
                {
                    foreach (var dimension in userDimensions)
                    {
                        requestParams[dimension.Key] = dimension.Value;
                    }
                }

                _serviceManager.EnqueueHit(hitEvent, requestParams);
            }
        }

        private bool IsSampledOut()
        {
            if (SampleRate <= 0)
            {
                return true;
            }

            // The hash bucket, from 0 to 9999, is compared with SampleRate times 100. Example:
            // SampleRate 25 keeps buckets 0 to 2499, about a quarter of clients. At 100 or above,
            // or without a ClientId, nothing is sampled out.
            return SampleRate < 100
                   && ClientId != null
                   && Math.Abs(ClientId.GetHashCode()) % 10000 >= SampleRate * 100;
        }
    }
}
