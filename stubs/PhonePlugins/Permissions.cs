// Stand-in for Plugin.Permissions: like a phone, nothing is granted at first; a request is
// answered as a user tapping Allow would (Granted), unless a test's own call set UserAnswer; the
// rationale is asked for once a request was refused.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }

    public class PermissionsImplementation
    {
        readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

        public PermissionStatus UserAnswer { get; set; } = PermissionStatus.Granted;

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (statuses)
                return Task.FromResult(statuses.TryGetValue(permission, out var status) ? status : PermissionStatus.Unknown);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            lock (statuses)
                return Task.FromResult(statuses.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            lock (statuses)
                foreach (var permission in permissions)
                    result[permission] = statuses[permission] = UserAnswer;
            return Task.FromResult(result);
        }

        public void Reset()
        {
            lock (statuses)
                statuses.Clear();
            UserAnswer = PermissionStatus.Granted;
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Calendar
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }
}
