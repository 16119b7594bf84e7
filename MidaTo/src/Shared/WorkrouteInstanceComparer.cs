/*
 * Sorts work-route instances by Distance. Null instances come first and instances without a
 * GeoCoordinate come last; two instances that both lack coordinates count as equal.
 */
using MidaTo.Shared.Models.WorkRoutes;
using System;
using System.Collections.Generic;

namespace MidaTo.Shared
{
    public class WorkrouteInstanceComparer : IComparer<WorkrouteInstance>
    {
        public int Compare(WorkrouteInstance x, WorkrouteInstance y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            if (x.GeoCoordinate == null && y.GeoCoordinate == null)
            {
                return 0;
            }

            if (x.GeoCoordinate == null)
            {
                return 1;
            }

            if (y.GeoCoordinate == null)
            {
                return -1;
            }

            // Distance is compared only when both instances have a GeoCoordinate.
            return x.Distance.CompareTo(y.Distance);
        }
    }
}
