// Stands in for the light-curtain device of the light-curtain SDK (the type SDK.GetLightCurtain() returns; its real name is not shown by the code).
// Each AddEventOn... registers a callback the device raises with a Result<T> as its argument; with no device nothing is raised.
using System;

namespace LS01.sdk
{
    public class LightCurtain
    {
        public void AddEventOnCurtainData(Action<object, object> handler) { }

        public void AddEventOnWave(Action<object, object> handler) { }

        public void AddEventOnErrorStatus(Action<object, object> handler) { }

        public void AddEventOnFieldStatus(Action<object, object> handler) { }

        public void AddEventOnHardwareStatus(Action<object, object> handler) { }

        public void AddEventOnOutputStatus(Action<object, object> handler) { }

        public void AddEventOnVersionStatus(Action<object, object> handler) { }

        public void AddEventOnCollectionData(Action<object, object> handler) { }
    }
}
