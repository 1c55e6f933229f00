/*
 * Plays a one-shot walk-then-run scene for an Animator-driven model and moves this object along
 * the ground. Animate shows the model, sets the "Run" parameter and creates an EventHandler that
 * listens to the Animator's ObservableStateMachineTrigger. During WalkRight the object drifts
 * sideways, and leaving WalkRight turns it. During Run it moves forward until the parameter is
 * cleared runningSeconds after entering Run. Re-entering Idle restores the saved pose, hides the
 * model and raises Finished. Every Position write snaps y to the ground.
 */
namespace Obtanix.Milero.AssetBundleScripts.RoadSections.Section17 {
  using System;
  using UniRx;
  using UniRx.Triggers;
  using UnityEngine;
  
  public class KappaAnimation : MonoBehaviour {
    [SerializeField]
    Animator animator;

    [SerializeField]
    Transform model;

    Quaternion defaultRotation;
    Vector3 defaultPosition;
    bool isInitialized;

    bool isAnimating;

    [SerializeField]
    float runSpeed = 20f;
    [SerializeField]
    float walkSpeed = 5f;
    [SerializeField]
    float runningSeconds = 2f;

    public readonly Subject<KappaAnimation> Finished = new Subject<KappaAnimation>();

    bool Visible {
      get {
        return model.gameObject.activeSelf;
      }
      set {
        model.gameObject.SetActive(value);
      }
    }

    Vector3 Position {
      get {
        return transform.position;
      }
      set {
        // Y軸合わせ
        RaycastHit hit;
        // Casts down from height 5000 at the target x and z; on a hit only y is replaced by the
        // hit height, otherwise the value is kept as given.
        if (Physics.Raycast(new Vector3(value.x, 5000f, value.z), -Vector3.up, out hit, float.PositiveInfinity, 5)) {
          transform.position = new Vector3(value.x, hit.point.y, value.z);
        } else {
          transform.position = value;
        }
      }
    }

    void InitializeIfNeeded() {
      if (isInitialized) return;
      isInitialized = true;
      defaultPosition = transform.position;
      defaultRotation = transform.rotation;
      // Writing Position back snaps the object to the ground; defaultPosition keeps the unsnapped
      // value, which is snapped again when restored at the end.
      Position = Position;
    }

    public void Animate() {
      if (isAnimating) return;
      InitializeIfNeeded();

      // 通知用
      new EventHandler(this).AddTo(this);
      Visible = true;
      isAnimating = true;
      animator.SetBool("Run", true);
    }


    class EventHandler : IDisposable {
      readonly KappaAnimation parent;
      readonly CompositeDisposable disposables = new CompositeDisposable();

      public EventHandler(KappaAnimation parent) {
        this.parent = parent;
        SubscribeEvents().AddTo(disposables);
      }

      IDisposable SubscribeEvents() {
        var stateMachineTriggerDisposables = new CompositeDisposable();

        var stateMachineTrigger = parent.animator.GetBehaviour<ObservableStateMachineTrigger>();
        // Without an ObservableStateMachineTrigger on the controller nothing is subscribed, so
        // Finished is not raised and isAnimating stays true.
        if (stateMachineTrigger == null) return stateMachineTriggerDisposables;

        var onStateExit = stateMachineTrigger.OnStateExitAsObservable();
        // The Run-enter subscription uses Throttle, so OnRunFinished fires runningSeconds after
        // the last entry into Run; the Idle filter also checks isAnimating so idle entries outside
        // a run are ignored.
        var onStateEnter = stateMachineTrigger.OnStateEnterAsObservable();
        var onStateUpdate = stateMachineTrigger.OnStateUpdateAsObservable();

        // 下駄を鳴らしながら橋の上で右にゆっくり歩くアニメーションが終了したら、
        // 駆け出す
        onStateExit.Where(info => info.StateInfo.IsName("BaseLayer.WalkRight"))
          .Subscribe(info => OnWalkFinished())
          .AddTo(stateMachineTriggerDisposables);

        // 駆け出すアニメーション開始から一定時間したら、終了
        onStateEnter.Where(info => info.StateInfo.IsName("BaseLayer.Run"))
          .Throttle(TimeSpan.FromSeconds(parent.runningSeconds))
          .Subscribe(info => OnRunFinished())
          .AddTo(stateMachineTriggerDisposables);

        // Idle戻ってきたら完了
        onStateEnter.Where(info => info.StateInfo.IsName("BaseLayer.Idle") && parent.isAnimating)
          .Subscribe(info => OnAnimationFinished())
          .AddTo(stateMachineTriggerDisposables);

        // ゆっくり歩く
        onStateUpdate.Where(info => info.StateInfo.IsName("BaseLayer.WalkRight"))
          .Subscribe(info => OnWalking())
          .AddTo(stateMachineTriggerDisposables);

        // 駆け出し中
        onStateUpdate.Where(info => info.StateInfo.IsName("BaseLayer.Run"))
          .Subscribe(info => OnRunning())
          .AddTo(stateMachineTriggerDisposables);

        return stateMachineTriggerDisposables;
      }

      /// <summary>
      /// 下駄を鳴らしながら橋の上で右にゆっくり歩くアニメーションが終了したら、
      /// 駆け出す
      /// </summary>
      void OnWalkFinished() {
        // Transform.Rotate defaults to local space, so this turns 50 degrees about the object's
        // own up axis, setting the forward direction OnRunning then uses.
        parent.transform.Rotate(Vector3.up, 50f);
      }

      /// <summary>
      /// 駆け出すアニメーション開始から一定時間したら、終了
      /// </summary>
      void OnRunFinished() {
        parent.animator.SetBool("Run", false);
      }

      /// <summary>
      /// ゆっくり歩く
      /// </summary>
      void OnWalking() {
        // With no rotation, right*2+forward is (2,0,1), normalized to about (0.894,0,0.447); at
        // walkSpeed 5 and a 0.02 s frame each step is 0.1 units.
        var toRight = (parent.transform.right * 2 + parent.transform.forward).normalized;
        parent.Position += toRight * Time.deltaTime * parent.walkSpeed;
      }

      /// <summary>
      /// 駆け出し中
      /// </summary>
      void OnRunning() {
        parent.Position += parent.transform.forward * Time.deltaTime * parent.runSpeed;
      }

      void OnAnimationFinished() {
        parent.Position = parent.defaultPosition;
        parent.transform.rotation = parent.defaultRotation;
        parent.Visible = false;
        parent.isAnimating = false;
        parent.Finished.OnNext(parent);
        Dispose();
      }

      public void Dispose() {
        disposables.Dispose();
      }
    }
  }
}
