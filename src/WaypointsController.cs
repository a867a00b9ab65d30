/*
 * Holds waypoint, spawn path and color settings and runs a per-frame countdown that leads to point
 * recalculation. Start launches a coroutine that logs an error and then waits a tenth of a second.
 * Update lowers lastPointCheckTime by each frame's time, and RecalculatePoints and
 * RefreshWaypoints each only log an error.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

/// <summary>
/// Контроллер поинтов.
/// </summary>
public class WaypointsController : MonoBehaviour
{
    private int teamId = 0;
    private float lastPointCheckTime = float.MaxValue;
    private float pointCheckDelay = 1f;
    public int maxPointIndex = 1;
    public bool stopStartPoint = true;

    [SerializeField] private GameObject waysPathObject;
    [SerializeField] private List<GameObject> pointsWays;
    [SerializeField] private GameObject[] spawnWays;

    [SerializeField] private int maxPlayerLevel;

    private int currentPointIndex;
    private int lastCapturedPoint;
    private int iterator;

    [SerializeField] private Color[] colors;

    public GameObject pointForChange;

    [UsedImplicitly]
    private void Start()
    {
        StartCoroutine(WaitingPlayerDataCoroutine());
    }

    System.Collections.IEnumerator WaitingPlayerDataCoroutine()
    {
        Debug.LogError("REMOVED");
        yield return new WaitForSeconds(0.1f);
    }

    private void Update()
    {
        lastPointCheckTime -= Time.deltaTime;
        // The timer starts at float.MaxValue, so recalculation waits until something lowers it
        // below zero.
        if (lastPointCheckTime < 0f)
        {
            RecalculatePoints();
        }
    }

    private void RecalculatePoints()
    {
        Debug.LogError("REMOVED");
    }

    [UsedImplicitly]
    private void RefreshWaypoints()
    {
        Debug.LogError("REMOVED");
    }
}
