/*
 * Builds the map's labels and spot icons. On Start it runs the location-info and spot queries
 * together, then replaces all existing objects with new ones made from the results, registers them
 * with the sibling LocationObjectLayout and deploys it. Clicking a spot icon opens the spot info
 * dialog under that icon's canvas, and query errors are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obtanix.Milero.Entities;
using Obtanix.Milero.SQLs;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes.Main.UI
{
	[RequireComponent(typeof(LocationObjectLayout))]
	public class LocationObjectController : MonoBehaviour
	{
		[SerializeField]
		private SpotIcon spotIconPrefab;

		[SerializeField]
		private LocationLabel locationLabelPrefab;

		private readonly List<LocationLabel> locationLabels = new List<LocationLabel>();

		private readonly List<SpotIcon> spotIcons = new List<SpotIcon>();

		private LocationObjectLayout _layout;

		private LocationObjectLayout Layout => _layout ?? (_layout = this.GetComponentRequired<LocationObjectLayout>());

		private void Start()
		{
			RefreshLayout().Subscribe().AddTo(this);
		}

		/// <summary>
		/// Destroys the previous labels and icons and empties the layout and both lists, so each
		/// refresh starts from nothing.
		/// </summary>
		private void Clear()
		{
			Layout.Clear();
			foreach (LocationLabel locationLabel in locationLabels.ToArray())
			{
				Destroy(locationLabel.gameObject);
			}
			locationLabels.Clear();
			foreach (SpotIcon spotIcon in spotIcons.ToArray())
			{
				Destroy(spotIcon.gameObject);
			}
			spotIcons.Clear();
		}

		private IObservable<Unit> RefreshLayout()
		{
			return RxUtility.Create(delegate
			{
				LocationInfoLoadResult[] locationRes = null;
				SpotEntity[] spotRes = null;
				// WhenAll waits for both queries to complete, so the Do below runs only after both
				// results have been captured.
				return Observable.WhenAll(new LocationInfoLoadSql().Execute().Do(delegate(LocationInfoLoadResult[] x)
				{
					locationRes = x;
				}).AsUnitObservable(), new SpotEntitiesLoadSql().Execute().Do(delegate(SpotEntity[] x)
				{
					spotRes = x;
				})
					.AsUnitObservable())
					.Do(delegate
					{
						Clear();
						CreateLocationLabels(locationRes);
						CreateSpotIcons(spotRes);
						Layout.AddRange(locationLabels.Cast<ILocationObject>().ToArray());
						Layout.AddRange(spotIcons.Cast<ILocationObject>().ToArray());
						Layout.Deploy();
					})
					.DoOnError(delegate(Exception ex)
					{
						Debug.LogError(ex);
					})
					.AsUnitObservable();
			});
		}

		private void CreateLocationLabels(LocationInfoLoadResult[] res)
		{
			locationLabels.AddRange(res.Select(delegate(LocationInfoLoadResult x)
			{
				// GpsInfo turns latitude and longitude into a world position, which the layout
				// projects onto the UI each frame.
				LocationLabelData data = new LocationLabelData(x.FontSize, x.FontColor, GpsInfo.GetWorldPosition(x.Latitude, x.Longitude), x.Name, x.Priority);
				LocationLabel locationLabel = Instantiate(locationLabelPrefab);
				// Passing false keeps the prefab's local layout instead of preserving its world
				// position under the new parent.
				locationLabel.transform.SetParent(Layout.transform, false);
				locationLabel.Initialize(data);
				return locationLabel;
			}));
		}

		private void CreateSpotIcons(SpotEntity[] res)
		{
			spotIcons.AddRange(res.Select(delegate(SpotEntity x)
			{
				Spot data = new Spot(x, GpsInfo.GetWorldPosition(x.Latitude, x.Longitude));
				SpotIcon spotIcon = Instantiate(spotIconPrefab);
				spotIcon.transform.SetParent(Layout.transform, false);
				spotIcon.Initialize(data);
				spotIcon.Clicked += delegate
				{
					Transform parent = spotIcon.GetComponentInParent<Canvas>().transform;
					SpotInfoDialogLauncher.Instance.Launch(spotIcon.SpotData, parent);
				};
				return spotIcon;
			}));
		}
	}
}
