using System;
using System.Security.Authentication;
using System.Web;
using IXVEVO.Omen.Core.Utilities;
using Newtonsoft.Json.Linq;

namespace IXVEVO.Omen.RewardsModule.Models
{
    /// <summary>
    /// Represents the OAuth configuration that must be used for VERSUS tournaments.
    /// </summary>
    public class VersusAuthClientConfig : BaseOAuthClient
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VersusAuthClientConfig"/> class.
        /// </summary>
        /// <param name="codeUrl">URL returned by VERSUS that should be used to initiate the VERSUS OAuth flow.</param>
        /// <param name="finalUrl">URL that marks the end of the flow; when empty, the redirect URI of the code URL is used.</param>
        public VersusAuthClientConfig(string codeUrl, string finalUrl)
        {
            // With no code URL the object is left without a code or redirect URI.
            if (string.IsNullOrEmpty(codeUrl))
            {
                return;
            }

            // Get query parameters so we can update them as needed.
            Uri uri = new Uri(codeUrl);
            var query = HttpUtility.ParseQueryString(uri.Query);

            // Store the redirect URI that VERSUS gave us.  We will need it when detecting the end of the VERSUS authentication,
            // and verifying if it is our redirect URI.
            if (string.IsNullOrEmpty(finalUrl))
            {
                // Only the first redirect_uri value is used when the query repeats it.
                string[] queryValue = query.GetValues("redirect_uri");
                if (queryValue != null && queryValue.Length >= 1)
                {
                    RedirectUri = queryValue[0];
                }
            }
            else
            {
                this.RedirectUri = finalUrl;
            }

            // Make sure a theme is set.
            var vals = query.GetValues("theme_id");
            if (vals == null || vals.Length == 0)
            {
                // Add in our version of the code URL.
                codeUrl += "&theme_id=valvara";
            }
            // Make sure the remember_me parameter is false so that the user will need to enter their credentials every time
            // they want to redeem a prize on a different account.
            var rememberMeParams = query.GetValues("remember_me");
            if (rememberMeParams == null || rememberMeParams.Length == 0)
            {
                // Add in our version of the code URL.
                codeUrl += "&remember_me=false";
            }

            // Code holds the URL with any added theme_id and remember_me parameters.
            Code = codeUrl;
        }

        public override string GetCodeUrl()
        {
            return Code;
        }

        public override string GetAuthorizeUrl()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reports success without fetching a token; sign-in completion is detected through
        /// HandleRedirect.
        /// </summary>
        public override bool GetToken()
        {
            return true;
        }

        public override string GetTokenUrl()
        {
            throw new NotSupportedException();
        }

        public override bool RefreshToken(string rtoken)
        {
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Check if the redirect initiated by the login to VERSUS site occurred.
        /// </summary>
        /// <param name="navigatingUri">Address being navigated to.</param>
        /// <returns>A boolean indicating if the VERSUS sign in has completed.</returns>
        public override bool HandleRedirect(Uri navigatingUri)
        {
            bool versusIsDone = false;

            // Get the base (non-query) part of the address.
            string baseAddress = navigatingUri.GetLeftPart(UriPartial.Path);

            // Check if we've been redirected to our redirect address.
            if (baseAddress == RedirectUri)
            {
                versusIsDone = true;
            }
            else
            {
                var query = HttpUtility.ParseQueryString(navigatingUri.Query);

                // Check if something went wrong, and the VERSUS server is giving us back a query with result codes.
                var vals = query.GetValues("error");
                // Any error parameter also ends the flow, so the caller sees "done" for both
                // success and failure.
                if (vals?.Length >= 1)
                {
                    return true;
                }
            }

            return versusIsDone;
        }
    }
}
