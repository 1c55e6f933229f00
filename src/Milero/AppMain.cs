/*
 * A persistent singleton that drives the app across scenes. Start picks the GPS manager by
 * platform and moves from Initialize to Menu. Update tracks current and averaged FPS and applies
 * the sleep setting, and a coroutine periodically frees unused assets. Scene loads store their
 * argument in a static property that the newly loaded scene reads.
 */
using System;
using System.Collections;
using System.Linq;
using Obtanix.Milero.Scenes;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Obtanix.Milero
{
	/// <summary>
	/// アプリ全体で一つ。シーンをまたいで残り、シーンの読み込み、FPSの計測、
	/// 使われていないアセットの定期的な解放、画面の向きとスリープを受け持つ
	/// </summary>
	public class AppMain : SingletonBehaviour<AppMain>
	{
		[SerializeField]
		float unloadUnusedAssetIntervalSeconds = 60f;
		[SerializeField]
		uint averageFpsFrameCount = 60;

		/// <summary>
		/// Holds recent frame times; created in Awake with averageFpsFrameCount as its size.
		/// </summary>
		Buffer<float> deltaTimes;
		Coroutine unloadRoutine;
		/// <summary>
		/// The latest unload operation, kept so StopUnloadUnusedAssetRoutine can wait for one still
		/// in progress.
		/// </summary>
		AsyncOperation unloading;

		/// <summary>
		/// LoadSceneで渡した引数。読み込んだシーンが読む
		/// </summary>
		public static object SceneArgument { get; private set; }

		public float CurrentFps { get; private set; }

		/// <summary>
		/// 直近averageFpsFrameCountフレームの平均
		/// </summary>
		public float AverageFps { get; private set; }

		/// <summary>
		/// 購読するとシーンを読み込み、読み込み終わったら流す
		/// </summary>
		public static IObservable<Unit> LoadScene(string sceneName, object argument)
		{
			return RxUtility.Create(() =>
			{
				// Set at subscription, before the load starts, so the argument is in place when
				// the new scene starts.
				SceneArgument = argument;
				return SceneManager.LoadSceneAsync(sceneName).AsObservable().AsUnitObservable();
			});
		}

		/// <summary>
		/// このフレームの終わりにシーンを読み込む
		/// </summary>
		public static void LoadSceneImmediate(string sceneName, object argument)
		{
			SceneArgument = argument;
			SceneManager.LoadScene(sceneName);
		}

		protected override void Awake()
		{
			base.Awake();
			// The object survives scene loads, so FPS tracking and the unload routine keep
			// running.
			DontDestroyOnLoad(gameObject);
			deltaTimes = new Buffer<float>(averageFpsFrameCount);
		}

		void Start()
		{
			StartUnloadUnusedAssetRoutine();
			// 端末では歩きを補うGPS、それ以外ではテスト用のGPSを使う
			var gps = GetComponentInChildren<GPS>();
			// Both manager components are looked up on the GPS object itself. If the chosen one is
			// absent, Manager gets null.
			gps.Manager = Application.isMobilePlatform ? (IGpsManager)gps.GetComponent<WalkableMobileGpsManager>() : gps.GetComponent<TestGpsManager>();
			// 起動用のInitializeシーンからメニューへ進む
			if (SceneManager.GetActiveScene().name == "Initialize")
			{
				// Subscribe starts the load, since LoadScene does nothing until subscribed.
				LoadScene("Menu", new MenuSceneArgument(true, false)).Subscribe();
			}
		}

		void Update()
		{
			var deltaTime = Time.unscaledDeltaTime;
			if (deltaTime > 0f)
			{
				CurrentFps = 1f / deltaTime;
				deltaTimes.Add(deltaTime);
				// Total frames over total time, not the mean of per-frame FPS. Frames of 0.01 s
				// and 0.03 s give 2/0.04 = 50 rather than about 67.
				AverageFps = deltaTimes.Count() / deltaTimes.Sum();
			}

			// Applied every frame, so a changed user setting takes effect at once.
			Screen.sleepTimeout = UserSettings.Instance.ScreenSleepEnabled.Get() ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
		}

		public void StartUnloadUnusedAssetRoutine()
		{
			// This guard keeps at most one routine running.
			if (unloadRoutine == null)
			{
				unloadRoutine = StartCoroutine(UnloadUnusedAssetRoutine());
			}
		}

		/// <summary>
		/// 止めて流す。解放の途中ならそれが終わってから流す
		/// </summary>
		public IObservable<Unit> StopUnloadUnusedAssetRoutine()
		{
			if (unloadRoutine != null)
			{
				StopCoroutine(unloadRoutine);
				unloadRoutine = null;
			}
			// Emits at once when no unload is running, and otherwise after the running unload
			// finishes.
			return unloading == null || unloading.isDone ? Observable.ReturnUnit() : unloading.AsObservable().AsUnitObservable();
		}

		IEnumerator UnloadUnusedAssetRoutine()
		{
			while (true)
			{
				yield return new WaitForSeconds(unloadUnusedAssetIntervalSeconds);
				unloading = Resources.UnloadUnusedAssets();
				// Waiting on the operation keeps the next interval from starting until this unload
				// is done.
				yield return unloading;
			}
		}

		/// <summary>
		/// trueで今の向きに止め、falseで自動回転に戻す
		/// </summary>
		public void LockScreenOrientation(bool isLocked)
		{
			// Assigning the current orientation fixes it and drops auto-rotation.
			Screen.orientation = isLocked ? Screen.orientation : ScreenOrientation.AutoRotation;
		}
	}
}
