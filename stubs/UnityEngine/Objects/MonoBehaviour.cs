// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, a script whose messages the frame loop calls by name.
using System.Collections;

namespace UnityEngine;

public class MonoBehaviour : Behaviour {
    internal bool awoken;
    internal bool enableCalled;
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

    public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

    public Coroutine StartCoroutine(string methodName, object value) {
        var routine = Messages.Call(this, methodName, value) as IEnumerator;
        return routine == null ? null : Coroutines.Start(this, routine, methodName);
    }

    public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
    public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.routine == routine); }
    public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
    public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }
}
