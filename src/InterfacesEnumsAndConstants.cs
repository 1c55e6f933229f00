using System;
using UnityEngine;

namespace Obtanix.Milero.PrefabPlacement
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Pairs an entry's description with its placement; IsGenerated separates entries whose object
    /// has been generated from those that have not.
    /// </summary>
    public interface IPlacementObjectEntryInfo
    {
        PlacementObjectEntryDescription Description { get; }
        PrefabPlacementElement Placement { get; }
        bool IsGenerated { get; }
    }
}

namespace Obtanix
{
    using UnityEngine;
    using System;
    using UniRx;
    using System.Linq;

    public static class ProgressExtensions
    {
        /// <summary>
        /// Splits one progress into count slices; slice i reports (i + p) / count.
        /// </summary>
        public static IProgress<ProgressContext<T>>[] GetDividedProgress<T>(this IProgress<ProgressContext<T>> progress, int count)
        {
            return Enumerable.Range(0, count)
                .Select(i => (IProgress<ProgressContext<T>>)new Slice<T>(progress, i, count))
                .ToArray();
        }

        class Slice<T> : IProgress<ProgressContext<T>>
        {
            readonly IProgress<ProgressContext<T>> progress;
            readonly int index;
            readonly int count;

            public Slice(IProgress<ProgressContext<T>> progress, int index, int count)
            {
                this.progress = progress;
                this.index = index;
                this.count = count;
            }

            public void Report(ProgressContext<T> value)
            {
                progress.Report(new ProgressContext<T>((index + value.Progress) / count, value.Description));
            }
        }
    }
}

public interface IRageTriangulator
{
    int[] Triangulate(Vector2[] verts);
}

/// <summary>
/// Buffer status.
/// </summary>
public enum OnlineMapsBufferStatus
{
    /// <summary>
    /// Values follow declaration order, so start is 3 and sits after complete; add new members at
    /// the end to keep existing numbers.
    /// </summary>
    wait,
    working,
    complete,
    start,
    disposed
}

/// <summary>
/// List of events, which updates the map.
/// </summary>
public enum OnlineMapsEvents
{
    /// <summary>
    /// Triggered when changing map view position.
    /// </summary>
    changedPosition = 0,

    /// <summary>
    /// Triggered when changing map zoom.
    /// </summary>
    changedZoom = 1,
}

/// <summary>
/// Turf to avoid.
/// </summary>
public enum OnlineMapsFindDirectionAvoid
{
    /// <summary>
    /// No to avoid.
    /// </summary>
    none,

    /// <summary>
    /// Avoid tolls.
    /// </summary>
    tolls,

    /// <summary>
    /// Avoid highways.
    /// </summary>
    highways,

    /// <summary>
    /// Avoid ferries.
    /// </summary>
    ferries
}

/// <summary>
/// Mode of transportation for Google Maps / Bing Maps Direction API
/// </summary>
public enum OnlineMapsFindDirectionMode
{
    /// <summary>
    /// Driving direcions.
    /// </summary>
    driving,

    /// <summary>
    /// Walking directions.
    /// </summary>
    walking,

    /// <summary>
    /// Bicycling directions.
    /// </summary>
    bicycling,

    /// <summary>
    /// Transit directions.
    /// </summary>
    transit
}

/// <summary>
/// metric is 0, the default for an unset field.
/// </summary>
public enum OnlineMapsFindDirectionUnits
{
    metric,
    imperial
}

/// <summary>
/// Type of marker, which displays the position of the device.
/// </summary>
public enum OnlineMapsLocationServiceMarkerType
{
    /// <summary>
    /// 2D marker.
    /// </summary>
    twoD,

    /// <summary>
    /// 3D marker.
    /// </summary>
    threeD
}

/// <summary>
/// Mode of display of 2D marker.
/// </summary>
[Serializable]
public enum OnlineMapsMarker2DMode
{
    /// <summary>
    /// The marker will be placed to land (similar to marker3D)
    /// </summary>
    flat,

    /// <summary>
    /// The marker will always face the camera.
    /// </summary>
    billboard
}

/// <summary>
/// Type of intermediate position
/// </summary>
public enum OnlineMapsPositionRangeType
{
    /// <summary>
    /// Extreme position is the position of the center
    /// </summary>
    center,

