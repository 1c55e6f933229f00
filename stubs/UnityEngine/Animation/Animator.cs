// Stand-in for the Unity engine (UnityEngine): Animator playing a RuntimeAnimatorController asset (states, transitions
// on bool parameters or at a state's end, StateMachineBehaviours; layer 0 only, no clips or blending).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Animator : Behaviour {
    [SerializeField] RuntimeAnimatorController m_Controller;
    readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
    StateMachineBehaviour[] behaviours;
    int state = -1;
    float time;
    int lastFrame;

    public void SetBool(string name, bool value) { bools[name] = value; }
    bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

    public T GetBehaviour<T>() where T : StateMachineBehaviour => Behaviours().OfType<T>().FirstOrDefault();

    // This animator's own instances of the controller's behaviours.
    StateMachineBehaviour[] Behaviours() {
        if (behaviours == null) {
            behaviours = m_Controller == null ? new StateMachineBehaviour[0]
                : m_Controller.behaviours.Select(t => (StateMachineBehaviour)Activator.CreateInstance(t, true)).ToArray();
        }
        return behaviours;
    }

    // Called by the frame loop after Update for every enabled animator on an active object.
    internal static void UpdateAll(float deltaTime) {
        foreach (Animator a in EngineLoop.FindObjects(typeof(Animator)).ToArray()) {
            if (a.enabled && a.m_Controller != null) a.Tick(deltaTime);
        }
    }

    // Enters the default state first (again after a frame switched off), takes the first transition whose condition
    // holds, then updates the current state.
    void Tick(float deltaTime) {
        if (state < 0 || lastFrame != Time.frameCount - 1) Enter(0);
        lastFrame = Time.frameCount;
        time += deltaTime;
        foreach (var t in m_Controller.transitions) {
            if (t.from != state || !(t.exitTime ? time >= m_Controller.states[state].length : GetBool(t.param) == t.value)) continue;
            Send(b => b.OnStateExit(this, Info(), 0));
            Enter(t.to);
            break;
        }
        Send(b => b.OnStateUpdate(this, Info(), 0));
    }

    void Enter(int index) {
        state = index;
        time = 0f;
        Send(b => b.OnStateEnter(this, Info(), 0));
    }

    AnimatorStateInfo Info() => new AnimatorStateInfo(m_Controller.states[state].name);

    void Send(Action<StateMachineBehaviour> call) {
        foreach (StateMachineBehaviour b in Behaviours()) {
            try {
                call(b);
            } catch (Exception ex) {
                Debug.LogException(ex, this);
            }
        }
    }
}

// An AnimatorController asset: states (the first is the default), transitions and behaviour types.
public class RuntimeAnimatorController : Object {
    internal (string name, float length)[] states;
    internal (int from, int to, string param, bool value, bool exitTime)[] transitions = new (int, int, string, bool, bool)[0];
    internal Type[] behaviours = Type.EmptyTypes;

    internal RuntimeAnimatorController() { }
}

public struct AnimatorStateInfo {
    readonly string name;

    internal AnimatorStateInfo(string name) { this.name = name; }

    // The state's name, with or without the layer ("BaseLayer.Run" or "Run").
    public bool IsName(string name) => name == this.name || name == "BaseLayer." + this.name;
}

public class ScriptableObject : Object { }

public abstract class StateMachineBehaviour : ScriptableObject {
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateMove(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
}
