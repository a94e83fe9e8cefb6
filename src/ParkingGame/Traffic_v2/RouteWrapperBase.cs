/*
 * Abstract route-following component attached to a traffic car, which it caches in Awake.
 * Subclasses supply the path itself: current and next points, route setup, road-end and disable
 * handling, and the turn at a crossroad. The base keeps the last crossing and the chosen crossroad
 * direction, and RemoveFromCrossroad clears both when the car leaves. The virtual group,
 * connection and light queries default to empty answers: 0, null or false.
 */
using ParkingGame.Gameplay;
using ParkingGame.TrafficCommon;
using UnityEngine;

namespace ParkingGame.Traffic_v2
{
    [RequireComponent(typeof(TrafficCarBehaviour))]
    public abstract class RouteWrapperBase : MonoBehaviour
    {
        //CROSSROAD
        public TrafficCrossing lastCrossing;
        [HideInInspector] public int currentGroupOnPath;

        protected TrafficCarBehaviour car;

        public GameObject currentGroupObject;

        /// <summary>
        /// -1 is the value restored when the car leaves a crossing.
        /// </summary>
        public int nextCrossroadDirection = -1;

        public abstract TrafficPointData GetCurrentPoint();

        public abstract TrafficPointData GetNextPoint();

        public abstract void InitRoute(TrafficPointData pointData, TrafficLineGroup currentGroup = null);

        public abstract bool HasNextPoint();

        public abstract void NoticeRoadEnd();

        public abstract void OnDisableVehicle();

        public abstract void SetTriggeredStartEvent();

        public abstract Direction GetCrossroadDirection(CrossroadSide nextSide);

        /// <summary>
        /// Subclasses that override Awake must call this, or car stays null.
        /// </summary>
        protected virtual void Awake()
        {
            car = GetComponent<TrafficCarBehaviour>();
        }

        public virtual int GetNextCrossroadDirection(System.Collections.Generic.List<GroupConnection> list)
        {
            return 0;
        }

        public void RemoveFromCrossroad(TrafficCrossing crossing)
        {
            // Acts only for the crossing this car registered and only while the car still reports
            // being on a crossroad, so repeated or unrelated calls do nothing.
            if (lastCrossing != null && lastCrossing == crossing && car.OnCrossroad)
            {
                nextCrossroadDirection = -1;
                car.CarTurnDirection = Direction.None;
                lastCrossing.RemoveCarFromCrossRoad(car);
                lastCrossing = null;
            }
        }

        public virtual System.Collections.Generic.List<GroupConnection> GetNextGroups()
        {
            return null;
        }

        public virtual bool HasNextGroup()
        {
            return false;
        }

        public virtual bool HasGreenLight()
        {
            return false;
        }
    }
}
