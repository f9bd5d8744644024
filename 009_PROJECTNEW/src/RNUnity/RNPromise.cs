/*
 * Holds a promise handle received as JSON, so results go back through RNBridge as "resolve" or
 * "reject" events tagged with that handle. Begin deserializes the string param into RNPromise<T>,
 * filling handle and input.
 */
using System;

namespace RNUnity
{
    public class RNPromise
    {
        public static RNPromise Begin(object param)
        {
            return RNPromise<object>.Begin(param);
        }

        public void Reject<TReason>(TReason reason)
        {
            RNBridge.EmitEvent("reject", new { handle, reason });
        }

        public void Resolve<TRetval>(TRetval retval)
        {
            RNBridge.EmitEvent("resolve", new { handle, retval });
        }
        public void Resolve()
        {
            RNBridge.EmitEvent("resolve", new { handle });
        }
        public object handle;
    }

    public class RNPromise<T> : RNPromise
    {
        public static RNPromise<T> Begin(object param)
        {
            if (UnityEngine.Debug.isDebugBuild) _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Log("RNPromise: begin");

            try
            {
                // Try to deserialize as RNPromise<T>
                return Newtonsoft.Json.JsonConvert.DeserializeObject<RNPromise<T>>((string)param);
            }
            catch (Exception ex)
            {
                _PROJECT_NEW.Scripts.UnityUtils.UnityLogger.Instance.Error($"RNPromise: {ex.Message}");
                // Any failure, including a param that is not a string, is logged and yields an
                // empty promise whose handle is null.
                return new RNPromise<T>();
            }
        }
        public T input;
    }
}
