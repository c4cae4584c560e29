// Stand-in for the UniAndroidPermission plug-in: a requested permission is granted.
using System;
using System.Collections.Generic;

public enum AndroidPermission { WRITE_EXTERNAL_STORAGE }

public static class UniAndroidPermission
{
    static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();
    public static bool IsPermitted(AndroidPermission permission) { return granted.Contains(permission); }
    public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
    {
        // No dialog is shown and onDeny is never called, unlike on Android.
        granted.Add(permission);
        Console.WriteLine("permission: " + permission + " granted");
        onAllow?.Invoke();
    }
}
