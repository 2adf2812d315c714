// Stand-in for the runtime permission plugin (not available here): the phone's permission dialog is
// answered by DialogAnswer, and grants are remembered for this run.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Checks and requests runtime permissions.
/// </summary>
public static class AndroidPermissionsManager
{
    /// <summary>
    /// The answer the player gives in the permission dialog.
    /// </summary>
    public static bool DialogAnswer;

    /// <summary>
    /// Permissions granted in this run; the engine host may clear it.
    /// </summary>
    public static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

    public static bool IsPermissionGranted(string permission)
    {
        return GrantedPermissions.Contains(permission);
    }

    /// <summary>
    /// Shows the dialog for the permissions, then reports each one to the callback as granted or
    /// denied according to DialogAnswer.
    /// </summary>
    public static void RequestPermission(string[] permissions, AndroidPermissionCallback callback)
    {
        EngineHost.Print("permission", "dialog asks for " + string.Join(", ", permissions));
        foreach (string permission in permissions)
        {
            if (DialogAnswer)
            {
                GrantedPermissions.Add(permission);
                EngineHost.Print("permission", "granted " + permission);
                callback.onGranted(permission);
            }
            else
            {
                EngineHost.Print("permission", "denied " + permission);
                callback.onDenied(permission);
            }
        }
    }
}

/// <summary>
/// The two handlers a permission request reports to.
/// </summary>
public class AndroidPermissionCallback
{
    internal readonly Action<string> onGranted;
    internal readonly Action<string> onDenied;

    public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied)
    {
        this.onGranted = onGranted;
        this.onDenied = onDenied;
    }
}
