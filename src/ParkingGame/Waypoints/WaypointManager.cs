/*
 * Tracks the level's waypoints as one ordered route, decides which waypoint is active, and fades
 * their visuals so the active waypoint and the two after it stand out. Waypoints register on Start
 * and are kept sorted by Index. Their WaypointVisited events feed HandleWaypointWaypointVisited,
 * which advances ActiveWaypointIndex only for the active waypoint. On level load the manager
 * resets visited flags, builds a default group if none registered, and highlights the first set.
 * For OrderedAllowSkipping groups it also runs CheckForSkipping every frame.
 */
using ParkingGame.Gameplay;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

namespace ParkingGame.Waypoints
{
    public class WaypointManager : MonoBehaviour
    {
        #region VARIABLES

        private static WaypointManager instance;

        public float waypointAppearanceTime = 0.5f;

        private Waypoint _activeWaypoint;

        public Color activeWaypointColor = Color.green;

        public Action allWaypointsVisited;
        
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Found lazily with FindObjectOfType and cleared in OnDestroy, so a later lookup can find
        /// a new manager. Returns null when none exists in the scene.
        /// </summary>
        public static WaypointManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (WaypointManager)FindObjectOfType(typeof(WaypointManager));
                }
                return instance;
            }
        }

        public List<Waypoint> Waypoints { get; private set; }

        /// <summary>
        /// Position in the sorted Waypoints list, yet it is compared with Waypoint.Index and used
        /// to look waypoints up by Index, so the two agree only when indices run 0 to Count-1. It
        /// equals Count once every waypoint is visited.
        /// </summary>
        public int ActiveWaypointIndex { get; private set; }
        
        public Waypoint ActiveWaypoint
        {
            get
            {
                return _activeWaypoint;
            }

            private set
            {
                _activeWaypoint = value;
                if (_activeWaypoint != null)
                    _activeWaypoint.OnBecameActive();
            }
        }

        public WaypointGroup WaypointGroup { get; private set; }
        public bool VisitedAll { get; private set; }

        public int Count
        {
            get
            {
            	return Waypoints.Count;
            }
        }
        #endregion

        #region UNITY EVENT FUNCTIONS
        private void Awake()
        {
            Waypoints = new List<Waypoint>();
            // An empty route counts as complete; RegisterClient clears this flag when the first
            // waypoint registers.
            VisitedAll = true;
        }

        private void Start()
        {
        	if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded += HandleLevelManagerInstanceLevelLoaded;
			}
        }
        
        private void OnDestroy()
        {
        	if (GameManager.Instance != null)
			{
				GameManager.Instance.LevelLoaded -= HandleLevelManagerInstanceLevelLoaded;
			}
        	
        	WaypointVisited = null;
        	
        	instance = null;
        }
        #endregion

        #region WAYPOINT SYSTEM
        
        private void HandleLevelManagerInstanceLevelLoaded()
        {
        	// A level with waypoints but no registered group gets a generated one, with its ID
        	// taken from the first waypoint's Group. Its visitMode defaults to OrderedRequireAll,
        	// so no skip check starts.
        	if (Waypoints.Count > 0)
        	{
        		if (WaypointGroup == null)
	            {
	                var obj = new GameObject("WaypointGroup");
	                WaypointGroup = obj.AddComponent<WaypointGroup>();
	                WaypointGroup.ID = Waypoints[0].Group;
	                WaypointGroup.elementPath = "Waypoint/WaypointGroup";
	            }
        	}
            
            // Every load restarts the route at the first waypoint, even if a previous attempt was
            // partly done.
            Instance.VisitedAll = Waypoints.Count == 0 ? true : false;
            foreach (var wp in Waypoints)
            {
                wp.IsVisited = false;
            }

            Instance.ActiveWaypointIndex = 0;

			if(Waypoints.Count > 0)
				Instance.ActiveWaypoint = Waypoints[Instance.ActiveWaypointIndex];

			MarkActiveWaypoint();
			InitVisitMode();
        }
        
        private void InitVisitMode()
        {
        	if(WaypointGroup != null)
		    {
		        switch(WaypointGroup.visitMode)
		        {
		        	case WaypointGroup.VisitMode.OrderedAllowSkipping:
		        		StopCoroutine("CheckForSkipping");
		        		StartCoroutine("CheckForSkipping");
		        		break;
		        }
		    }
        }

        /// <summary>
        /// Runs once per frame while waypoints remain. A skip is detected when the distance to the
        /// active waypoint grows by more than 0.01 since the last frame while the distance to the
        /// next one shrinks by more than 0.01; for example, active 10 to 10.5 and next 20 to 19.5.
        /// The active waypoint is then passed with drivenThrough false. With no next waypoint,
        /// moving away from the last one is enough to complete it.
        /// </summary>
        private IEnumerator CheckForSkipping()
        {
        	var playerObj = GameManager.Instance.Vehicle;
            float dist = 0;
            float prevDist = 0;
            float prevNextDist;
            float nextDist = 0;
            var activePoint = ActiveWaypoint;
            prevDist = dist = Vector3.Distance(playerObj.transform.position, activePoint.transform.position);
            prevNextDist = 0;
            nextDist = 0;
            Waypoint nextPoint = null;
            if(Waypoints.Count > Instance.ActiveWaypointIndex+1)
            {
                nextPoint = Waypoints[Instance.ActiveWaypointIndex+1];
            }
            if(nextPoint != null)
            {
                nextDist = Vector3.Distance(playerObj.transform.position, nextPoint.transform.position);
                prevNextDist = nextDist;
            }

            while (!VisitedAll && playerObj != null)
            {
                dist = Vector3.Distance(playerObj.transform.position, Instance.ActiveWaypoint.transform.position);
                // When a drive-through or skip has changed the active waypoint, both distances are
                // rebased so the new pair is not judged against readings taken for the old one.
                if(activePoint != Instance.ActiveWaypoint)
                {
                    activePoint = Instance.ActiveWaypoint;
                    nextPoint = null;
                    if(Waypoints.Count > Instance.ActiveWaypointIndex+1)
                    {
                        nextPoint = Waypoints[Instance.ActiveWaypointIndex+1];
                    }
                    prevDist = dist;
                    if(nextPoint != null)
                        prevNextDist = Vector3.Distance(playerObj.transform.position, nextPoint.transform.position);
                }
                
                if (dist-prevDist > 0.01f)
                {
                    if(nextPoint != null)
                    {
                        nextDist = Vector3.Distance(playerObj.transform.position, nextPoint.transform.position);
                        if (nextDist-prevNextDist < -0.01f)
                        {
                            HandleWaypointWaypointVisited(Instance.ActiveWaypoint, false);
                            
                            if(Waypoints.Count > Instance.ActiveWaypointIndex+1)
                            {
                                nextPoint = Waypoints[Instance.ActiveWaypointIndex+1];
                            }
                            
                            nextDist = Vector3.Distance(playerObj.transform.position, nextPoint.transform.position);
                            dist = Vector3.Distance(playerObj.transform.position, Instance.ActiveWaypoint.transform.position);
                        }
                        prevNextDist = nextDist;
                    }else
                    {
                        HandleWaypointWaypointVisited(Instance.ActiveWaypoint, false);
                        
                        if(Waypoints.Count > Instance.ActiveWaypointIndex+1)
                        {
                            nextPoint = Waypoints[Instance.ActiveWaypointIndex+1];
                        }
                    }
                }

                prevDist = dist;
                
                yield return null;
            }
        }

        /// <summary>
        /// Slot 0 of the active set goes to full visibility in activeWaypointColor, slot 1 to 0.25
        /// and slot 2 to 0.1, both in their default colours. Empty slots are skipped. Waypoints
        /// with a visual fade over waypointAppearanceTime, and the others get SetActive directly.
        /// </summary>
        private void MarkActiveWaypoint()
        {
        	var activeSet = GetNextWaypointsSet(Instance.ActiveWaypointIndex);
			if(activeSet != null)
			{
        		for(int i = 0; i < activeSet.Length; i++)
        		{
        			if(activeSet[i] != null)
        			{
		        		if(activeSet[i].waypointVisualInstance != null)
		        		{
		        			if(i == 0)
		        			{
		        				StartCoroutine(AnimateWaypointVisibility(activeSet[i], 1f, activeWaypointColor, waypointAppearanceTime));
							}else if(i == 1)
							{
        						StartCoroutine(AnimateWaypointVisibility(activeSet[i], 0.25f, activeSet[i].waypointVisualInstance.DefaultColor, waypointAppearanceTime));
							}
							else if(i >= 2)
							{
        						StartCoroutine(AnimateWaypointVisibility(activeSet[i], 0.1f, activeSet[i].waypointVisualInstance.DefaultColor, waypointAppearanceTime));
							}
						}else
						{
							if(i == 0)
		        			{
		        				activeSet[i].SetActive(1f);
							}else if(i == 1)
							{
        						activeSet[i].SetActive(0.25f);
							}
							else if(i >= 2)
							{
        						activeSet[i].SetActive(0.1f);
							}
						}
					}
	        	}
	        }else
	        {
	        	Debug.Log("Visual is empty");
	        }
        }
        
        /// <summary>
        /// Uses real time, so fades run while the game is paused or timeScale is 0. Each frame
        /// lerps from the current value, not the start, which gives an eased approach. Once elapsed
        /// reaches animationTime the factor clamps to 1 and the value lands exactly on the target;
        /// with 0.5 s, at 0.25 s the value moves halfway from wherever it is.
        /// </summary>
        private IEnumerator AnimateWaypointVisibility(Waypoint waypoint, float targetVisibility, Color col, float animationTime)
        {
        	float startTime = Time.realtimeSinceStartup;
        	float elapsed = 0f;
        	
        	while(elapsed < animationTime)
        	{
        		elapsed = Time.realtimeSinceStartup - startTime;
        		float visibility = Mathf.Lerp(waypoint.waypointVisualInstance.Visibility, targetVisibility, elapsed/animationTime);
        		waypoint.SetActive(visibility);
        		waypoint.waypointVisualInstance.Color = Color.Lerp(waypoint.waypointVisualInstance.Color, col, elapsed/animationTime);
        		yield return null;
        	}
        }

        /// <summary>
        /// Returns three slots for Index values startingIndex to startingIndex+2, each null when no
        /// waypoint has that Index. It returns null overall when no group is registered. With
        /// duplicate indices, the waypoint later in the list wins the slot.
        /// </summary>
        private Waypoint[] GetNextWaypointsSet(int startingIndex)
        {
            if (WaypointGroup != null)
            {
                Waypoint[] wapointsSet = new Waypoint[3];

                foreach (Waypoint wp in Waypoints)
                {
                    for (int i = startingIndex; i < startingIndex + wapointsSet.Length; i++)
                    {
                        if (wp.Index == i)
                        {
                            wapointsSet[i - startingIndex] = wp;
                        }
                    }
                }

                return wapointsSet;
            }else
            	return null;
        }
        
        public void RegisterClient(Waypoint waypoint)
        {
            Waypoints.Add(waypoint);
            // Sorting on every add keeps list order matching Index regardless of the order in
            // which waypoints start.
            Waypoints.Sort((Waypoint x, Waypoint y) => x.Index.CompareTo(y.Index));
            waypoint.IsVisited = false;
            VisitedAll = false;
            // In edit mode the waypoint is only tracked; visit events are wired in play mode
            // alone.
            if(!Application.isPlaying)
            {
                return;
            }
            waypoint.WaypointVisited += HandleWaypointWaypointVisited;
        }

        public void RemoveClient(Waypoint waypoint)
        {
            Waypoints.Remove(waypoint);
            waypoint.WaypointVisited -= HandleWaypointWaypointVisited;
        }

        public void RegisterGroup(WaypointGroup group)
        {
            WaypointGroup = group;
        }

        public void RemoveGroup(WaypointGroup group)
        {
            if (WaypointGroup == group)
            {
                WaypointGroup = null;
            }
        }

        /// <summary>
        /// Rebuilds progress from each waypoint's IsVisited: the first unvisited waypoint becomes
        /// active. When all are visited, the index becomes Count and ActiveWaypoint is left
        /// unchanged. Visible waypoints outside the new three-slot set fade to zero, hidden ones
        /// are switched off at once, and then the set is highlighted again.
        /// </summary>
        public void WaypointStateChanged(Waypoint waypoint)
        {
            VisitedAll = true;
            ActiveWaypointIndex = (Waypoints.Count);

            int i;
            for (i = 0; i < Waypoints.Count; i++)
            {
                VisitedAll &= Waypoints[i].IsVisited;

                if (!Waypoints[i].IsVisited)
                {
                    ActiveWaypointIndex = i;
                    break;
                }
            }

            if(ActiveWaypointIndex < Waypoints.Count)
            	ActiveWaypoint = Waypoints[ActiveWaypointIndex];
            
            // Stops every coroutine on this manager, the skip check included, so earlier fades
            // cannot fight the new ones.
            StopAllCoroutines();
            
            var activeSet = GetNextWaypointsSet(ActiveWaypointIndex) ?? new Waypoint[0];
            
            for(i = 0; i < Waypoints.Count; i++)
            {
            	if(Waypoints[i].waypointVisualInstance != null && Waypoints[i].waypointVisualInstance.Visibility > 0f)
            	{
            		if(Array.Exists(activeSet, x => x == Waypoints[i]) == false)
            			StartCoroutine(AnimateWaypointVisibility(Waypoints[i], 0, Waypoints[i].waypointVisualInstance.DefaultColor, waypointAppearanceTime));
            	}else
            	{
            		if(Array.Exists(activeSet, x => x == Waypoints[i]) == false)
            			Waypoints[i].SetActive(0);
            	}
            }
            
            MarkActiveWaypoint();
        }

        /// <summary>
        /// This overload is the handler attached to every waypoint's event, so visits from trigger
        /// entry report drivenThrough true.
        /// </summary>
        private void HandleWaypointWaypointVisited(Waypoint waypoint)
        {
            HandleWaypointWaypointVisited(waypoint, true);
        }
        /// <summary>
        /// drivenThrough is true for a drive-through and false for a skip detected by distance.
        /// </summary>
        private void HandleWaypointWaypointVisited(Waypoint waypoint, bool drivenThrough)
        {
            // Out-of-order visits are ignored: only the waypoint whose Index matches the active
            // index counts, and nothing counts once the route is complete.
            if (Instance.ActiveWaypointIndex != waypoint.Index || VisitedAll)
            {
                return;
            }
            Instance.ActiveWaypointIndex += 1;
            // After the last waypoint the index reaches Count, while ActiveWaypoint stays on the
            // waypoint just visited.
            if (Instance.ActiveWaypointIndex < Instance.Waypoints.Count)
            {
                Instance.ActiveWaypoint = Instance.Waypoints[Instance.ActiveWaypointIndex];
            }
            waypoint.IsVisited = true;
            VisitedAll = true;
            foreach (var wp in Waypoints)
            {
                VisitedAll &= wp.IsVisited;
            }
            
            
            if(waypoint.waypointVisualInstance != null)
            {
            	// Fades the visited waypoint out while tinting it toward half-transparent yellow.
            	StartCoroutine(AnimateWaypointVisibility(waypoint, 0, new Color(1f, 1f, 0f, 0.5f), waypointAppearanceTime));
            }
            MarkActiveWaypoint();
            // Listeners hear about this visit before allWaypointsVisited fires.
            OnWaypointVisited(waypoint, drivenThrough);
            
            if(VisitedAll)
            {
            	if(allWaypointsVisited != null)
            		allWaypointsVisited();
            }
        }

		public event Action<Waypoint, bool> WaypointVisited;
		
		void OnWaypointVisited (Waypoint waypoint, bool drivenThrough)
		{
			if (WaypointVisited != null)
				WaypointVisited (waypoint, drivenThrough);
		}
        #endregion
    }
}