    /// <summary>
    /// Extreme position is the position of the border
    /// </summary>
    border
}

/// <summary>
/// Resolved Provider.
/// </summary>
[Serializable]
public enum OnlineMapsProviderEnum
{
    /// <summary>
    /// ArcGIS World Street Map.
    /// </summary>
    arcGis,

    /// <summary>
    /// Google Maps.
    /// </summary>
    google,

    /// <summary>
    /// Nokia Maps (Here Maps).
    /// </summary>
    nokia,

    /// <summary>
    /// MapQuest.
    /// </summary>
    mapQuest,

    /// <summary>
    /// Bing Maps.
    /// </summary>
    virtualEarth,

    /// <summary>
    /// OpenStreetMap.
    /// </summary>
    openStreetMap,

    /// <summary>
    /// Sputnik Maps - one of the best maps of the Runet (in Russian language, "Спутник" - meaning "satellite" in Russian)
    /// </summary>
    sputnik,

    /// <summary>
    /// AMap.
    /// </summary>
    aMap,

    /// <summary>
    /// Any other provider.
    /// </summary>
    custom = 999
}

/// <summary>
/// Query status.
/// </summary>
public enum OnlineMapsQueryStatus
{
    /// <summary>
    /// Values follow declaration order; keep new statuses after disposed so stored numbers stay
    /// valid.
    /// </summary>
    downloading,
    success,
    error,
    disposed
}

/// <summary>
/// Query type.
/// </summary>
public enum OnlineMapsQueryType
{
    /// <summary>
    /// none is 0, so a query type that was never assigned reads as none.
    /// </summary>
    none,
    location,
    direction,
    /// <summary>
    /// Overpass query
    /// </summary>
    osm,
    places,
    autocomplete,
    elevation,
    geonames,
    placeDetails,
    ors,
    bingMapsLocation,
    nominatim
}

/// <summary>
/// markerOnPosition is 0 and so the default mode.
/// </summary>
public enum OnlineMapsRWTConnectorMode
{
    markerOnPosition,
    centerOnPosition
}

/// <summary>
/// Mode of position.
/// </summary>
public enum OnlineMapsRWTConnectorPositionMode
{
    /// <summary>
    /// Position from Transform component.
    /// </summary>
    transform,

    /// <summary>
    /// Position from coordinates (latitude, longitude).
    /// </summary>
    coordinates,

    /// <summary>
    /// Position from scene position.
    /// </summary>
    scenePosition
}

/// <summary>
/// Type of redraw.
/// </summary>
[Serializable]
public enum OnlineMapsRedrawType
{
    /// <summary>
    /// Will clear to update all markers, drawing elements, etc.
    /// </summary>
    full,

    /// <summary>
    /// Will clear the area to update only the vector drawing elements
    /// </summary>
    area,

    /// <summary>
    /// Will map movement and visible vector drawing items.
    /// </summary>
    move,

    /// <summary>
    /// No redraw.
    /// </summary>
    none
}

/// <summary>
/// Mode show tooltip on marker.
/// </summary>
[Serializable]
public enum OnlineMapsShowMarkerTooltip
{
    /// <summary>
    /// Tooltip will be displayed when the mouse cursor is on the marker.
    /// </summary>
    onHover,

    /// <summary>
    /// Tooltip will be displayed when you press the left mouse button on the marker.
    /// </summary>
    onPress,

    /// <summary>
    /// Tooltip will always be visible.
    /// </summary>
    always,

    /// <summary>
    /// Tooltip will never appear.
    /// </summary>
    none
}

/// <summary>
/// Source map.
/// </summary>
[Serializable]
public enum OnlineMapsSource
{
    /// <summary>
    /// Online only.
    /// </summary>
    Online,

    /// <summary>
    /// Local resources only.
    /// </summary>
    Resources,

    /// <summary>
    /// Local resources will be loaded before the load online.
    /// </summary>
    ResourcesAndOnline
}

/// <summary>
/// Render mode
/// </summary>
[Serializable]
public enum OnlineMapsTarget
{
    /// <summary>
    /// Will be used texture. If you do not know what choose it, you should use this option.
    /// </summary>
    texture,

