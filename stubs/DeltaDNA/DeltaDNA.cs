// Stand-in for the DeltaDNA analytics SDK: recorded events are kept in memory and written to the
// log instead of being sent to the DeltaDNA service.
using System.Collections.Generic;
using System.Linq;

namespace DeltaDNA
{
    public class GameEvent
    {
        public GameEvent(string name)
        {
            Name = name;
            Parameters = new Dictionary<string, object>();
        }

        public string Name { get; private set; }

        public Dictionary<string, object> Parameters { get; private set; }

        /// <summary>
        /// Adding a key again replaces its value.
        /// </summary>
        public GameEvent AddParam(string key, object value)
        {
            Parameters[key] = value;
            return this;
        }
    }

    public class DDNA
    {
        static readonly DDNA s_instance = new DDNA();

        public static DDNA Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Every recorded event in order; tests read and clear it.
        /// </summary>
        public List<GameEvent> recordedEvents { get; } = new List<GameEvent>();

        public void RecordEvent(GameEvent e)
        {
            recordedEvents.Add(e);
            string parameters = string.Join(", ", e.Parameters.Select(p => p.Key + "=" + p.Value));
            UnityEngine.Debug.Log("DDNA RecordEvent \"" + e.Name + "\": " + parameters);
        }
    }
}
