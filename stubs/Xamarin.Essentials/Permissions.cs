// Stand-in for Xamarin.Essentials' Permissions: the phone grants a permission once it is
// requested (the user says yes) and remembers it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Unlike Xamarin.Essentials, RequestAsync here always grants and remembers the type, and
    /// CheckStatusAsync gives Denied until then instead of asking the OS.
    /// </summary>
    public enum PermissionStatus
    {
        Denied,
        Granted,
    }

    public static class Permissions
    {
        static readonly HashSet<Type> Granted_List = new HashSet<Type>();

        public abstract class BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class Camera : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Granted_List)
            {
                return Task.FromResult(Granted_List.Contains(typeof(TPermission)) ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (Granted_List)
            {
                if (Granted_List.Add(typeof(TPermission)))
                {
                    DeviceOutput.Show("[permission] " + typeof(TPermission).Name + " granted");
                }
            }
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}
