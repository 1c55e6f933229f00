/*
 * Sets up the main scene from the argument passed by AppMain. It places the player and the world
 * objects, then announces Loaded to subscribers.
 */
using System;
using Obtanix.Milero.Entities;
using Obtanix.Milero.Scenes.Main;
using UniRx;
using UnityEngine;

namespace Obtanix.Milero.Scenes
{
	public class MainSceneArgument
	{
		public FixedViewSpotEntity SpotInfo { get; set; }
		/// <summary>
		/// A null SpotInfo means free movement that follows GPS; a spot means trail mode, fixed at
		/// that spot's location.
		/// </summary>
		public bool AllowPlayerMove { get { return this.SpotInfo == null; } }
		public bool IsTrailMode { get { return SpotInfo != null; } }
	}

	public class MainScene : SingletonBehaviour<MainScene>
	{
		[SerializeField]
		private PlayerTranslator player;
		public readonly Subject<MainSceneArgument> Loaded = new Subject<MainSceneArgument>();

		public PlayerTranslator Player { get { return player; } }
		public bool IsTrailMode { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			// If the scene starts without AppMain, it loads Initialize immediately instead.
			if( !AppMain.ExistInstance )
			{
				AppMain.LoadSceneImmediate( "Initialize" , null );
			}
		}

		private void Start()
		{
			var arg = AppMain.SceneArgument as MainSceneArgument;
			if( arg == null )
			{
				throw new InvalidOperationException();
			}

			ResourcePropagator.Instance.Propagate( RoadSectionManager.Instance.CurrentResource );
			this.player.TraceGpsPosition = arg.AllowPlayerMove;
			if( arg.IsTrailMode )
			{
				this.player.Position = GpsInfo.GetWorldPosition( arg.SpotInfo.Latitude , arg.SpotInfo.Longitude );
			}
			PrefabPlacement.ObjectPlacementSystem.Instance.Place();

			// IsTrailMode is set before Loaded fires, so subscribers see the final state along
			// with the argument.
			this.IsTrailMode = arg.IsTrailMode;
			this.Loaded.OnNext( arg );
		}
	}
}
