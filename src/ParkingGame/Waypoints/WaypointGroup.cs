/*
 * Level element that carries the settings shared by a run of waypoints: an ID, whether the route
 * is closed, how many waypoints to show ahead, and the visit mode. It registers itself with
 * WaypointManager on Start and unregisters on destroy. On level load the manager reads visitMode
 * to decide whether to start skip detection. All four settings are persisted through
 * elementParameters, and each is optional on load.
 */
using ParkingGame.Levels;
using UnityEngine;
using System.Collections.Generic;

namespace ParkingGame.Waypoints
{
	public class WaypointGroup : LevelElement
	{
		/// <summary>
		/// OrderedAllowSkipping makes the manager start a distance-based skip check.
		/// OrderedRequireAll, the default value of a new group, starts nothing extra, so every
		/// waypoint must be driven through.
		/// </summary>
		public enum VisitMode
		{
			OrderedRequireAll,
			OrderedAllowSkipping
		}
		
		public VisitMode visitMode;
		
        [SerializeField]
        private int id = -1;

        public int showWaypointsAhead = 2;
		
        [SerializeField]
        [HideInInspector]
        private List<Waypoint> points;

        [HideInInspector]
        public bool isClosed = false;

        #region PROPERTIES
        public int ID
        {
        	get
        	{
        		return id;
        	}
        	set
        	{
        		id = value;
        	}
        }
        public List<Waypoint> Points
        {
            get
            {
                return points;
            }
            set
            {
                points = value;
            }
        }

        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            set
            {
                isClosed = value;
            }
        }

        public Vector3 Center
        {
            get
            {
                return transform.position;
            }
        }

        #endregion

        #region RUNTIME

        private void Start()
        {
            // The manager keeps only one group, so the last group to start replaces any earlier
            // one.
            WaypointManager.Instance.RegisterGroup(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (WaypointManager.Instance != null)
            {
                // The manager clears its group only if this is still the registered one.
                WaypointManager.Instance.RemoveGroup(this);
            }
        }
        
        #endregion
        
        protected override void ElementParametersLoaded()
		{
			base.ElementParametersLoaded();
			
			if (elementParameters != null)
			{
				object value;
				
				// Each key is optional, so a missing entry keeps the serialized field value.
				if (elementParameters.TryGetValue("groupID", out value))
				{
					ID = (int)value;
				}
				if (elementParameters.TryGetValue("isClosed", out value))
				{
					isClosed = (bool)value;
				}
				if (elementParameters.TryGetValue("showWaypointsAhead", out value))
				{
					showWaypointsAhead = (int)value;
				}
				if (elementParameters.TryGetValue("visitMode", out value))
				{
					visitMode = (VisitMode)value;
				}
			}
		}
		
		protected override void ElementParametersSaving()
		{
			base.ElementParametersSaving();
			if (elementParameters == null)
			{
				elementParameters = new Dictionary<object, object>();
			}
			elementParameters["groupID"] = ID;
			elementParameters["isClosed"] = isClosed;
			elementParameters["showWaypointsAhead"] = showWaypointsAhead;
			elementParameters["visitMode"] = visitMode;
		}
	}
}
