/*
 * MonoBehaviour base whose Log forwards messages, tagged with the runtime type name, to Help.
 */
using Common;
using UnityEngine;

namespace mvc
{
    public class Element : MonoBehaviour
    {
        public void Log(object p_msg, TraceLevel p_traceLevel = TraceLevel.All)
        {
            Singleton<Help>.Instance.AddLogMessage(p_msg, GetType().Name, p_traceLevel);
        }
    }
}
