/*
 * Base holding device and app details that subclasses fill through protected setters; Init runs
 * from the base constructor, before any subclass constructor body.
 */
namespace MidaTo.Shared.Services
{
    public abstract class SystemInfoBase
    {
        public string SystemVersion { get; protected set; }        

        public int UnitId => 2;

        public string DeviceManufacturer { get; protected set; }

        public string DeviceModel { get; protected set; }

        public string ApplicationVersion { get; protected set; }

        public SystemInfoBase()
        {
            Init();
        }

        protected virtual void Init() { }
    }
}
