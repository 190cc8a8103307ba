/*
 * Static helpers for the app: quitting, finding the device's outside and local IPv4 addresses,
 * reading the package name and version, timing the gap between two time strings, and MD5-hashing
 * text. None keeps state; GetExtenalIp is a coroutine that answers through its callback.
 */
using System;
using System.Collections;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

namespace PriteTo.StanderMobile.Utilites
{
    public static class CustomUtilites
    {
        // The address service that answers the device's outside IP as plain text.
        private const string c_extenalIpUrl = "http://ip.example/ip";

        public static void QuitAPP()
        {
            Application.Quit();
        }

        /// <summary>
        /// onIp gets the trimmed response body only on success, and is not called at all on a
        /// network or HTTP error.
        /// </summary>
        public static IEnumerator GetExtenalIp(Action<string> onIp)
        {
            UnityWebRequest request = UnityWebRequest.Get(c_extenalIpUrl);
            yield return request.SendWebRequest();
            if (!request.isNetworkError && !request.isHttpError)
            {
                onIp(request.downloadHandler.text.Trim());
            }
        }

        /// <summary>
        /// Returns the first IPv4 address of the first interface that is up and not loopback, in
        /// the order the system lists them, else the loopback address.
        /// </summary>
        public static string GetLocalIP()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus != OperationalStatus.Up || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                foreach (UnicastIPAddressInformation address in nic.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork) return address.Address.ToString();
                }
            }
            return "127.0.0.1";
        }

        public static string GetPackageName()
        {
            return MonoSingleton<SDKGlobalManager>.Instance.buildConfig.PackageName;
        }

        public static string GetAPPVersion()
        {
            return Application.version;
        }

        // Seconds from one "yyyy/MM/dd HH:mm:ss" time to another; 0 when either is missing.
        public static int MathTimeInterval(string from, string to)
        {
            DateTime start, end;
            if (!DateTime.TryParse(from, out start) || !DateTime.TryParse(to, out end)) return 0;
            // The cast drops the fraction, so 1.9 s gives 1; the result is negative when to is
            // earlier than from.
            return (int)(end - start).TotalSeconds;
        }
    }

    public static class MyMD5
    {
        // Lower-case hex MD5 of the UTF-8 text (the login password header).
        public static string EncryptString(string s)
        {
            StringBuilder sb = new StringBuilder();
            using (MD5 md5 = MD5.Create())
            {
                // Null hashes as empty text; each of the 16 hash bytes becomes two lower-case hex
                // digits, 32 characters in all.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? string.Empty))) sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
