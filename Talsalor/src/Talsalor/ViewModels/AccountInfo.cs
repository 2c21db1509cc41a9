/*
 * Static state for the signed-in account that lasts as long as the process: Parent, Child, Limit
 * and Retrieved live only in memory, while Email and Password pass through the settings store.
 * Each read or write resolves ISettings and IEncryptionService from the Mvx container, so both
 * must be registered before these two properties are touched. A key that was never written reads
 * as null, and Decrypt is not called for it.
 */
using System;
using Acr.Settings;
using Cirrious.CrossCore;
using com.talsalor.model;
using Talsalor.Services;

namespace Talsalor.ViewModels
{
    /// <summary>
    /// The signed-in account. Email and Password are kept encrypted in the settings, so a later
    /// start can sign in silently.
    /// </summary>
    public static class AccountInfo
    {
        public static Parent Parent { get; set; }

        public static Child Child { get; set; }

        public static Limit Limit { get; set; }

        public static DateTime Retrieved { get; set; }

        public static string Email
        {
            get { return Read("UsernameId"); }
            set { Write("UsernameId", value); }
        }

        public static string Password
        {
            get { return Read("PasswordId"); }
            set { Write("PasswordId", value); }
        }

        static string Read(string key)
        {
            var settings = Mvx.Resolve<ISettings>();
            return settings.Contains(key) ? Mvx.Resolve<IEncryptionService>().Decrypt(settings.Get<string>(key)) : null;
        }

        static void Write(string key, string value)
        {
            Mvx.Resolve<ISettings>().Set(key, Mvx.Resolve<IEncryptionService>().Encrypt(value));
        }
    }
}
