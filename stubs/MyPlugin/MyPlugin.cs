// Stand-in for MyPlugin, the native app-shell plug-in (billing, installed apps, device language, preferences); only what src/ calls.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

// Only the tests' assembly sees the paid switch.
[assembly: InternalsVisibleTo("Tests")]

public static class MyPlugin
{
    // Only tests may set this (internal, seen by the Tests assembly alone); the app always answers unpaid.
    internal static bool SubscriptionPaidForTests = false;

    public static bool unityValidateSubscription(string bundleIdentifier) { return SubscriptionPaidForTests; }

    public static bool isAppInstalled(string packageName) { return false; }

    // The device locale with an underscore, e.g. "en_GB".
    public static string deviceLanguage() { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }

    public static string getPreferenceString(string key) { return Environment.GetEnvironmentVariable(key) ?? ""; }
}
