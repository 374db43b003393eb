// Part of the engine stand-in: a persistent UnityEvent listener as the editor wires one in a prefab description
// ("onClick":[{"target":"path","method":"Class.Method","arg":path or value}]); kept as a component, so Instantiate remaps
// its target and argument to the copy, and hooked on the event when the copy wakes.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class PersistentCall : MonoBehaviour
    {
        public Component owner;
        public string eventName;
        public Component target;
        public string method;
        public bool hasArgument;
        public Object objectArgument;
        public string textArgument;

        internal static void Add(Component owner, string eventName, JArray calls, Func<JToken, Type, object> convert, Func<string, Type> findType)
        {
            foreach (JObject call in calls)
            {
                string name = (string)call["method"];
                int dot = name.LastIndexOf('.');
                var pc = owner.gameObject.AddComponent<PersistentCall>();
                pc.owner = owner;
                pc.eventName = eventName;
                pc.target = (Component)convert(call["target"], findType(name.Substring(0, dot)));
                pc.method = name.Substring(dot + 1);
                pc.hasArgument = call["arg"] != null;
                if (!pc.hasArgument) continue;
                object arg = convert(call["arg"], pc.Method().GetParameters()[0].ParameterType);
                if (arg is Object o) pc.objectArgument = o;
                else pc.textArgument = Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
        }

        System.Reflection.MethodInfo Method() =>
            target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == (hasArgument ? 1 : 0));

        void Awake()
        {
            var m = Method();
            object[] args = !hasArgument ? new object[0]
                : new[] { objectArgument != null ? objectArgument : Convert.ChangeType(textArgument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            var ev = (Events.UnityEvent)owner.GetType().GetProperty(eventName).GetValue(owner);
            ev.AddListener(() => m.Invoke(target, args));
        }
    }
}
