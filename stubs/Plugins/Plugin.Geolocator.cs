// Stand-in for Plugin.Geolocator: CrossGeolocator.Current reports the position the phone is set to (PhoneGps.Position,
// set by the phone's `gps <lat> <lon>` command). While the phone has no position its GPS is off: location is not enabled,
// GetPositionAsync fails. GetLastKnownLocationAsync gives the last position the GPS had (null before the first one).
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Plugin.Geolocator.Abstractions;
using Plugins;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    // Not a Plugin.Geolocator type: the phone's hook for where the handset is (null = GPS off).
    public static class PhoneGps
    {
        static Position position;

        public static Position Position
        {
            get => position;
            set
            {
                position = value;
                if (value != null) LastKnown = value;
            }
        }

        internal static Position LastKnown;

        // A fresh phone: GPS off, no position known.
        public static void Reset() { position = null; LastKnown = null; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetLastKnownLocationAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static bool IsSupported => true;
        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    class GeolocatorImplementation : IGeolocator
    {
        public double DesiredAccuracy { get; set; } = 100;   // metres; the phone's fix is exact

        // The handset has a GPS receiver; it is enabled while the phone is set to a position.
        public bool IsGeolocationAvailable => true;
        public bool IsGeolocationEnabled => PhoneGps.Position != null;

        public Task<Position> GetLastKnownLocationAsync()
        {
            RequireLocationPermission();
            return Task.FromResult(Copy(PhoneGps.LastKnown));
        }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            token?.ThrowIfCancellationRequested();
            RequireLocationPermission();
            var fix = PhoneGps.Position ?? throw new InvalidOperationException("Location is not available: the GPS is off.");
            return Task.FromResult(Copy(fix));
        }

        static void RequireLocationPermission()
        {
            var activity = CrossCurrentActivity.Current.Activity
                ?? throw new InvalidOperationException("CrossCurrentActivity.Current.Init(activity, bundle) was not called.");
            PhonePermissions.Require(activity, Android.Manifest.Permission.AccessFineLocation);
        }

        static Position Copy(Position p) => p == null ? null : new Position { Latitude = p.Latitude, Longitude = p.Longitude };
    }
}
