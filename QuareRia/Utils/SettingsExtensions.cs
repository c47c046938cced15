/*
 * Stores connection settings for two numbered profiles: the active profile index plus, per
 * profile, an IP address and a port, kept under keys that carry the profile index as a suffix. All
 * reads and writes go through CrossSettings.Current. The overloads without an index first look up
 * the active profile, and SaveConnection writes the index and both profiles together.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System.Collections.Generic;
using System.Net;

namespace QuareRia.Utils
{
    public static class SettingsExtensions
    {
        private const string SettingsKeyCommProfile = "CommProfile";
        private const string SettingsKeyIpAddress = "IpAddress";
        private const string SettingsKeyPort = "Port";

        /// <summary>
        /// Returns 1 when no profile was saved yet.
        /// </summary>
        public static int GetCommProfile(this ISettings settings)
        {
            return CrossSettings.Current.GetValueOrDefault(SettingsKeyCommProfile, 1);
        }

        /// <summary>
        /// Example: ("Port", 2) gives "PortP2".
        /// </summary>
        private static string PrepareKeyName(string key, int profileIdx)
        {
            // PX Suffix
            return key + "P" + profileIdx.ToString();
        }

        public static IPAddress GetIpAddress(this ISettings settings, int profileIdx)
        {
            string rawIpAddress = CrossSettings.Current.GetValueOrDefault(PrepareKeyName(SettingsKeyIpAddress, profileIdx), "");

            IPAddress ipAddress;
            // An empty or unparsable stored string yields IPAddress.None instead of null.
            if (IPAddress.TryParse(rawIpAddress, out ipAddress))
            {
                return ipAddress;
            }
            else
            {
                return IPAddress.None;
            }
        }

        public static int GetPort(this ISettings settings, int profileIdx)
        {
            // Falls back to port 50000 when nothing is stored for the profile.
            return CrossSettings.Current.GetValueOrDefault(PrepareKeyName(SettingsKeyPort, profileIdx), 50000);
        }

        public static IPAddress GetIpAddress(this ISettings settings)
        {
            return settings.GetIpAddress(settings.GetCommProfile());
        }

        public static int GetPort(this ISettings settings)
        {
            return settings.GetPort(settings.GetCommProfile());
        }

        public static void SaveConnection(this ISettings settings, int currentProfileIdx, IPAddress ipAddressP1, int portP1, IPAddress ipAddressP2, int portP2)
        {
            CrossSettings.Current.AddOrUpdateValue(SettingsKeyCommProfile, currentProfileIdx);
            // Addresses are stored as text via ToString and parsed back in GetIpAddress; a null
            // address argument throws here.
            CrossSettings.Current.AddOrUpdateValue(PrepareKeyName(SettingsKeyIpAddress, 1), ipAddressP1.ToString());
            CrossSettings.Current.AddOrUpdateValue(PrepareKeyName(SettingsKeyPort, 1), portP1);
            CrossSettings.Current.AddOrUpdateValue(PrepareKeyName(SettingsKeyIpAddress, 2), ipAddressP2.ToString());
            CrossSettings.Current.AddOrUpdateValue(PrepareKeyName(SettingsKeyPort, 2), portP2);
        }
    }
}
