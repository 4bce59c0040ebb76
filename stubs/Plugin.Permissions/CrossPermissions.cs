// Stand-in for Plugin.Permissions: every permission asked about is granted (no registry serves it here).
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Camera, Photos, Storage }

    public enum PermissionStatus { Denied, Granted }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public sealed class PermissionsImplementation
    {
        /// <summary>
        /// Grants every permission without asking the device, unlike the plugin, which reports the
        /// real status.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(PermissionStatus.Granted);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);
        public Task<System.Collections.Generic.Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) => Task.FromResult(System.Linq.Enumerable.ToDictionary(permissions, p => p, p => PermissionStatus.Granted));
    }
}