    /// <summary>
    /// Will be used tileset.
    /// </summary>
    tileset
}

/// <summary>
/// Status.
/// </summary>
public enum OnlineMapsTileStatus
{
    /// <summary>
    /// none is 0, the value a tile status holds before any other state is set.
    /// </summary>
    none,
    loading,
    loaded,
    loadedFromCache,
    error,
    disposed
}

/// <summary>
/// Mode how to Check visibility of 2D marker
/// </summary>
[Serializable]
public enum OnlineMapsTilesetCheckMarker2DVisibility
{
    /// <summary>
    /// Check visibility by marker pivot position
    /// </summary>
    pivot,

    /// <summary>
    /// Check visibility by marker position and bounds
    /// </summary>
    bounds
}

namespace Obtanix.Milero.Scenes.Main
{
    using UnityEngine.UI;
    using System;
    using UniRx;
    using UniRx.Triggers;
    using Obtanix.Milero.SettingItems;
    using Obtanix.Web.Database;

    /// <summary>
    /// Visible is settable, so callers can show or hide the view through this contract alone.
    /// </summary>
    public interface IViewController
    {
        bool Visible { get; set; }
    }
}

namespace Obtanix.Milero.Scenes.Main.UI
{
    using Obtanix.Milero.SettingItems;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// LocationWorldPosition is read-only while LocationUIPosition is settable, so the on-screen
    /// position is assigned from outside and the world position belongs to the object.
    /// </summary>
    public interface ILocationObject
    {
        Rect MapRect { get; }
        float Priority { get; }
        bool Visible { get; set; }

        Vector3 LocationUIPosition { get; set; }
        Vector3 LocationWorldPosition { get; }

        bool ShouldShowIfOverlapped { get; }
    }
}

namespace Obtanix.Milero.Scenes.Main
{
    using Obtanix.Milero.SettingItems;
    using UnityEngine;

    public interface IGpsLocationDistanceSelector
    {
        float OutOfAreaDistance { get; }
        float In2DAreaDistance { get; }
        float CurrentDistance { get; }
    }
}

namespace Obtanix.Milero.Scenes.Main
{
    using UnityEngine;

    /// <summary>
    /// Both methods return nothing; any limit is applied to the camera passed in.
    /// </summary>
    public interface IMapCameraConstraint
    {
        void LimitCameraOrthographicSize(Camera camera);
        void LimitPosition(Camera camera);
    }
}

namespace Obtanix.Milero.Scenes.Main
{
    using UnityEngine;

    /// <summary>
    /// A null RequiredRotation means this rotator requests no rotation.
    /// </summary>
    public interface ICameraRotator
    {
        float Priority { get; }
        bool IsBusy { get; }
        bool IsActive { get; set; }
        float TotalIgnoredEulerAngleMagnitude { get; }
        Quaternion? RequiredRotation { get; }
        void Clear();
    }
}

namespace Obtanix.Milero.Scenes.Main
{
    /// <summary>
    /// In3DArea is 0, so an unset location type reads as In3DArea, not OutOfArea.
    /// </summary>
    public enum GpsLocationType
    {
        In3DArea,
        In2DArea,
        OutOfArea
    }
}

namespace Obtanix.Milero.Scenes.Main
{
    /// <summary>
    /// None is 0, so a new field starts with no camera effect.
    /// </summary>
    public enum PlayerCameraEffect
    {
        None,
        Sepia,
        Grayscale
    }
}

namespace Obtanix.Milero.Scenes.Main
{
    /// <summary>
    /// View3D is 0 and so the default view.
    /// </summary>
    public enum ViewId
    {
        View3D,
        View2D
    }
}

namespace Obtanix.Milero
{
    using System;
    using UniRx;

    /// <summary>
    /// Initialize yields only Unit, so callers subscribe to learn when it finishes rather than to
    /// receive a value.
    /// </summary>
    public interface IGpsManager
    {
        bool IsInitialized { get; }
        bool EnabledByUser { get; }
        Location CurrentLocation { get; }
        float HorizontalAccuracy { get; }
        IObservable<Unit> Initialize();
    }
}

