/*
 * Holds the menu behind a start button and runs the app's startup sequence. A click runs these
 * steps in order: a one-time news notification, a database version check, GPS initialization, and
 * then Initialize. Initialize finds the closest road section and loads common and road-section
 * resources while a warning dialog is shown. Each step must emit before the next one runs, and a
 * false or empty result stops the chain without an error. ignoreStartButton blocks repeated clicks
 * until the click chain ends, and success sets HasInitialized and emits InitializeSucceed.
 */
using System;
using Obtanix.Milero.Loaders;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Observable = UniRx.Observable;
using Obtanix.Milero.Scenes;
using Obtanix.Milero.UI;
using Obtanix.Milero.SQLs;
using Color = UnityEngine.Color;

namespace Obtanix.Milero.Scenes.Menu
{
    public class InitializeLayer : MonoBehaviour
    {
        #region private members

        [SerializeField]
        LoadingProgressBar progressBar;
        [SerializeField]
        GameObject progressBarRoot;
        [SerializeField]
        Button startButton;
        /// <summary>
        /// Emits once for each successful Initialize run and is exposed read-only through
        /// InitializeSucceed.
        /// </summary>
        readonly Subject<Unit> initializeSucceed = new Subject<Unit>();
        /// <summary>
        /// Set once the notification query returns, so later clicks skip the notification even if a
        /// later step failed.
        /// </summary>
        bool isNotificationShown;
        bool ignoreStartButton;

        #endregion

        #region public properties

        /// <summary>
        /// Becomes true on the first successful initialization and is not reset by this class.
        /// </summary>
        public bool HasInitialized
        {
            get;
            private set;
        }

        public IObservable<Unit> InitializeSucceed
        {
            get { return initializeSucceed.AsObservable(); }
        }

        #endregion

        #region MonoBehaviour messages

        void Awake()
        {
            // A stored value of 1 clears Unity's cache before the menu starts.
            if (PlayerPrefs.GetInt("__cleanCache", 0) == 1)
            {
                Caching.CleanCache();
            }

            progressBarRoot.SetActive(false);
            startButton.gameObject.SetActive(true);

            startButton.OnClickAsObservable().Subscribe(_ =>
            {
                OnStartButtonClicked();
            });
        }

        #endregion

        #region event handlers

        void OnStartButtonClicked()
        {
            // Drops clicks while an earlier click chain is still running.
            if (ignoreStartButton)
            {
                return;
            }

            ignoreStartButton = true;

            // A false from CheckVersion is filtered out, so GPS is never started. A GPS failure
            // shows a message and becomes false, and the final Where keeps Initialize from running
            // on false.
            ShowNotificationIfNeeded()
                .SelectMany(___ =>
                    CheckVersion().Where(canContinue => canContinue)
                    .SelectMany(_ =>
                    {
                        var agent = new GpsInitializationAgent();
                        return agent.StartInitialize();
                    }).Select(x => true)
                    .Catch((GpsInitializationException ex) =>
                    {
                        const string message = "GPSの初期化に失敗しました。\nリトライしてください。";
                        return Obtanix.Milero.UI.MessageBoxLauncher.Instance.Open(Obtanix.Milero.UI.MessageBoxType.Error, message, Obtanix.Milero.UI.MessageBoxSize.Middle, 28)
                            .Select(x => false);
                    })
                ).Where(succeed => succeed)
                .DoOnTerminate(() => ignoreStartButton = false)
                .Subscribe(_ =>
                {
                    Initialize();
                }, ex =>
                {
                    Debug.LogError(ex);
                    Obtanix.Milero.UI.MessageBoxLauncher.Instance.Open(Obtanix.Milero.UI.MessageBoxType.Error, ex.Message, Obtanix.Milero.UI.MessageBoxSize.Middle, 28)
                        .Subscribe();
                });
        }

        IObservable<Unit> ShowNotificationIfNeeded()
        {
            return RxUtility.Create(() =>
            {
                if (isNotificationShown)
                {
                    return Observable.Return(Unit.Default);
                }

                // Not reached once isNotificationShown is set. A failed query leaves the flag
                // false, so the next click retries.
                var sql = new NotificationGetSql(NotificationIds.News);
                return sql.Execute().WithProgressDialog("通信中").SelectMany(result =>
                {
                    isNotificationShown = true;
                    if (result.Type == NotificationType.Show)
                    {
                        const string Url = "http://www.news-provider.example/apps/walker/web/contents/news";
                        var dialog = Obtanix.UI.WebDialogLauncher.Instance.Launch(Url);
                        // The chain waits here until the web dialog's Closed stream emits.
                        return dialog.Closed;
                    }
                    else
                    {
                        return Observable.Return(Unit.Default);
                    }
                });
            });
        }

