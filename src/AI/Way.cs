/*
 * Serializable waypoint list that hands out points in order. It loops when the first and last
 * entries are the same Transform, and otherwise reverses direction at the end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AI
{
    [System.Serializable]
    public class Way
    {
        [SerializeField] List<Transform> wayPoints;

        int currentIndex;

        bool IsClosed => wayPoints[0] == wayPoints.Last();

        public Transform GetNextWayPoint()
        {
            if (wayPoints.Count - 1 == currentIndex)
            {
                if (IsClosed)
                    currentIndex = 0;
                else
                {
                    // For open points A, B, C the sequence is A, B, C, B, A, B, C and so on. The
                    // serialized list itself is reordered.
                    wayPoints.Reverse();
                    currentIndex = 0;
                }
            }

            return wayPoints[currentIndex++];
        }
    }
}