namespace Obtanix.Milero
{
    /// <summary>
    /// Most kinds have an AssetBundle message for loading the bundle and an Asset message for
    /// unpacking its contents; MapAsset and RouteAsset have only the unpacking one, and the Other
    /// pair covers kinds without their own.
    /// </summary>
    public static class LoadingMessages
    {
        public const string SpotEntity = "スポット情報ロード中";
        public const string SpotAssetBundle = "スポットデータロード中";
        public const string SpotAsset = "スポットデータ展開中";

        public const string TerrainAssetBundle = "地形データロード中";
        public const string TerrainAsset = "地形データ展開中";
        public const string MapAsset = "地図データ展開中";
        public const string RouteAsset = "経路データ展開中";

        public const string PlacementInfoAssetBundle = "建物位置データロード中";
        public const string PlacementInfoAsset = "建物位置データ展開中";

        public const string CommonArchitectureAssetBundle = "建物データロード中";
        public const string ArchitectureAsset = "建物データ展開中";

        public const string OtherAssetBundle = "データロード中";
        public const string OtherAsset = "データ展開中";
    }
}

namespace Obtanix.Milero
{
    using UnityEngine;

    /// <summary>
    /// Line breaks are written as \r\n inside the text, so edited wording must be re-broken by hand
    /// to fit the dialog.
    /// </summary>
    public static class Messages
    {
        public const string WebPageConfirm = "Webページを開きます。";
        public const string TellConfirm = "電話をかけます。";
        public const string WalkingSmartPhoneWarning = "スマートフォンの画面を見ながらの\r\n歩行は、大変危険です。\r\n周辺の通行人や車、自転車等に十分\r\n注意して使用してください。";
        public const string GpsConfirm = "このアプリケーションは、GPS機能を\r\n使用するため、位置情報サービス（GPS）\r\nの利用を要求します。\r\n常に最新の位置情報を取得するため、\r\nバッテリー消費を早める可能性があります。";

        public const string GpsPermitUseConfirm = "GPSの使用が許可されていない\r\nため、アプリの機能をご利用\r\nいただけません。\r\nGPS使用を許可してください。";
        public const string GpsEnableConfirm = "位置情報サービスの設定がOFFに\r\nなっているため、アプリの機能を\r\nご利用いただけません。\r\n位置情報サービスの設定をONに\r\n変更してください。";
    }
}

namespace Obtanix.Milero.UI
{
    using System;
    using UniRx;

    /// <summary>
    /// Both animations return Unit observables, so callers subscribe and continue when they
    /// complete.
    /// </summary>
    public interface IDialogAnimator
    {
        IObservable<Unit> OpenAnimation();
        IObservable<Unit> CloseAnimation();
    }
}

namespace Obtanix.Milero.UI
{
    public enum MessageBoxButtonType 
    {
        Yes,
        No,
        Ok,
        Cancel
    }
}

namespace Obtanix.Milero.UI
{
    /// <summary>
    /// Only two results exist, so a box with Ok or Cancel buttons still reports Yes or No.
    /// </summary>
    public enum MessageBoxResult{ Yes, No }
}

namespace Obtanix.Milero.UI
{
    public enum MessageBoxSize { Small, Middle, Large }
}

namespace Obtanix.Milero.UI
{
    public enum MessageBoxType
    {
        YesNo,
        Ok,
        OkCancel,
        Warning,
        Error
    }
}

namespace Obtanix.Milero.UI
{
    public enum VersionUpdateConfirmResult
    {
        UpdateNow,
        Continue,
        Quit
    }
}

namespace Obtanix
{
    using UnityEngine;

    public interface ISelector<T>{
        T Get();
    }

    public interface ISelector<TArg, TR>{
        TR Get(TArg arg);
    }
}

namespace Obtanix
{
    using UnityEngine;
    using System;
    using System.Linq;
    using UniRx;

    /// <summary>
    /// Load returns an observable, so the value may arrive later than the call.
    /// </summary>
    public interface ILoader<TKey, TValue>
    {
        IObservable<TValue> Load(TKey key);
    }
}

namespace Obtanix.Milero.SettingItems
{
    /// <summary>
    /// The default is supplied on every read, so each caller chooses what a key with no stored
    /// value yields.
    /// </summary>
    public interface ISettingValueHandler<TValue>
    {
        void Set(string key, TValue value);
        TValue Get(string key, TValue defaultValue);
    }
}

