// Stand-in for the Online Maps plugin (OnlineMaps): the map component's centre, zoom and markers are kept; no map is drawn.
using System.Collections.Generic;
using UnityEngine;

public class OnlineMaps : MonoBehaviour {
    readonly List<Vector2> markers = new List<Vector2>();
    double longitude, latitude;

    public int zoom { get; set; } = 3;

    public void SetPosition(double lng, double lat) {
        longitude = lng;
        latitude = lat;
    }

    public void AddMarker(Vector2 markerPosition, Texture2D markerTexture, string markerLabel) {
        markers.Add(markerPosition);
    }
}
