/*
 * Models a work route that owns its activities and instances. The constructor creates both as
 * empty observable lists rather than leaving them null. Every setter, including the overridden Id,
 * Name, AlternativeId and selection flag, goes through SetProperty. UncomplitedInstances and
 * ComplitedInstances filter on IsComplited on every read and return new lists, so editing those
 * lists leaves WorkrouteInstances unchanged. SortInstances first stores each instance's distance
 * from a given point, then orders the list. Equality and ordering use the Id only.
 */
using MidaTo.Shared.Models.Projects;
using System;
using System.Linq;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.WorkRoutes
{
    public class Workroute : BaseINamed, IEquatable<Workroute>
    {
        UserPermission lastCompletedBy;
        DateTime? lastCompleted;
        ObservableList<WorkrouteActivity> activities;
        bool hasGps;
        bool hasOptionalSubmittalView;

        ObservableList<WorkrouteInstance> workrouteInstances;
        int doneId;
        public override string AlternativeId { get => alternativeId; set => SetProperty(ref alternativeId, value); }
        public override int Id { get => id; set => SetProperty(ref id, value); }
        public override string Name { get => name; set => SetProperty(ref name, value); }
        public override bool LogicAttributeIsSelected { get => logicSelected; set => SetProperty(ref logicSelected, value); }

        public UserPermission LastCompletedBy
        {
            get { return lastCompletedBy; }
            set { SetProperty(ref lastCompletedBy, value); }
        }
        public DateTime? LastCompleted
        {
            get { return lastCompleted; }
            set { SetProperty(ref lastCompleted, value); }
        }



        public ObservableList<WorkrouteInstance> WorkrouteInstances
        {
            get { return workrouteInstances; }
            set { SetProperty(ref workrouteInstances, value); }
        }

        public List<WorkrouteInstance> UncomplitedInstances
        {
            get
            {
                return workrouteInstances.Where(x => x.IsComplited == false).ToList();
            }
        }

        public List<WorkrouteInstance> ComplitedInstances
        {
            get
            {
                return workrouteInstances.Where(x => x.IsComplited).ToList();
            }
        }

        public bool HasGps
        {
            get { return hasGps; }
            set { SetProperty(ref hasGps, value); }
        }

        public bool HasOptionalSubmittalView
        {
            get { return hasOptionalSubmittalView; }
            set { SetProperty(ref hasOptionalSubmittalView, value); }
        }

        public ObservableList<WorkrouteActivity> Activities
        {
            get
            {
                // If Activities is set to null, the next read creates and returns a new empty
                // list, so readers never see null.
                if (activities == null)
                {
                    activities = new ObservableList<WorkrouteActivity>();
                }
                return activities;
            }
            set { SetProperty(ref activities, value); }
        }

        public bool ShowGpsAction
        {
            get
            {
                if (workrouteInstances == null)
                {
                    return false;
                }

                // True when at least one instance has coordinates. An empty or null list gives
                // false.
                return workrouteInstances.Any(x => x.GeoCoordinate != null);
            }
        }

        public int DoneId
        {
            get { return doneId; }
            set { SetProperty(ref doneId, value); }
        }

        public Workroute()
        {
            activities = new ObservableList<WorkrouteActivity>();
            workrouteInstances = new ObservableList<WorkrouteInstance>();
        }

        public void SortInstances(bool byGps, LocationPoint currentPoint)
        {
            // Only instances with a GeoCoordinate get a new Distance; the others keep their old
            // value. currentPoint is read only for those instances, so it must be non-null if any
            // instance has coordinates.
            for (int index = 0; index < workrouteInstances.Count; index++)
            {
                if (workrouteInstances[index].GeoCoordinate != null)
                {
                    workrouteInstances[index].Distance = MathHelper.Distance(currentPoint.Lat, currentPoint.Lon, workrouteInstances[index].GeoCoordinate.Lat, workrouteInstances[index].GeoCoordinate.Lon);
                }
            }

            if (byGps)
            {
                // With byGps, WorkrouteInstanceComparer sets the order. Otherwise the
                // parameterless Sort is used.
                workrouteInstances.Sort(new WorkrouteInstanceComparer());
            }
            else
            {
                workrouteInstances.Sort();
            }
        }

        /// <summary>
        /// Comparing with null returns -1, so this route is placed before null. Otherwise Ids
        /// decide: Id 3 against Id 7 gives a negative result.
        /// </summary>
        public override int CompareTo(INamed other)
        {
            if (other == null)
            {
                return -1;
            }
            return Id.CompareTo(other.Id);
        }

        /// <summary>
        /// Two routes with the same id are equal even if their names, activities or instances
        /// differ.
        /// </summary>
        public bool Equals(Workroute other)
        {
            if (other == null)
            {
                return false;
            }

            if (!id.Equals(other.id))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the same Id-only rule to any INamed, so a route and another INamed type with the
        /// same Id compare equal.
        /// </summary>
        public override bool Equals(INamed other)
        {
            if (other == null)
            {
                return false;
            }

            if (!id.Equals(other.Id))
            {
                return false;
            }

            return true;
        }
    }
}
