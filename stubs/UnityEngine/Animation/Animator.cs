// Stand-in for the Unity engine (UnityEngine): Animator and state machine holders (no animation runs).
namespace UnityEngine;

public class Animator : Behaviour {
    public void SetBool(string name, bool value) { }
    public T GetBehaviour<T>() where T : StateMachineBehaviour => null;
}

public struct AnimatorStateInfo {
    public bool IsName(string name) => false;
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
