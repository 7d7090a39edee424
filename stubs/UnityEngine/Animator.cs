// Stand-in for the Unity engine (not the engine): Animator with parameters and one current state per layer (no transition graph).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        sealed class State
        {
            public string name;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        sealed class Layer
        {
            public string name;
            public readonly List<State> states = new List<State>();
            public State current;
            public float time;
        }

        List<Layer> layers = new List<Layer>();
        Dictionary<int, object> values = new Dictionary<int, object>();
        bool entered;

        public Avatar avatar { get; set; }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) { h ^= b; h *= 16777619; }
            return (int)h;
        }

        Layer GetLayer(int i)
        {
            while (layers.Count <= i) layers.Add(new Layer { name = layers.Count == 0 ? "Base" : "Layer " + layers.Count });
            return layers[i];
        }

        // Stand-in extra: the first state added to a layer is its default state.
        public void AddState(int layer, string name, float length = 1f, params StateMachineBehaviour[] behaviours)
        {
            Layer l = GetLayer(layer);
            State s = new State { name = name, length = length, behaviours = behaviours };
            l.states.Add(s);
            if (l.current == null) l.current = s;
            foreach (StateMachineBehaviour b in behaviours) Messages.Send(b, "Awake");
        }

        // Stand-in extra.
        public void SetLayerName(int layer, string name) { GetLayer(layer).name = name; }

        object Value(int id) { values.TryGetValue(id, out object v); return v; }
        /// <summary>
        /// Any name becomes a parameter on its first set, and unset ones read as 0 or false. Unity
        /// only knows the parameters its controller defines and warns on others.
        /// </summary>
        public void SetFloat(string name, float value) { values[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { values[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return Value(id) is float f ? f : 0f; }
        public void SetInteger(string name, int value) { values[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { values[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return Value(id) is int i ? i : 0; }
        public void SetBool(string name, bool value) { values[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { values[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return Value(id) is bool b && b; }
        /// <summary>
        /// A trigger is just a bool that stays true until ResetTrigger. In Unity, a transition that
        /// fires consumes the trigger.
        /// </summary>
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }

        AnimatorStateInfo Info(Layer l)
        {
            State s = l.current;
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo
            {
                shortName = s.name, layerName = l.name, shortNameHash = StringToHash(s.name),
                fullPathHash = StringToHash(l.name + "." + s.name), length = s.length,
                normalizedTime = s.length > 0 ? l.time / s.length : 0
            };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(GetLayer(layerIndex)); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            // Layer -1 means only the base layer here. In Unity it plays the first state with that
            // name on any layer.
            Layer l = GetLayer(layer < 0 ? 0 : layer);
            State next = l.states.Find(s => s.name == stateName || l.name + "." + s.name == stateName);
            if (next == null) { Debug.LogWarning("Animator.Play: state '" + stateName + "' not found"); return; }
            int li = layers.IndexOf(l);
            if (entered) Send(l, li, 2);
            l.current = next;
            l.time = normalizedTime * next.length;
            if (entered) Send(l, li, 0);
        }

        void Send(Layer l, int index, int what)
        {
            if (l.current == null) return;
            AnimatorStateInfo info = Info(l);
            foreach (StateMachineBehaviour b in l.current.behaviours)
            {
                if (what == 0) b.OnStateEnter(this, info, index);
                else if (what == 1) b.OnStateUpdate(this, info, index);
                else b.OnStateExit(this, info, index);
            }
        }

        // Once a frame: the default states are entered on the first update, then every current state updates.
        internal void Tick()
        {
            bool first = !entered;
            entered = true;
            for (int i = 0; i < layers.Count; i++)
            {
                Layer l = layers[i];
                if (first) Send(l, i, 0);
                else l.time += Time.deltaTime;
                Send(l, i, 1);
            }
        }

        internal override void CopyTo(Component copy, Cloner c)
        {
            Animator a = (Animator)copy;
            a.avatar = avatar;
            a.values = new Dictionary<int, object>(values);
            foreach (Layer l in layers)
            {
                Layer n = new Layer { name = l.name };
                a.layers.Add(n);
                foreach (State s in l.states)
                {
                    StateMachineBehaviour[] bs = new StateMachineBehaviour[s.behaviours.Length];
                    for (int i = 0; i < bs.Length; i++) bs[i] = (StateMachineBehaviour)Cloner.Clone(s.behaviours[i], null);
                    State ns = new State { name = s.name, length = s.length, behaviours = bs };
                    n.states.Add(ns);
                    if (s == l.current) n.current = ns;
                    foreach (StateMachineBehaviour b in bs) Messages.Send(b, "Awake");
                }
            }
        }
    }
}
