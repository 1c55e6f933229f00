/*
 * Simulates movement for testing. Each arrow button toggles an auto-move flag, and while this
 * object is active Update moves the test GPS manager along every flagged direction each frame. The
 * Visible setter also chooses which manager the GPS object uses.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Debugging
{
	public class DebugTransferController : MonoBehaviour
	{
		[SerializeField]
		TestGpsManager testGpsManager;
		[SerializeField]
		WalkableMobileGpsManager mobileGpsManager;
		[SerializeField]
		GPS gps;

		[SerializeField]
		Button fowardButton;
		[SerializeField]
		Button backButton;
		[SerializeField]
		Button leftButton;
		[SerializeField]
		Button rightButton;
		[SerializeField]
		Slider speedSlider;

		bool isMoveAutoForward;
		bool isMoveAutoBack;
		bool isMoveAutoLeft;
		bool isMoveAutoRight;

		public bool Visible
		{
			get
			{
				return gameObject.activeSelf;
			}
			set
			{
				gameObject.SetActive(value);
				// The test manager is installed, and initialized again, whenever the panel is
				// shown or the platform is not mobile. Only a hidden panel on a mobile device
				// switches to the walkable mobile manager.
				if (value || Application.isMobilePlatform == false)
                {
                    testGpsManager.Initialize();
                    gps.Manager = testGpsManager;
                }
                else
                {
                    gps.Manager = mobileGpsManager;
                }
            }
		}

		void Awake()
		{
			fowardButton.onClick.AddListener(() => { isMoveAutoForward = !isMoveAutoForward; });
			backButton.onClick.AddListener(() => { isMoveAutoBack = !isMoveAutoBack; });
			leftButton.onClick.AddListener(() => { isMoveAutoLeft = !isMoveAutoLeft; });
			rightButton.onClick.AddListener(() => { isMoveAutoRight = !isMoveAutoRight; });
		}

		void Update()
		{
			// The flags are independent, so forward and back together cancel out. The flags
			// persist while the object is inactive, though Update does not run then.
			if (isMoveAutoForward) Move(Vector3.forward);
			if (isMoveAutoBack) Move(Vector3.back);
			if (isMoveAutoLeft) Move(Vector3.left);
			if (isMoveAutoRight) Move(Vector3.right);
		}

		void Move(Vector3 dir)
		{
			// Speed scales with frame time: slider 0.5 at 0.02 s per frame gives 0.1 units per
			// frame.
			float speed = speedSlider.value * 10 * Time.deltaTime;
			testGpsManager.Move(dir.normalized * speed);
		}
	}
}
