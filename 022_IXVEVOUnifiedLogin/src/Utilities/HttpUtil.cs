/*
 * Static networking and encoding helpers. They pick a free loopback port, produce random bytes or
 * SHA-256 hashes, and encode bytes as base64url. A separate check shows an error dialog when none
 * of the configured logout ports is free. RandomNumberBase64urlEncoding feeds its bytes into
 * Base64urlEncoding. Sha256 returns raw bytes that a caller can pass to the same encoder.
 */
using IXVEVO.UnifiedLogin.Properties;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
namespace IXVEVO.UnifiedLogin.Utilities
{
    public static class HttpUtil
    {
        /// <summary>
        /// return a unused port number between 0 and 65535
        /// </summary>
        /// <returns></returns>
        public static int GetRandomUnusedPort()
        {
            // Binding to port 0 makes the OS pick a free port. The listener is stopped before
            // returning, so the caller must bind that port itself.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
        public static string RandomNumberBase64urlEncoding(uint length)
        {
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            // The length is the number of bytes before encoding. For example, 32 bytes give 44
            // base64 characters, and dropping the trailing '=' leaves 43.
            var buffer = new byte[length];
            rng.GetBytes(buffer);
            return Base64urlEncoding(buffer);
        }
        
        public static byte[] Sha256(string inputStirng)
        {
            // ASCII encoding replaces any non-ASCII character with '?' before hashing. The hash is
            // 32 bytes for any input.
            byte[] bytes = Encoding.ASCII.GetBytes(inputStirng);
            SHA256Managed sha256Managed = new SHA256Managed();
            return sha256Managed.ComputeHash(bytes);
        }
        public static string Base64urlEncoding(byte[] buffer)
        {
            var base64Str = Convert.ToBase64String(buffer);
//Replace '+' -> '-','/' -> '_','=' -> ''
            var base64UrlStr = base64Str.Replace("+", "-").Replace("/", "_").Replace("=", "");
            return base64UrlStr;
        }
        public static bool portChecker(IDialogService dialogService)
        {
            //if every port is in use - RETURN FALSE
            bool done = true;
            // Maps each logout port to 0 when it is not seen, or 1 when an active TCP listener
            // uses it. Add throws if LogoutPorts contains the same port twice.
            Dictionary<int, int> stateFullMap = new Dictionary<int, int>();
            foreach (int number in Constants.Constants.LogoutPorts)
            {
                stateFullMap.Add(number, 0);
            }
            IPEndPoint[] ipEndPoints = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            foreach (var ele in ipEndPoints)
            {
                if (stateFullMap.ContainsKey(ele.Port))
                {
                    stateFullMap[ele.Port] = 1;
                }
            }
            // The loop stops at the first free port with done set to true. done ends false only
            // when every listed port is taken. With an empty port list the loop never runs and
            // done stays true.
            foreach (var item in stateFullMap)
            {
                if (item.Value == 0)
                {
                    done = true;
                    break;
                }
                else
                {
                    done = false;
                }
            }
            if (!done)
            {
                //show failure
                var param = new DialogParameters
            {
                    { "ErrorMessage", Resources.LoginUnavailablePorts },
                    { "ViewEnum", CommonModalViewEnum.ErrorModal }
                };
                // Shows a modal error before false is returned. Passing a null callback means the
                // dialog result is not handled.
                dialogService.ShowDialog("BaseModal", param, null);
            }
            return done;
        }
    }
}
