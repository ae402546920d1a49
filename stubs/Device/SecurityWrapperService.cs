// Stand-in for the launch monitor's service (the device link, its licence check, battery, levelling and shots):
// no hardware; the start or a test sets its values, and a shot it is handed reaches the game as the device's would.
using System;
using UnityEngine;

namespace DalviRelWrapper
{
    public enum RIPEBoxConnectionType
    {
        RIPE_BOX_CONNECTION_DIRECT_MODE,
        RIPE_BOX_CONNECTION_NETWORK_MODE,
        RIPE_BOX_CONNECTION_USB_MODE
    }
}

namespace Security
{
    using DalviRelWrapper;

    public enum ConnectionState { NotConnected, Discovering, LicenseChecking, Connected }

    public class SecurityWrapperService
    {
        public static SecurityWrapperService Instance { get; private set; }

        static SecurityWrapperService() { Host.OnReset += () => Instance = null; }

        /// <summary>Starts the service; the link comes up at once (no hardware to discover).</summary>
        public static SecurityWrapperService Start()
        {
            if (Instance == null)
            {
                Instance = new SecurityWrapperService();
                Instance.Connect();
            }
            return Instance;
        }

        /// <summary>Seconds from the link coming up to the start of the licence check.</summary>
        const float LicenceCheckDelay = 1f;

        bool linkUp;
        float linkUpTime;

        /// <summary>Connected when the link comes up; the licence check begins LicenceCheckDelay later and is never answered.</summary>
        public ConnectionState ConnectionState
        {
            get { return !linkUp ? ConnectionState.NotConnected : Time.time < linkUpTime + LicenceCheckDelay ? ConnectionState.Connected : ConnectionState.LicenseChecking; }
        }

        public RIPEBoxConnectionType ConnectionType { get; set; } = RIPEBoxConnectionType.RIPE_BOX_CONNECTION_USB_MODE;
        public bool IsConnected { get { return linkUp; } }

        /// <summary>The licence server's answer: this stand-in never confirms a licence.</summary>
        public bool IsLicenseChecked { get { return false; } }

        public float BoxBatteryPercent { get; set; } = 100f;
        public bool BatteryIsCharging { get; set; }
        public float BoxRoll { get; set; }
        public float BoxTilt { get; set; }
        public bool IsAlignmentMode { get; private set; }

        public event Action OnConnected;
        public event Action OnDisconnected;
        /// <summary>A shot the device has measured.</summary>
        public event Action<TFlightData> OnShot;

        /// <summary>The link comes up; the licence check that follows is never confirmed.</summary>
        public void Connect()
        {
            linkUp = true;
            linkUpTime = Time.time;
            OnConnected?.Invoke();
        }

        public void Disconnect()
        {
            linkUp = false;
            IsAlignmentMode = false;
            OnDisconnected?.Invoke();
        }

        public void SetAlignmentMode(bool on) { IsAlignmentMode = on; }
        public void SetHandedness(bool isLefty) { }

        long shotCount;

        /// <summary>The device reports a shot (only while the link is up), stamped with its time and number.</summary>
        public void ReportShot(TFlightData flight)
        {
            if (!IsConnected) return;
            shotCount++;
            if (flight.timeOfHit == 0) flight.timeOfHit = shotCount;
            if (flight.esnShotId == 0) flight.esnShotId = (int)shotCount;
            if (flight.dateOfHit == default(DateTime)) flight.dateOfHit = DateTime.Now;
            OnShot?.Invoke(flight);
        }
    }
}
