/*
 * Places location objects on the UI and hides those that overlap. Each frame, every object's world
 * position is projected through both cameras onto the UI. A visibility pass snapshots object rects
 * on the main thread, checks overlaps on a worker thread and applies the result back on the main
 * thread. Deploy positions newly added objects and hands them to that updater.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Obtanix.Milero.Scenes.Main.UI
{
	public class LocationObjectLayout : UIBehaviour
	{
		private class LocationObjectVisibilityUpdater
		{
			private struct ObjectDescription
			{
				public bool Visible { get; set; }

				public Rect Rect { get; set; }

				public bool ShouldShowIfOverlapped { get; set; }
			}

			private List<ILocationObject> objects = new List<ILocationObject>();

			private ObjectDescription[] descriptionBuffer = new ObjectDescription[0];

			private IObservable<Unit> currentStream;

			public void Set(IEnumerable<ILocationObject> source)
			{
				Clear();
				objects.AddRange(source);
				// Sorts highest priority first, so in the overlap pass higher-priority objects
				// hide lower-priority ones.
				objects.Sort((ILocationObject x1, ILocationObject x2) => x2.Priority.CompareTo(x1.Priority));
				descriptionBuffer = new ObjectDescription[objects.Count()];
			}

			public void Clear()
			{
				objects.Clear();
			}

			public void Update()
			{
				// A null stream means no pass is running; while one runs, later frames skip
				// starting another.
				if (currentStream == null)
				{
					PreUpdate();
					// The pass keeps this buffer; a Set while it runs makes its result stale.
					ObjectDescription[] buffer = descriptionBuffer;
					currentStream = Observable.Start(delegate
					{
						UpdateVisibleBuffer(buffer);
					}).ObserveOnMainThread().Do(delegate
					{
						if (buffer == descriptionBuffer)
						{
							PostUpdate();
						}
						currentStream = null;
					})
						.Select((Unit x) => Unit.Default);
					currentStream.Subscribe();
				}
			}

			private void PreUpdate()
			{
				for (int i = 0; i < objects.Count(); i++)
				{
					descriptionBuffer[i] = new ObjectDescription
					{
						Rect = objects[i].MapRect,
						Visible = true,
						ShouldShowIfOverlapped = objects[i].ShouldShowIfOverlapped
					};
				}
			}

			/// <summary>
			/// Works greedily in priority order: each object hides every later one that its rect
			/// overlaps, and an object that is already hidden still hides later ones unless they
			/// set ShouldShowIfOverlapped. If A overlaps B and B overlaps C, A hides B, and C stays
			/// visible only if it sets ShouldShowIfOverlapped.
			/// </summary>
			private void UpdateVisibleBuffer(ObjectDescription[] buffer)
			{
				for (int i = 0; i < buffer.Length - 1; i++)
				{
					ObjectDescription earlier = buffer[i];
					for (int j = i + 1; j < buffer.Length; j++)
					{
						ObjectDescription later = buffer[j];
						if (!earlier.Visible && later.ShouldShowIfOverlapped)
						{
							continue;
						}
						if (!later.Visible)
						{
							continue;
						}
						if (earlier.Rect.Overlaps(later.Rect))
						{
							later.Visible = false;
						}
						// ObjectDescription is a struct, so the changed copy must be written back.
						buffer[j] = later;
					}
				}
			}

			private void PostUpdate()
			{
				for (int i = 0; i < objects.Count(); i++)
				{
					objects[i].Visible = descriptionBuffer[i].Visible;
				}
			}
		}

		private readonly LocationObjectVisibilityUpdater visibilityUpdater = new LocationObjectVisibilityUpdater();

		[SerializeField]
		private Camera worldCamera;

		[SerializeField]
		private Camera uiCamera;

		private readonly List<ILocationObject> locationObjects = new List<ILocationObject>();

		private IEnumerable<ILocationObject> LocationObjects => locationObjects;

		private void Update()
		{
			visibilityUpdater.Update();
			UpdatePositions();
		}

		private void UpdatePositions()
		{
			foreach (ILocationObject locationObject in LocationObjects)
			{
				// The screen point becomes a point in UI-camera world space, and z is then
				// restored so the object keeps its depth.
				Vector3 worldPosition = worldCamera.WorldToScreenPoint(locationObject.LocationWorldPosition);
				worldPosition = uiCamera.ScreenToWorldPoint(worldPosition);
				worldPosition.z = locationObject.LocationUIPosition.z;
				locationObject.LocationUIPosition = worldPosition;
			}
		}

		public void Clear()
		{
			locationObjects.Clear();
			visibilityUpdater.Clear();
		}

		public void AddRange(IEnumerable<ILocationObject> locationObjects)
		{
			this.locationObjects.AddRange(locationObjects);
		}

		public void Deploy()
		{
			// Positions the new objects right away, so their rects are already in place when the
			// first pass after Set reads them.
			Update();
			visibilityUpdater.Clear();
			visibilityUpdater.Set(LocationObjects.ToArray());
		}
	}
}
