// Stand-in for the Android platform (Xamarin.Android binding): Android.Hardware sensors (SensorManager, Sensor,
// SensorEvent, ISensorEventListener, SensorType, SensorDelay, SensorStatus) and Camera. The device has an
// accelerometer that never moves (no events) and one camera.
using System;
using System.Collections.Generic;

namespace Android.Hardware
{
    /// <summary>
    /// The kinds of sensors.
    /// </summary>
    public enum SensorType
    {
        /// <summary>Accelerometer.</summary>
        Accelerometer = 1,
        /// <summary>Magnetic field.</summary>
        MagneticField = 2,
        /// <summary>Gyroscope.</summary>
        Gyroscope = 4,
        /// <summary>Light.</summary>
        Light = 5,
        /// <summary>Proximity.</summary>
        Proximity = 8,
        /// <summary>Gravity.</summary>
        Gravity = 9,
        /// <summary>Rotation vector.</summary>
        RotationVector = 11,
    }

    /// <summary>
    /// How often sensor events come.
    /// </summary>
    public enum SensorDelay
    {
        /// <summary>As fast as possible.</summary>
        Fastest = 0,
        /// <summary>For games.</summary>
        Game = 1,
        /// <summary>For the user interface.</summary>
        Ui = 2,
        /// <summary>Normal.</summary>
        Normal = 3,
    }

    /// <summary>
    /// The accuracy of a sensor.
    /// </summary>
    public enum SensorStatus
    {
        /// <summary>Not to be trusted.</summary>
        Unreliable = 0,
        /// <summary>Low.</summary>
        AccuracyLow = 1,
        /// <summary>Medium.</summary>
        AccuracyMedium = 2,
        /// <summary>High.</summary>
        AccuracyHigh = 3,
    }

    /// <summary>
    /// A sensor of the device.
    /// </summary>
    public sealed partial class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type)
        {
            Type = type;
        }

        /// <summary>The kind of sensor.</summary>
        public SensorType Type { get; }

        /// <summary>The name.</summary>
        public string Name => Type.ToString();
    }

    /// <summary>
    /// A reading of a sensor.
    /// </summary>
    public partial class SensorEvent : Java.Lang.Object
    {
        internal SensorEvent(Sensor sensor, IList<float> values)
        {
            Sensor = sensor;
            Values = values;
        }

        /// <summary>The sensor.</summary>
        public Sensor Sensor { get; }

        /// <summary>The values.</summary>
        public IList<float> Values { get; }

        /// <summary>The accuracy.</summary>
        public SensorStatus Accuracy => SensorStatus.AccuracyHigh;

    }

    /// <summary>
    /// Told of sensor readings.
    /// </summary>
    public partial interface ISensorEventListener : Android.Runtime.IJavaObject
    {
        /// <summary>The accuracy of a sensor changed.</summary>
        void OnAccuracyChanged(Sensor sensor, [Android.Runtime.GeneratedEnum] SensorStatus accuracy);

        /// <summary>A new reading.</summary>
        void OnSensorChanged(SensorEvent e);
    }

    /// <summary>
    /// Gives the device's sensors.
    /// </summary>
    public partial class SensorManager : Java.Lang.Object
    {
        private readonly List<ISensorEventListener> listeners = new List<ISensorEventListener>();

        internal SensorManager()
        {
        }

        /// <summary>The default sensor of a kind (the device has an accelerometer only).</summary>
        public Sensor GetDefaultSensor(SensorType type)
        {
            return type == SensorType.Accelerometer ? new Sensor(type) : null;
        }

        /// <summary>Registers a listener of a sensor.</summary>
        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay samplingPeriodUs)
        {
            if (sensor == null)
            {
                return false;
            }
            listeners.Add(listener);
            return true;
        }

        /// <summary>Unregisters a listener.</summary>
        public void UnregisterListener(ISensorEventListener listener)
        {
            listeners.Remove(listener);
        }
    }

    /// <summary>
    /// The deprecated camera API: the number of cameras.
    /// </summary>
    public partial class Camera : Java.Lang.Object
    {
        private Camera()
        {
        }

        /// <summary>The number of cameras (one).</summary>
        public static int NumberOfCameras => 1;
    }
}
