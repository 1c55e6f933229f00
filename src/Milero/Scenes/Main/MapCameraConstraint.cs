using UnityEngine;

namespace Obtanix.Milero.Scenes.Main
{
    /// <summary>
    /// Keeps a top-down orthographic camera over the map: its size stays between the given minimum
    /// and what fits inside the area, and its view stays inside the area (x on x, y on world z).
    /// </summary>
    public class MapCameraConstraint : IMapCameraConstraint
    {
        private readonly float minOrthographicSize;

        private readonly Rect area;

        public MapCameraConstraint(float minOrthographicSize, Rect area)
        {
            this.minOrthographicSize = minOrthographicSize;
            this.area = area;
        }

        public void LimitCameraOrthographicSize(Camera camera)
        {
            var max = Mathf.Max(minOrthographicSize, Mathf.Min(area.height / 2f, area.width / 2f / camera.aspect));
            camera.orthographicSize = Mathf.Clamp(camera.orthographicSize, minOrthographicSize, max);
        }

        public void LimitPosition(Camera camera)
        {
            var halfHeight = camera.orthographicSize;
            var halfWidth = halfHeight * camera.aspect;
            var position = camera.transform.position;
            position.x = Limit(position.x, area.xMin + halfWidth, area.xMax - halfWidth);
            position.z = Limit(position.z, area.yMin + halfHeight, area.yMax - halfHeight);
            camera.transform.position = position;
        }

        private static float Limit(float value, float min, float max)
        {
            // A view wider than the area is centred on it.
            return min > max ? (min + max) / 2f : Mathf.Clamp(value, min, max);
        }
    }
}
