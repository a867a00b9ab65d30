using System;
using UnityEngine;

/// <summary>
/// Keeps the camera over the level: a set of polygons in the ground (XZ) plane, one of them
/// active, that the camera's position must stay inside. The default polygon is active unless an
/// island asks for its own.
/// </summary>
public class CameraConstrain : MonoBehaviour
{
    [Serializable]
    public class Polygon
    {
        public string Id;

        /// <summary>
        /// Corners in order around the polygon; only x and z are used.
        /// </summary>
        public Vector3[] Points;
    }

    [SerializeField]
    private Polygon[] polygons = new Polygon[0];

    [SerializeField]
    private string defaultPolygonId;

    private Polygon activePolygon;

    public static CameraConstrain Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        SetDefaultPolygon();
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// An unknown id leaves no polygon active, so the camera is not constrained.
    /// </summary>
    public void SetActivePolygon(string polygonId)
    {
        activePolygon = Array.Find(polygons, polygon => polygon.Id == polygonId);
    }

    public void SetDefaultPolygon()
    {
        SetActivePolygon(defaultPolygonId);
    }

    /// <summary>
    /// True when the point is inside the active polygon (in XZ), or when no polygon is active.
    /// </summary>
    public bool IsPointBelongPolygon(Vector3 point)
    {
        if (activePolygon == null || activePolygon.Points == null || activePolygon.Points.Length < 3)
        {
            return true;
        }

        var points = activePolygon.Points;
        var inside = false;
        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
        {
            if ((points[i].z > point.z) != (points[j].z > point.z) &&
                point.x < (points[j].x - points[i].x) * (point.z - points[i].z) / (points[j].z - points[i].z) + points[i].x)
            {
                inside = !inside;
            }
        }

        return inside;
    }

    /// <summary>
    /// Where the line from the active polygon's centre to the point crosses the polygon's edge (the
    /// crossing nearest the point), keeping the point's height; the point itself when there is no
    /// crossing or no active polygon.
    /// </summary>
    public Vector3 GetPolygonIntersectionPoint(Vector3 point)
    {
        if (activePolygon == null || activePolygon.Points == null || activePolygon.Points.Length < 3)
        {
            return point;
        }

        var points = activePolygon.Points;
        var center = Vector3.zero;
        foreach (var corner in points)
        {
            center += corner;
        }
        center /= points.Length;

        var result = point;
        var bestFraction = -1f;
        for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
        {
            float fraction;
            if (SegmentsCross(center, point, points[j], points[i], out fraction) && fraction > bestFraction)
            {
                bestFraction = fraction;
                result = new Vector3(center.x + (point.x - center.x) * fraction, point.y, center.z + (point.z - center.z) * fraction);
            }
        }

        return result;
    }

    /// <summary>
    /// Whether segment a-b crosses segment c-d in XZ; fraction is how far along a-b the crossing
    /// is (0 at a, 1 at b).
    /// </summary>
    private static bool SegmentsCross(Vector3 a, Vector3 b, Vector3 c, Vector3 d, out float fraction)
    {
        fraction = 0f;
        float abX = b.x - a.x, abZ = b.z - a.z, cdX = d.x - c.x, cdZ = d.z - c.z;
        float denominator = abX * cdZ - abZ * cdX;
        if (Mathf.Abs(denominator) < Mathf.Epsilon)
        {
            return false;
        }

        float acX = c.x - a.x, acZ = c.z - a.z;
        fraction = (acX * cdZ - acZ * cdX) / denominator;
        float along = (acX * abZ - acZ * abX) / denominator;
        return fraction >= 0f && fraction <= 1f && along >= 0f && along <= 1f;
    }
}
