/*
 * Draws a short world-space trail behind the arrow with a LineRenderer. It samples the arrow
 * position at fixed intervals into a list of at most maxLinePoints, dropping the oldest point once
 * the list is full. After StopShowingLine it removes the oldest point each interval, so the trail
 * shrinks away.
 */
using Gameplay;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay.Player
{
    public class ArrowSmudge : MonoBehaviour
    {
        public float startRegisteringPointsAfter = 0.2f;
        public float registerLinePointDuration = 0.05f;
        public int maxLinePoints = 10;

        private LineRenderer lineRenderer;
        private List<Vector3> lineRendererPositions;
        private float lastPointRegisteredTime;
        private bool disposing;

        void Awake()
        {
            lineRenderer = GetComponent<LineRenderer>();
            lineRenderer.useWorldSpace = true;
            lineRenderer.SetVertexCount(0);
            lineRendererPositions = new List<Vector3>();
            // Pushes the first sample back: with the defaults it is taken about 0.25 s after
            // wake-up, the 0.2 delay plus the 0.05 interval.
            lastPointRegisteredTime = Time.time + startRegisteringPointsAfter;
        }

        void FixedUpdate()
        {
            // This is checked in FixedUpdate, so samples land on the first fixed step past each
            // interval; with 10 points at 0.05 s the trail spans roughly half a second.
            if (Time.time > lastPointRegisteredTime + registerLinePointDuration)
            {
                lastPointRegisteredTime = Time.time;

                if (!disposing)
                {
                    if (lineRendererPositions.Count < maxLinePoints)
                    {
                        lineRendererPositions.Add(Vector3.zero);
                        lineRenderer.SetVertexCount(lineRendererPositions.Count);
                    }
                    else
                    {
                        // When the list is full, every point moves one slot toward the front,
                        // discarding the oldest, and the last slot is then overwritten with the
                        // current position.
                        ShiftLineVertexes();
                    }
                    int lastIndex = lineRendererPositions.Count - 1;
                    lineRendererPositions[lastIndex] = this.transform.position;
                    lineRenderer.SetPosition(lastIndex, this.transform.position);
                }
                else
                {
                    if (lineRendererPositions.Count > 0)
                    {
                        lineRendererPositions.RemoveAt(0);
                        JustUpdateVertexesPositions();
                    }
                }
            }
        }

        private void ShiftLineVertexes()
        {
            for (int i = 0; i < lineRendererPositions.Count - 1; ++i)
            {
                lineRendererPositions[i] = lineRendererPositions[i + 1];
                lineRenderer.SetPosition(i, lineRendererPositions[i]);
            }
        }

        private void JustUpdateVertexesPositions()
        {
            for (int i = 0; i < lineRendererPositions.Count; ++i)
            {
                lineRenderer.SetPosition(i, lineRendererPositions[i]);
            }
        }

        public void StopShowingLine()
        {
            this.disposing = true;
        }
    }
}
