// Stand-in for Unity: Screen and SystemInfo (settings a host may change, with plain defaults).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        static string _deviceId;

        // The setting DRALERIO_DEVICE_ID, else a stable id made from this machine's name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceId == null)
                {
                    string fromEnv = Environment.GetEnvironmentVariable("DRALERIO_DEVICE_ID");
                    if (!string.IsNullOrEmpty(fromEnv))
                    {
                        _deviceId = fromEnv;
                    }
                    else
                    {
                        byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                        _deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                    }
                }
                return _deviceId;
            }
            set
            {
                _deviceId = value;
            }
        }
    }
}
