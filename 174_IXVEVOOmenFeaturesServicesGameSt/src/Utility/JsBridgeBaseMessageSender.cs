/*
 * Pushes host-initiated messages to the page. Each call wraps a type string and a data object in a
 * BridgeBaseMessage, serializes it with the shared camelCase settings and posts it through
 * WebView2, e.g. {"type":"GetInstalledAppListResponse","data":{...}}.
 */
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using System;

namespace IXVEVO.Omen.Features.Services.GameStore.Common.Utility
{
    public class JsBridgeBaseMessageSender
    {
        private readonly WebView2 _webView2;

        public JsBridgeBaseMessageSender(WebView2 webView2)
        {
            _webView2 = webView2;
        }

        public void SendMessage(string type, object data)
        {
            var msg = new BridgeBaseMessage
            {
                Type = type,
                Data = data
            };

            var json = JsonConvert.SerializeObject(msg, JsBridgeBase._jsonSerializerSettings);
            // CoreWebView2 is null until the control has finished initializing, so calls must come
            // after that.
            _webView2.CoreWebView2.PostWebMessageAsJson(json);
        }
    }
    [Serializable]
    public class BridgeBaseMessage
    {
        public string Type { get; set; }
        public object Data { get; set; }
    }
}
