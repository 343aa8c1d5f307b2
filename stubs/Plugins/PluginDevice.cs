// Stand-ins for the device plugins Plugin.Connectivity, Plugin.Geolocator and Plugin.Permissions:
// connected unless told otherwise (setting IsConnected raises ConnectivityChanged), the position
// from the PEEKALOT_LOCATION environment variable ("latitude,longitude"), permission granted.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions.Abstractions;

namespace Plugin.Connectivity
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; set; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        bool _connected = true;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public bool IsConnected
        {
            get { return _connected; }
            // This setter is public here, so code can switch connectivity, whereas the plugin's
            // IsConnected is read-only and follows the device.
            set
            {
                _connected = value;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = value });
            }
        }

        /// <summary>
        /// Host, port and timeout are ignored here, while the plugin tries to reach the host.
        /// </summary>
        public Task<bool> IsRemoteReachable(string host, int port, int msTimeout)
        {
            return Task.FromResult(IsConnected);
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation
    {
        public const string LocationVariable = "PEEKALOT_LOCATION";

        public double DesiredAccuracy { get; set; }
        /// <summary>
        /// Both flags are always true here, while the plugin reports what the device has and
        /// allows.
        /// </summary>
        public bool IsGeolocationAvailable => true;
        public bool IsGeolocationEnabled => true;

        /// <summary>The position the setting names, or null when it names none.</summary>
        public Task<Position> GetPositionAsync(int timeoutMilliseconds)
        {
            string[] parts = (Environment.GetEnvironmentVariable(LocationVariable) ?? "").Split(',');
            if (parts.Length != 2)
            {
                return Task.FromResult<Position>(null);
            }
            return Task.FromResult(new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            });
        }
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location }

    public enum PermissionStatus { Granted, Unknown }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            // Every check and request answers Granted here, whereas the plugin returns the user's
            // choice.
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            return Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));
        }

        /// <summary>
        /// The body is empty here, while the plugin passes Android's answer on to the pending
        /// request.
        /// </summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
        }
    }
}