        /// <summary>
        /// Emits true to continue and false when the user does not continue. A missing-version
        /// error shows a message and completes with no value. Other errors show a message and also
        /// complete with no value.
        /// </summary>
        IObservable<bool> CheckVersion()
        {
            var checker = new DatabaseVersionChecker(Application.version);
            // Results are delayed by 0.2 seconds before being passed on.
            return checker.Check()
                .Delay(TimeSpan.FromSeconds(.2f))
                .WithProgressDialog("通信中")
                .SelectMany(checkResult =>
                {
                    if (!checkResult.ShouldUpdate)
                    {
                        return Observable.Return(true);
                    }
                    else
                    {
                        return Observable.Return(checkResult)
                            .SelectMany(x =>
                            {
                                var confirmer = new VersionUpdateConfirmer(DateTime.Today, x);
                                return confirmer.Confirm();
                            }).SelectMany(x =>
                            {
                                return Observable.Create<bool>(observer =>
                                {
                                    if (x == VersionUpdateConfirmResult.Continue)
                                    {
                                        return Observable.Return(true).Subscribe(observer);
                                    }
                                    else if (x == VersionUpdateConfirmResult.UpdateNow)
                                    {
                                        OpenApplicationStore();
                                    }

                                    // Every confirm result except Continue yields false. UpdateNow
                                    // also opens the store first.
                                    return Observable.Return(false).Subscribe(observer);
                                });
                            });
                    }
                })
                .CatchIgnore((DatabaseVersionDoesNotExistsException ex) =>
                {
                    MessageBoxLaunch.ShowErrorMessage(this, "存在しないバージョンです。 : \n" + Application.version);
                })
                .CatchIgnore((Exception ex) =>
                {
                    MessageBoxLaunch.ShowErrorMessage(this, ex.Message);
                });
        }

        void OpenApplicationStore()
        {
            string url = string.Empty;

            // Builds a store link for the current platform; on other platforms the URL is left as
            // initialised.
            if (Application.platform == RuntimePlatform.Android)
            {
                url = "market://details?id=" + Application.bundleIdentifier;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = "itms-apps://itunes.apple.com/app/idYOUR_APP_ID";
            }

            Debug.Log("open url -> " + url);
            Application.OpenURL(url);
        }

        void Initialize()
        {
            // Swaps the start button for the progress bar. ShowError swaps them back on failure so
            // the user can retry.
            progressBarRoot.SetActive(true);
            startButton.gameObject.SetActive(false);

            progressBar.Clear();

            QueryClosestRoadSection()
                .SelectMany(roadSectionId =>
                {
                    var progress = CreateProgress();
                    return LoadResources(roadSectionId, progress);
                })
                .Subscribe(_ =>
                {
                    OnInitializeSucceed();
                }, ex =>
                {
                    // Errors already wrapped as AppInitializeException carry a message meant for
                    // the user. Anything else is logged with its stack and shown under a generic
                    // prefix.
                    if (ex is AppInitializeException)
                    {
                        Debug.LogError(ex);
                        ShowError(ex.Message);
                    }
                    else
                    {
                        Debug.LogException(ex);
                        ShowError(string.Format("ハンドルされない例外が発生しました。\n{0}", ex.Message));
                    }
                });
        }

        void ShowError(string message)
        {
            MessageBoxLaunch.ShowErrorMessage(this, message);
            progressBarRoot.SetActive(false);
            startButton.gameObject.SetActive(true);
        }

        void OnInitializeSucceed()
        {
            // Set before emitting so subscribers that read HasInitialized already see true.
            HasInitialized = true;
            initializeSucceed.OnNext(Unit.Default);
        }

        #endregion

        #region methods

        IObservable<int> QueryClosestRoadSection()
        {
            // Reads the current location when called, which in the click chain is after GPS
            // initialization has succeeded.
            var sql = new ClosestRoadSectionIdQuerySql(GPS.CurrentLocation);
            return sql.Execute()
                .Catch((Obtanix.Web.SqlClient.SqlException ex) =>
                {
                    var e = new AppInitializeException("街道情報の取得に失敗しました。", ex);
                    return Observable.Throw<int>(e);
                });
        }

        IObservable<Unit> LoadResources(int roadSectionId, IProgress<ProgressContext<string>> progress)
        {
            var messageDialog = Obtanix.Milero.UI.MessageBoxLauncher.Instance.Open(Obtanix.Milero.UI.MessageBoxType.Ok, Messages.WalkingSmartPhoneWarning, Color.red, Obtanix.Milero.UI.MessageBoxSize.Middle, 24);
            var dialogClosed = messageDialog.AsUnitObservable();
            var loading = LoadResourcesCore(roadSectionId, progress);
            // The warning dialog and the loading run together, and the result comes only after the
            // user has closed the dialog and loading has finished.
            return Observable.WhenAll(dialogClosed, loading).AsUnitObservable();
        }

        IObservable<Unit> LoadResourcesCore(int roadSectionId, IProgress<ProgressContext<string>> progress)
        {
            // Progress is split in two. The first part reports common resource loading, and the
            // second reports the road section transfer, which starts only after the common load
            // emits.
            var progs = progress.GetDividedProgress(2);
            var commonResourceLoader = ResourceManager.Instance.Common;
            return commonResourceLoader.Load(progs[0])
                .SelectMany(x => RoadSectionManager.Instance.Transfer(roadSectionId, progs[1])
                        .Catch((RoadSectionTransferException ex) =>
                        {
                            Debug.LogError(ex);
                            var e = new AppInitializeException("リソースのロードに失敗しました。", ex);
                            return Observable.Throw<Unit>(e);
                        })
                );
        }

        IProgress<ProgressContext<string>> CreateProgress()
        {
            // Each reported value updates the progress bar's text and fill.
            var subject = new ScheduledNotifier<ProgressContext<string>>();

            subject.Subscribe(x =>
            {
                progressBar.Text = x.Description;
                progressBar.Progress = x.Progress;
            });

            return subject;
        }

        #endregion
    }

    /// <summary>
    /// Marks startup errors whose message is shown to the user as it is, without the generic
    /// prefix.
    /// </summary>
    public class AppInitializeException : Exception
    {
        #region constructor

        public AppInitializeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        #endregion
    }
}