namespace Obtanix.Milero.SQLs
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// DoNotShow is 0, the default for an unset field.
    /// </summary>
    public enum NotificationType
    {
        DoNotShow, Show
    }
    public static class NotificationIds
    {
        public const string News = "News";
    }
}

namespace Obtanix.AssetBundles
{
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// IProgressable already brings ICompletable, so a response has both Progress and IsCompleted.
    /// </summary>
    public interface IAssetBundleAssetLoadResponse : ICompletable, IProgressable
    {
        string Name { get; }
        UnityEngine.Object Asset { get; }
        UnityEngine.Object[] AllAssets { get; }
    }
}

namespace Obtanix.AssetBundles
{
    using System;
    using UniRx;

    public interface IAssetBundleLoadResponse : ICompletable, IProgressable
    {
        string Name { get; }
        UnityEngine.AssetBundle AssetBundle { get; }
    }
}

namespace Obtanix.AssetBundles
{
    using UniRx;

    public interface IAssetBundleLoader
    {
        IObservable<IAssetBundleLoadResponse> Load(string bundleName);
    }
}

namespace Obtanix.AssetBundles
{
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// Unload takes the bundle object itself, while IAssetBundleLoader.Load takes a name.
    /// </summary>
    public interface IAssetBundleUnloader{
        IObservable<Unit> Unload(UnityEngine.AssetBundle bundle);
    }
}

namespace Obtanix
{
    public enum TransitState {
        BeginEffect,
        Transitting,
        EndEffect
    }
}

namespace Obtanix
{
    using UnityEngine;
    using System;
    using System.Linq;
    using UniRx;

    public interface ITransitEffector
    {
        IObservable<Unit> Begin();
        IObservable<Unit> End();
    }
}

namespace Obtanix
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;
    using Obtanix.Web.Database;

    /// <summary>
    /// args is params, so callers may pass any number of extra arguments; with none it is an empty
    /// array, not null.
    /// </summary>
    public interface ITransitter<TId, TTarget>
	{
	    IObservable<Unit> Transition(TId id, Dictionary<TId, TTarget> dictionary, params object[] args);
	}
}

namespace Obtanix
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;

    public interface ICompletable{
        bool IsCompleted { get; }
    }
}

namespace Obtanix
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UniRx;

    public interface IProgressable : ICompletable
    {
        float Progress { get; }
    }
}

namespace Obtanix
{
    using UnityEngine;

    /// <summary>
    /// The lower-case names match Component's transform and gameObject properties, so any
    /// MonoBehaviour meets this interface without extra members.
    /// </summary>
    public interface IUnityComponent
    {
        Transform transform { get; }
        GameObject gameObject { get; }
    }
}

namespace Obtanix.Milero
{
    /// <summary>
    /// Kept in lower case, as Unity stores asset bundle names in lower case.
    /// </summary>
    public static class ResourcePath
    {
        public const string CommonArchitectureAssetBundle = "architectures/prefabs/commons";
    }
}

namespace UniLinq
{
    /// <summary>
    /// The elements are enumerated directly, and Key is the value the group was formed on.
    /// </summary>
    public interface IGrouping<TKey, TElement> : System.Collections.Generic.IEnumerable<TElement>{
        TKey Key { get; }
    }

    internal enum SortDirection
    {
        Ascending,
        Descending
    }
}

namespace Obtanix.Milero.PrefabPlacement
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Returns nothing, so the calculated values are written into p itself.
    /// </summary>
    public interface IParameterCalculator
    {
        void Calculate(PrefabObjectGeneratorParameter p, float currentGenerationRate);
    }
}

namespace Obtanix.Milero.PrefabPlacement
{
    using UnityEngine;
    using System;
    using UniRx;

    /// <summary>
    /// The returned IDisposable is the handle for stopping the scheduled work.
    /// </summary>
    public interface IParameterCalculationScheduler
    {
        IDisposable Schedule(PrefabObjectGeneratorParameter parameter);
    }
}

namespace Obtanix.Milero.PrefabPlacement
{
    public interface IGenerationRateCalculator
    {
        float Calculate(float generateInMerters);
    }
}
