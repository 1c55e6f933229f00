/*
 * While the GPS location type is OutOfArea, shows the closer end town of the current road section
 * and the distance between the player and the GPS position, refreshed about once a second. In any
 * other state the panel's root is hidden.
 */
using Obtanix.Milero.Entities;
using UnityEngine;
using UnityEngine.UI;

namespace Obtanix.Milero.Scenes.Main
{
    public class OutOfAreaPanel : MonoBehaviour
    {
        /// <summary>
        /// Arguments are {0} the town name, {1} whole kilometres and {2} the remaining metres; the
        /// metre-only format takes just the name and the metres.
        /// </summary>
        private const string KiloMeterTextFormat = @"{0}まであと{1}kmと{2}mです。";
        private const string MeterTextFormat = @"{0}まであと{1}mです。";

        [SerializeField]
        private GameObject root;

        [SerializeField]
        private Text text;

        private float updateTimer;

        private void Update()
        {
            if (ViewTransitter.CurrentGpsLocationType.Value == GpsLocationType.OutOfArea)
            {
                if (!root.activeSelf)
                {
                    root.SetActive(true);
                    UpdateCore();
                }
                // The text refreshes at once when the root appears, then each time the accumulated
                // time exceeds one second. Leaving the area does not reset the timer.
                if (updateTimer > 1f)
                {
                    UpdateCore();
                    updateTimer = 0f;
                }
                updateTimer += Time.deltaTime;
            }
            else
            {
                if (root.activeSelf)
                {
                    root.SetActive(false);
                }
            }
        }

        private void OnEnable()
        {
            UpdateCore();
        }

        private void UpdateCore()
        {
            var distance = Vector3.Distance(MainScene.Instance.Player.Position, GPS.CurrentWorldPosition);
            // The cast applies before the division, so 2345.6 gives 2 km and (int)(2345.6 − 2000)
            // = 345 m. Below 1000 only the metre format is used.
            var needKiloMeter = (int)distance / 1000;
            var needMeter = (int)(distance - needKiloMeter * 1000);
            var pointName = GetClosestPointName();

            if (needKiloMeter > 0)
            {
                text.text = string.Format(KiloMeterTextFormat, pointName, needKiloMeter, needMeter);
            }
            else
            {
                text.text = string.Format(MeterTextFormat, pointName, needMeter);
            }
        }

        private string GetClosestPointName()
        {
            var section = RoadSectionManager.Instance.CurrentSection;
            PostTown from = section.From;
            PostTown to = section.To;

            var fromDistance = Vector3.Distance(GPS.CurrentWorldPosition, GpsInfo.GetWorldPosition(from.Location));
            var toDistance = Vector3.Distance(GPS.CurrentWorldPosition, GpsInfo.GetWorldPosition(to.Location));

            // On a tie the To town is chosen.
            return fromDistance < toDistance ? from.Name : to.Name;
        }
    }
}
