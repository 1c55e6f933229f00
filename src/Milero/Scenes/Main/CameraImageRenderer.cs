/*
 * Renders the camera into a RenderTexture sized to the screen times quality and shows it in the
 * RawImage. The texture is rebuilt when quality changes, when the rect resizes or when the app
 * resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Obtanix.Milero.Scenes.Main
{
	[RequireComponent( typeof( RawImage ) )]
	public class CameraImageRenderer : UIBehaviour
	{
		[SerializeField, Range( 0.1f , 1f )]
		private float quality = 1f;
		private RawImage image;

		protected override void Awake()
		{
			this.ObserveEveryValueChanged( x => x.quality )
				.Subscribe( _ => this.RefreshRenderTexture() );
		}

		protected override void OnRectTransformDimensionsChange()
		{
			this.RefreshRenderTexture();
		}

		private void RefreshRenderTexture()
		{
			if( this.image == null )
			{
				this.image = this.GetComponent<RawImage>();
			}

			// The previous texture is destroyed before the new one replaces it on
			// CameraController.
			var old = CameraController.Instance.RenderTexture;
			if( old != null )
			{
				Destroy( old );
			}

			// Size follows the screen, not the rect. For example, 1920x1080 at quality 0.5 gives
			// 960x540, with a 16-bit depth buffer and 8x antialiasing.
			var renderTexture = new RenderTexture(
				Mathf.RoundToInt( Screen.width * this.quality ) ,
				Mathf.RoundToInt( Screen.height * this.quality ) ,
				16 );
			renderTexture.antiAliasing = 8;

			CameraController.Instance.RenderTexture = renderTexture;
			this.image.texture = renderTexture;
		}

		private void OnApplicationPause( bool pauseStatus )
		{
			if( !pauseStatus )
			{
				Debug.Log( "refresh render texture" );
				this.RefreshRenderTexture();
			}
		}
	}
}
