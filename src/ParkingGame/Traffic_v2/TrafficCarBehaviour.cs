/*
 * Drives one AI traffic car along a route of points handed out by a RouteWrapperBase on the same
 * object. Update sees to sign stops, sphere-casts for obstacles every few frames, moves the car's
 * projection forward along the route, and places a far look-ahead point and a nearer steering
 * point. FixedUpdate reads the rigidbody speed, picks a target speed from obstacles, road end,
 * curves and the group speed limit, then sets motor and brake torque and steers the front wheels
 * toward the steering point. Route works as a sliding window: points are appended from the wrapper
 * as look-ahead needs them and the passed head is dropped. Init must run first, because both
 * update loops return early until Initialized is set.
 */
using System.Collections.Generic;
using ParkingGame.Gameplay;
using ParkingGame.TrafficCommon;
using ParkingGame.UI;
using UnityEngine;

namespace ParkingGame.Traffic_v2 {
	[SelectionBase]
	public class TrafficCarBehaviour : TrafficClientBase {
		/// <summary>
		/// Looked up with the distance to the nearest obstacle or road end; the wheels brake only
		/// while current speed is at or above the curve's value at that distance and above the
		/// target speed.
		/// </summary>
		public AnimationCurve brakingCurve;

		/// <summary>
		/// Layers that mark a crash in OnCollisionEnter and that the obstacle sphere cast searches.
		/// </summary>
		public LayerMask crashLayer;

		/// <summary>
		/// Indexed directly as 0 to 3, so at least four are needed; 0 and 1 steer and get drive
		/// torque, 2 and 3 are driven only on steep climbs.
		/// </summary>
		public List<WheelCollider> wheelColliders;
		/// <summary>
		/// When true, a crashed car returns to driving once timeAfterBack seconds of game time have
		/// passed since the crash.
		/// </summary>
		public bool backOnRoad = false;
		/// <summary>
		/// MaxVelocity is drawn once, uniformly between x and y, in Awake.
		/// </summary>
		public Vector2 maxVelocityRange = new Vector2(10, 15);
		public float motorTorque = 600;
		public float brakeTorque = 4000;
		public float pathCorrection = 1;
		public float stopDistance = 2.5f;
		/// <summary>
		/// Look-ahead distance reached at MaxVelocity; lower speeds blend down toward
		/// frontStopOffset.
		/// </summary>
		public float maxLookPathDistance = 15;
		/// <summary>
		/// Upper bound on how far along the route the steering point is placed.
		/// </summary>
		public float maxSteeringPathDistance = 6;
		public float timeBetweenHorn = 5;
		public TrafficVehicleType vehicleType;

		/// <summary>
		/// Added to the rigidbody's computed center of mass in Awake.
		/// </summary>
		public Vector3 centerOfMassOffset = new Vector3(0, 0, 1);

		/// <summary>
		/// Index 0 is the start of the segment the car is on and index 1 its end; later entries are
		/// appended only as far as look-ahead requires.
		/// </summary>
		public List<TrafficPointData> Route;

		/// <summary>
		/// When set, both update loops stay idle, holding the brakes, until Triggered becomes true.
		/// </summary>
		public bool TriggeredStart { get; set; }
		public bool Triggered { get; set; }

		public float timeAfterBack = 5;

		/// <summary>
		/// Velocity in the car's own frame; a z of zero or less means no forward motion and feeds
		/// the hill-hold brake.
		/// </summary>
		public Vector3 _currentLocalVelocity = Vector3.zero;

		public bool Crashed { get; set; }
		public bool Initialized { get; set; }
		public bool CarBlink { get; set; }

		/// <summary>
		/// Position in _decisionsOnCrossRoad of the next crossroad choice to replay or record.
		/// </summary>
		public int LastDecisionIndex { get; set; }

		public RouteWrapperBase RouteWrapper { get; private set; }

		public float MaxVelocity { get; set; }
		public float TargetVelocity { get; set; }
		public float CurrentVelocity { get; set; }

		public float CurrentSteeringAngle { get; private set; }

		public float LookAheadDistance { get; private set; }
		public Vector3 LookAheadPosition { get; private set; }

		public TrafficCarBody CarBody { get; private set; }
		public Rigidbody CarRigidbody { get; private set; }

		public AudioSource HornAudioSource { get; private set; }

		/// <summary>
		/// Hit point of the nearest obstacle found by the last cast that hit something.
		/// </summary>
		public Vector3 ObstaclePosition { get; set; }

		public Rigidbody ObstacleRigidbody { get; set; }

		public bool ObstacleDetected { get; set; }
		public bool Sign { get; set; }

		public bool CheckForSign { get; set; }

		/// <summary>
		/// Counts seconds spent standing still at a sign; at _signStopTime the sign stop and
		/// Braking are released.
		/// </summary>
		public float SignTime { get; set; }
		public TrafficCarBehaviour WaitingFor { get; set; }

		/// <summary>
		/// Crossroad choices in the order they were made, so a repeated run can replay them through
		/// LastDecisionIndex.
		/// </summary>
		private readonly List<int> _decisionsOnCrossRoad = new List<int>();
		private float _targetSteeringAngle;

		private Vector3 _steeringPathPosition;

		private float _currentLookAheadDistance;
		private Vector3 _pathPosition;
		/// <summary>
		/// Step in curve parameter t when sampling Bezier segments; 0.1 gives ten chords per
		/// segment.
		/// </summary>
		private float _calculationStep = 0.1f;

		private float _sqrDistanceFromPath;

		/// <summary>
		/// Obstacle casts run once every three frames; Awake starts _framesCount at a random offset
		/// so cars cast on different frames.
		/// </summary>
		private int _framesPerRaycast = 3;

		/// <summary>
		/// Progress of the car's projection along the Route[0] to Route[1] segment, from 0 at
		/// Route[0] up toward 1 at Route[1].
		/// </summary>
		public float _pathPositionDelta = 0.0f;

		private float _lastHornTime;

		private RaycastHit[] _results = new RaycastHit[10];

		private GameObject _minimapMarker;

		private int _framesCount;

		private float _lastCrashedTime;

		/// <summary>
		/// Alternates between 0 and 1 after each cast that misses; 0 moves the cast origin 1.5
		/// units forward.
		/// </summary>
		private int _castType = 0;

		private float _signStopTime = 0.5f;

		/// <summary>
		/// Seconds left before a stopped car at the end of its route reports the road end.
		/// </summary>
		private float _timeToNoticeEnd = 0f;

		/// <summary>
		/// Last route point when braking began; CalculateVelocity treats it as a stop target.
		/// </summary>
		private Vector3 _roadEndPos = Vector3.zero;

		/// <summary>
		/// Gap below which the car stays stopped behind an obstacle; reset each physics step to 6
		/// for the player's vehicle and 3 otherwise.
		/// </summary>
		private float _startMoveDistance = 3;
		/// <summary>
		/// Result of the braking decision in the last CalculateVelocity call.
		/// </summary>
		public bool wheelBraking;

		protected override void Awake() {
			base.Awake();

			Route = new List<TrafficPointData>();

			CarBody = GetComponentInChildren<TrafficCarBody>();

			CarRigidbody = GetComponent<Rigidbody>();
			// Offset is added to whatever center of mass the rigidbody had.
			CarRigidbody.centerOfMass += centerOfMassOffset;
			HornAudioSource = GetComponent<AudioSource>();

			if(HornAudioSource != null) {
				HornAudioSource.clip = TrafficManager.Instance.GetRandomCarHornAudio();
			}

			_framesCount = Random.Range(0, _framesPerRaycast);

			MaxVelocity = Random.Range(maxVelocityRange.x, maxVelocityRange.y);
			// Starting one interval in the past lets the horn sound right away.
			_lastHornTime = -1 * timeBetweenHorn;

			// register in minimap
			if(TrafficGPS.Instance != null && TrafficGPS.Instance.Minimap != null) {
				_minimapMarker = TrafficGPS.Instance.Minimap.RegisterTrafficCar(CarTransform);
			}
		}

		private float _smoothAngle;

		private void Update() {
			// Nothing runs before Init, while waiting for a trigger, during rewind, or while the
			// game is not running outside the end animation.
			if(!Initialized || TriggeredStart && !Triggered || GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding || (!GameManager.Instance.IsGameStarted && GameManager.Instance.GameState !=  GameState.EndGameAnimation)) {
				return;
			}

			// Crash recovery clears Crashed and restores the normal drag set in Init.
			if(Crashed && backOnRoad && _lastCrashedTime + timeAfterBack <= GameManager.Instance.ElapsedTime) {
				Crashed = false;
				CarRigidbody.drag = 0.1f;
			}

			CarPosition = CarTransform.position;

			// Near-zero speed counts as standing still at the sign.
			if(Sign && CurrentVelocity < 0.005f) {
				SignTime += Time.deltaTime;

				if(SignTime >= _signStopTime) {
					Sign = false;
					Braking = false;
				}
			}

			// Order matters: the cast aims at last frame's steering point, and GetSteeringPoint
			// needs the path position that CalculateAheadPoint has just updated.
			if(!Crashed) {
				DetectObstacles();
				CalculateAheadPoint();
				GetSteeringPoint();
			}
		}

		private void FixedUpdate() {
			if(!Initialized || TriggeredStart && !Triggered || GameStateRecorder.Instance.State == GameStateRecorder.RecorderState.Rewinding || (!GameManager.Instance.IsGameStarted && GameManager.Instance.GameState != GameState.EndGameAnimation)) {
				// While idle, all four wheels are held with full brake torque so the car stays
				// put.
				wheelColliders[0].brakeTorque = wheelColliders[1].brakeTorque = wheelColliders[2].brakeTorque = wheelColliders[3].brakeTorque = brakeTorque;
				return;
			}

			CarPosition = CarRigidbody.position;
			CurrentVelocity = CarRigidbody.velocity.magnitude;
			_currentLocalVelocity = CarTransform.InverseTransformDirection(CarRigidbody.velocity);

			// Speed control runs before steering; steering uses the steering point set in Update.
			CalculateVelocity();

			if(!Crashed) {
				CalculateTargetSteeringAngle();
			}
		}

		private void OnCollisionEnter(Collision collision) {
			// True when the collider's layer bit is set in crashLayer.
			if((crashLayer.value & (1 << collision.collider.gameObject.layer)) != 0) {
				Crashed = true;
				// Extra drag while crashed slows the car as it slides; recovery, Init and rewind
				// restore it.
				CarRigidbody.drag = 0.5f;

				_lastCrashedTime = GameManager.Instance.ElapsedTime;
			}
		}

		/// <summary>
		/// Detects obstacles in car path.
		/// </summary>
		private void DetectObstacles() {
			++_framesCount;

			// Runs only on every third frame counted from the random offset.
			if(_framesCount % _framesPerRaycast != 0 || Crashed || !Initialized) {
				return;
			}

			var origin = CarPosition + CarTransform.up;
			if(_castType == 0) {
				origin += CarTransform.forward * 1.5f;
			}

			// Aims from roof height toward the steering point at the same height.
			var direction = (_steeringPathPosition + CarTransform.up - origin).normalized;

			// Radius shrinks as the cast points straight ahead: a dot of 1 gives 1.5, 0.9 gives
			// 2.35, and 0.8 gives 3.2 capped to 3; Lerp clamps its factor, so side or rear
			// directions give 3.
			var radius = Mathf.Min(3, Mathf.Lerp(10, 1.5f, Vector3.Dot(CarTransform.forward, direction)));
			var distance = LookAheadDistance + 2;

			var hasHit = false;
			// Takes at most ten hits and includes trigger colliders.
			var detectedNum = Physics.SphereCastNonAlloc(origin, radius, direction, _results, distance, crashLayer, QueryTriggerInteraction.Collide);
			var detectedDistance = 100f;
			for(var i = 0; i < detectedNum; ++i) {
				var rigidbody = _results[i].rigidbody;
				// Skips the car's own body and keeps the nearest hit; a static collider has no
				// rigidbody, so an obstacle can be detected with ObstacleRigidbody null.
				if(rigidbody != CarRigidbody && _results[i].distance < detectedDistance) {
					ObstacleRigidbody = rigidbody;
					ObstaclePosition = _results[i].point;
					detectedDistance = _results[i].distance;
					ObstacleDetected = true;
					hasHit = true;
				}
			}

			// On a hit the cast origin stays the same; on a miss the obstacle is cleared and the
			// other origin is tried next time.
			if(!hasHit) {
				ObstacleRigidbody = null;
				ObstacleDetected = false;
				_castType++;
				if(_castType > 1) {
					_castType = 0;
				}
			}
		}

		/// <summary>
		/// Initialize car on its route.
		/// </summary>
		/// <param name="triggered">Whether the car waits for a trigger before starting.</param>
		public void Init(bool triggered) {
			// Without a RouteWrapperBase the car stays uninitialized and idle.
			RouteWrapper = GetComponent<RouteWrapperBase>();
			if(RouteWrapper == null) {
				return;
			}
			RouteWrapper.lastCrossing = null;

			TriggeredStart = triggered;
			triggered = false;

			Braking = false;
			CurrentSteeringAngle = 0;
			TargetVelocity = 0;

			_decisionsOnCrossRoad.Clear();
			
			for (int i = _decisionsOnCrossRoad.Count - 1; i >= LastDecisionIndex; i--)
			{
				_decisionsOnCrossRoad.RemoveAt(i);
			}

			// The car waits one second of stopped, off-screen time before reporting the road end.
			_timeToNoticeEnd = 1;

			WaitingOnCrossroad = false;

			OnCrossroad = false;

			Crashed = false;

			CarTurnDirection = Direction.None;
			_pathPositionDelta = 0;
			if(TriggeredStart) {
				RouteWrapper.SetTriggeredStartEvent();
			}
			// The car is placed on the wrapper's current point with that point's rotation.
			RouteWrapper.currentGroupOnPath = 0;
			// apply position and orientation
			CarTransform.position = CarPosition = RouteWrapper.GetCurrentPoint().cachedGlobalPosition;
			
			CarTransform.eulerAngles = RouteWrapper.GetCurrentPoint().cachedGlobalRotation;
			CarRigidbody.drag = 0.1f;
			CarRigidbody.Sleep();

			ObstacleDetected = false;
			Sign = false;
			SignTime = 0f;
			CheckForSign = true;

			Route.Clear();
			// Route starts with only the current point; CalculateAheadPoint appends the rest.
			Route.Add(RouteWrapper.GetCurrentPoint());

			CalculateAheadPoint();

			Initialized = true;

			if(_minimapMarker != null) {
				_minimapMarker.SetActive(true);
			}
		}

		/// <summary>
		/// Clearing Initialized stops both update loops until the next Init.
		/// </summary>
		public void DisableCar() {
			Initialized = false;
			Crashed = false;

			RouteWrapper.OnDisableVehicle();

			WaitingOnCrossroad = false;
			OnCrossroad = false;

			if(_minimapMarker != null) {
				_minimapMarker.SetActive(false);
			}
		}

		/// <summary>
		/// Recomputes path data from the restored transform and sets drag to match the restored
		/// crash state.
		/// </summary>
		public void InitAfterTimeRewind() {
			CarPosition = CarTransform.position;

			if(Initialized) {
				CalculateAheadPoint();
			}

			_pathPositionDelta = 0f;
			CarRigidbody.drag = Crashed ? 0.5f : 0.1f;
		}

		/// <summary>
		/// Projects the car onto the first route segment; the distance to Route[0] is the first
		/// best candidate.
		/// </summary>
		private void CalculatePositionOnPath() {
			_pathPosition = Route[0].cachedGlobalPosition;
			_sqrDistanceFromPath = Vector3.SqrMagnitude(CarPosition - _pathPosition);

			var searchStartT = _pathPositionDelta;

			var pointNumber = 0;
			if(Route.Count > pointNumber + 1) {
				// calculate progress on linear path
				if(Route[pointNumber + 1].transitionType == TransitionType.Linear) {
					var pathVector = (Route[pointNumber + 1].cachedGlobalPosition - Route[pointNumber].cachedGlobalPosition).normalized;

					var transVector = Route[pointNumber].cachedGlobalPosition - CarPosition;

					// discard component along path 
					var tempVector = transVector - Vector3.Dot(transVector, pathVector) * pathVector;
					var tempSqrDistance = tempVector.sqrMagnitude;

					if(tempSqrDistance < _sqrDistanceFromPath) {
						_sqrDistanceFromPath = tempSqrDistance;
						_pathPosition = CarPosition + tempVector;
						// Progress is a ratio of squared lengths: on a 10-unit segment a foot 5
						// units along gives 25 / 100 = 0.25.
						_pathPositionDelta = pointNumber + (_pathPosition - Route[pointNumber].cachedGlobalPosition).sqrMagnitude / (Route[pointNumber + 1].cachedGlobalPosition - Route[pointNumber].cachedGlobalPosition).sqrMagnitude;
					}
				} else {
					if(pointNumber > 0) {
						searchStartT = pointNumber;
					}

					// calculate position on bezier curve
					for(var t = searchStartT; t <= pointNumber + 1; t += _calculationStep) {
						var bezierPosition = Vector3.zero;

						switch(Route[pointNumber + 1].transitionType) {
							case TransitionType.CurveBezier2:
								bezierPosition = TrafficUtils.Bezier2(
									Route[pointNumber].cachedGlobalPosition,
									Route[pointNumber + 1].cachedGlobalPosition,
									Route[pointNumber + 1].curvePoint1,
									t - pointNumber);

								break;
							case TransitionType.CurveBezier3:
								bezierPosition = TrafficUtils.Bezier3(
									Route[pointNumber].cachedGlobalPosition,
									Route[pointNumber + 1].cachedGlobalPosition,
									Route[pointNumber].cachedGlobalPosition + Route[pointNumber + 1].curvePoint2,
									Route[pointNumber + 1].cachedGlobalPosition + Route[pointNumber + 1].curvePoint1,
									t - pointNumber);
								break;
						}

						var tempSqrDistance = Vector3.SqrMagnitude(CarPosition - bezierPosition);
						if(tempSqrDistance < _sqrDistanceFromPath) {
							_sqrDistanceFromPath = tempSqrDistance;
							_pathPosition = bezierPosition;
							_pathPositionDelta = t;

							if(t > 1f) {
								break;
							}
						}
					}
				}
			}

			// Near the segment end, with at least three points, the head is dropped so two points
			// always remain; entering a new group frees the crossing being left.
			if(_pathPositionDelta >= 1f - _calculationStep && Route.Count >= 3) {
				if(Route[1].newGroup) {
					RouteWrapper.RemoveFromCrossroad(Route[1].crossing);
				}

				Route.RemoveAt(0);
				_pathPositionDelta = 0f;
			}

			// Stopped and braking with no further points or groups: once the delay has run out and
			// the body is off screen or absent, the wrapper is told the road has ended.
			if(TargetVelocity < 0.1f && Braking && !RouteWrapper.HasNextPoint() && !RouteWrapper.HasNextGroup()) {
				if(_timeToNoticeEnd <= 0 && (CarBody == null || !CarBody.visible)) {
					RouteWrapper.NoticeRoadEnd();
				} else {
					_timeToNoticeEnd -= Time.deltaTime;
				}
			}
			}

		/// <summary>
		/// Chooses the exit at the next crossroad unless one is already set or no connections
		/// exist.
		/// </summary>
		public void GetCrossRoadDirection(List<GroupConnection> list) {
			if(RouteWrapper.nextCrossroadDirection != -1 || list == null || list.Count == 0)
				return;
			
			// A new choice is recorded; a choice stored earlier at this index is replayed instead.
			if (_decisionsOnCrossRoad.Count <= LastDecisionIndex)
			{
				_decisionsOnCrossRoad.Add(RouteWrapper.GetNextCrossroadDirection(list));
				LastDecisionIndex = _decisionsOnCrossRoad.Count;
			}
			else
			{
				RouteWrapper.nextCrossroadDirection = _decisionsOnCrossRoad[LastDecisionIndex];
				LastDecisionIndex++;
			}

			// An index that is out of range or unset falls back to the first connection.
			if(list.Count <= RouteWrapper.nextCrossroadDirection || RouteWrapper.nextCrossroadDirection == -1) {
				if(list.Count == 0) {
					return;
				}
				RouteWrapper.nextCrossroadDirection = 0;
			}

			CarTurnDirection = RouteWrapper.GetCrossroadDirection(list[RouteWrapper.nextCrossroadDirection].group.outgoingSide);
		}

	/// <summary>
		/// Calculates the ahead point to look for.
		/// </summary>
		private void CalculateAheadPoint() {
			// Stops here on an empty route, leaving the previous look-ahead values.
			if(Route.Count == 0) {
				Debug.LogWarning("TRAFFIC: EMPTY ROAD", this);
				return;
			}

			CalculatePositionOnPath();

			// look in front of turning vehicle
			if((WaitingOnCrossroad || OnCrossroad) && CarTurnDirection != Direction.Straight) {
				LookAheadDistance = frontStopOffset + 2;
			} else {
				// Scales with speed: at half MaxVelocity it lies midway between frontStopOffset
				// and maxLookPathDistance; Lerp clamps at MaxVelocity.
				LookAheadDistance = Mathf.Lerp(frontStopOffset, maxLookPathDistance, CurrentVelocity / MaxVelocity);
			}

			_currentLookAheadDistance = 0;
			var currentPointNumber = 0;

			var shouldContinue = true;
			// Walks segment by segment, adding length until the look-ahead distance is covered or
			// the route runs out.
			while(_currentLookAheadDistance < LookAheadDistance && shouldContinue != false)
			{
				// When the window is used up: take the next point of the group; cross into the
				// next group only when not braking and the light is green; otherwise begin braking
				// once, remember the road end, choose a crossroad exit, and append its first point
				// unless stopped by a sign.
				if(Route.Count == currentPointNumber + 1)
				{
					if(RouteWrapper.HasNextPoint())
					{
						Route.Add(RouteWrapper.GetNextPoint());
					}
					else
					{
						if(!Braking && RouteWrapper.HasNextGroup() && RouteWrapper.HasGreenLight())
						{
							Route.Add(RouteWrapper.GetNextPoint());
						}
						else
						{
							if(!Braking)
							{
								Braking = true;
								_roadEndPos = Route[Route.Count - 1].cachedGlobalPosition;

								if(RouteWrapper.HasNextGroup())
								{
									GetCrossRoadDirection(RouteWrapper.GetNextGroups());
									if(!Sign) {
										Route.Add(RouteWrapper.GetNextPoint());
									}
								}
							}

							break;
						}
					}
				}

				// The first segment is measured from the car's projection, not from Route[0].
				var point1 = currentPointNumber == 0 ? _pathPosition : Route[currentPointNumber].cachedGlobalPosition;
				
				if(Route.Count > 1)
				{
					if(Route[currentPointNumber + 1].transitionType == TransitionType.Linear)
					{
						// Later segments use their stored length instead of a fresh distance.
						var distance = currentPointNumber > 0 ? Route[currentPointNumber + 1].transitionLength : Vector3.Distance(point1, Route[currentPointNumber + 1].cachedGlobalPosition);
						
						if(_currentLookAheadDistance + distance <= LookAheadDistance) {
							_currentLookAheadDistance += distance;
							LookAheadPosition = Route[currentPointNumber + 1].cachedGlobalPosition;
							currentPointNumber++;
						} else {
							// Stops partway through: with 8 units gathered, a 5-unit segment and a
							// target of 10, ratio is 1 - 3/5 = 0.4, so 2 units are added.
							var ratio = 1 - (_currentLookAheadDistance + distance - LookAheadDistance) / distance;
							LookAheadPosition = Vector3.Lerp(point1, Route[currentPointNumber + 1].cachedGlobalPosition, ratio);
							_currentLookAheadDistance += ratio * distance;
							shouldContinue = false;
						}
					} 
					else
					{
						Vector3 bezierPosition;
                        
						if(Route[currentPointNumber + 1].transitionType == TransitionType.CurveBezier2) 
						{
							bezierPosition = TrafficUtils.Bezier2(
								Route[currentPointNumber].cachedGlobalPosition,
								Route[currentPointNumber + 1].cachedGlobalPosition,
								Route[currentPointNumber + 1].curvePoint1,
								currentPointNumber == 0 ? _pathPositionDelta : 0);
						} 
						else 
						{
							bezierPosition = TrafficUtils.Bezier3(
								Route[currentPointNumber].cachedGlobalPosition,
								Route[currentPointNumber + 1].cachedGlobalPosition,
								Route[currentPointNumber].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint2,
								Route[currentPointNumber + 1].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint1,
								currentPointNumber == 0 ? _pathPositionDelta : 0);
						}
                        
						// Curves are measured as chords of one step each, starting from the
						// current progress on the first segment.
						for(var t = currentPointNumber == 0 ? _pathPositionDelta : 0; t < 1; t += _calculationStep)
						{
							Vector3 newBezierPosition;
							if(Route[currentPointNumber + 1].transitionType == TransitionType.CurveBezier2)
							{
								newBezierPosition = TrafficUtils.Bezier2(
									Route[currentPointNumber].cachedGlobalPosition,
									Route[currentPointNumber + 1].cachedGlobalPosition,
									Route[currentPointNumber + 1].curvePoint1,
									t + _calculationStep);
							} 
							else 
							{
								newBezierPosition = TrafficUtils.Bezier3(
									Route[currentPointNumber].cachedGlobalPosition,
									Route[currentPointNumber + 1].cachedGlobalPosition,
									Route[currentPointNumber].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint2,
									Route[currentPointNumber + 1].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint1,
									t + _calculationStep);
							}
							
							var tempDistance = Vector3.Distance(bezierPosition, newBezierPosition);
							_currentLookAheadDistance += tempDistance;
							LookAheadPosition = newBezierPosition;
							bezierPosition = newBezierPosition;

							if(_currentLookAheadDistance >= LookAheadDistance) {
								shouldContinue = false;
								break;
							}
						}

						currentPointNumber++;
					}
				} 
				else 
				{
					// With only one point, the look-ahead is that point and its distance from the
					// car.
					LookAheadPosition = Route[currentPointNumber].cachedGlobalPosition;
					_currentLookAheadDistance = Vector3.Distance(LookAheadPosition, CarPosition);
				}
			}            

			var toPath = _pathPosition - CarPosition;

			// When the car is over 0.5 off the path and the look-ahead reaches far enough, the
			// target is shifted toward the path; with maxLookPathDistance 15 and a frontStopOffset
			// of 3 the threshold is 6.
			if(toPath.magnitude > 0.5f && _currentLookAheadDistance > (maxLookPathDistance - frontStopOffset) / 2) {
				LookAheadPosition += pathCorrection * toPath;
			}
		}

		/// <summary>
		/// Gets the steering point.
		/// </summary>
		private void GetSteeringPoint() {
			// Same walk as the look-ahead, but over a shorter distance and only through points
			// already in Route; it never appends.
			var distanceToPath = 0f;

			var distanceStill = Mathf.Min(maxSteeringPathDistance, LookAheadDistance);
			var shouldContinue = true;
			for(var currentPointNumber = 0; currentPointNumber < Route.Count - 1 && shouldContinue != false; currentPointNumber++) {
				var point1 = currentPointNumber == 0 ? _pathPosition : Route[currentPointNumber].cachedGlobalPosition;

				if(Route[currentPointNumber + 1].transitionType == TransitionType.Linear) {
					var distance = Vector3.Distance(point1, Route[currentPointNumber + 1].cachedGlobalPosition);

					if(distanceToPath + distance > distanceStill) {
						var ratio = 1 - (distanceToPath + distance - distanceStill) / distance;
						_steeringPathPosition = Vector3.Lerp(point1, Route[currentPointNumber + 1].cachedGlobalPosition, ratio);
						distanceToPath += ratio * distance;
						break;
					}

					distanceToPath += distance;
					_steeringPathPosition = Route[currentPointNumber + 1].cachedGlobalPosition;

				} else {
					Vector3 bezierPosition;
					if(Route[currentPointNumber + 1].transitionType == TransitionType.CurveBezier2) {
						bezierPosition = TrafficUtils.Bezier2(
							Route[currentPointNumber].cachedGlobalPosition,
							Route[currentPointNumber + 1].cachedGlobalPosition,
							Route[currentPointNumber + 1].curvePoint1,
							currentPointNumber == 0 ? _pathPositionDelta : 0);
					} else {
						bezierPosition = TrafficUtils.Bezier3(
							Route[currentPointNumber].cachedGlobalPosition,
							Route[currentPointNumber + 1].cachedGlobalPosition,
							Route[currentPointNumber].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint2,
							Route[currentPointNumber + 1].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint1,
							currentPointNumber == 0 ? _pathPositionDelta : 0);
					}

					for(var t = currentPointNumber == 0 ? _pathPositionDelta : 0; t < 1; t += _calculationStep) {
						Vector3 newBezierPosition;
						if(Route[currentPointNumber + 1].transitionType == TransitionType.CurveBezier2) {
							newBezierPosition = TrafficUtils.Bezier2(
								Route[currentPointNumber].cachedGlobalPosition,
								Route[currentPointNumber + 1].cachedGlobalPosition,
								Route[currentPointNumber + 1].curvePoint1,
								t + _calculationStep);
						} else {
							newBezierPosition = TrafficUtils.Bezier3(
								Route[currentPointNumber].cachedGlobalPosition,
								Route[currentPointNumber + 1].cachedGlobalPosition,
								Route[currentPointNumber].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint2,
								Route[currentPointNumber + 1].cachedGlobalPosition + Route[currentPointNumber + 1].curvePoint1,
								t + _calculationStep);
						}

						var tempDistance = Vector3.Distance(bezierPosition, newBezierPosition);
						distanceToPath += tempDistance;
						_steeringPathPosition = newBezierPosition;
						bezierPosition = newBezierPosition;

						if(distanceToPath >= distanceStill) {
							shouldContinue = false;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Calculates car velocity.
		/// </summary>
		private void CalculateVelocity() {
			// 100 stands for nothing nearby.
			var curObstDistance = 100.0f;

			// A crashed car gets no target speed and no brake torque, so drag alone slows it.
			if(Crashed) {
				TargetVelocity = 0;
				wheelColliders[0].brakeTorque = wheelColliders[1].brakeTorque = wheelColliders[2].brakeTorque = wheelColliders[3].brakeTorque = 0;
			} else {
				if(ObstacleDetected) {
					curObstDistance = Vector3.Distance(CarPosition, ObstaclePosition) - frontStopOffset;
				}

				if(Braking) {
					// The road end counts as an obstacle, and the nearer of the two is used.
					curObstDistance = Mathf.Min(curObstDistance, Vector3.Distance(CarPosition, _roadEndPos) - frontStopOffset);
				}

				// An obstacle within look-ahead sets the speed; the player's vehicle gets a larger
				// gap.
				if(curObstDistance < LookAheadDistance) {
					_startMoveDistance = GameManager.Instance.Vehicle.Rigidbody == ObstacleRigidbody ? 6 : 3;

					if(ObstacleRigidbody != null) {
						// Matches the moving obstacle's speed until the gap falls within the
						// buffer.
						TargetVelocity = curObstDistance > _startMoveDistance ? ObstacleRigidbody.velocity.magnitude : 0;
					} else {
						// Without a rigidbody, the car creeps at 1 while braking toward a far stop
						// and otherwise stops.
						TargetVelocity = Braking && !(curObstDistance <= _startMoveDistance) ? 1 : 0;
					}
				} else {
					// A curve in the next two segments, or a look-ahead point more than about 53
					// degrees off the nose (dot below 0.6), limits speed to 9; a distance of 0
					// makes the braking curve use its value at zero.
					if((Route.Count > 1 && Route[1].transitionType != TransitionType.Linear) || (Route.Count > 2 && Route[2].transitionType != TransitionType.Linear) || Vector3.Dot(CarTransform.forward, (LookAheadPosition - CarPosition).normalized) < 0.6f) {
						// current output in low because of sharp turn
						TargetVelocity = 9;
						curObstDistance = 0;
					} else {
						TargetVelocity = MaxVelocity;
					}
				}

				// check road speed limit
				if(Route.Count > 0) {
					// The current group's speed limit, converted through unitToKm, caps the
					// target.
					TargetVelocity = Mathf.Min(TargetVelocity, TrafficManager.Instance.trafficGroups[Route[0].groupId].maxAllowedSpeed / GameManager.Instance.unitToKm);
				}
			}

			// emit horn sound if player's car is just in front of us
			if(!Braking && !Crashed && ObstacleDetected && HornAudioSource != null && ObstacleRigidbody != null && GameManager.Instance.Vehicle.Rigidbody == ObstacleRigidbody && curObstDistance < stopDistance &&
				Vector3.Dot(CarTransform.forward, GameManager.Instance.Vehicle.transform.forward) < 0.7f && _lastHornTime + timeBetweenHorn < GameManager.Instance.ElapsedTime) {
				if(Random.Range(0, 100) > 50 && !HornAudioSource.isPlaying) {
					HornAudioSource.Play();
					_lastHornTime = GameManager.Instance.ElapsedTime;
				}

				if(Random.Range(0, 100) > 50) {
					CarBlink = true;
					_lastHornTime = GameManager.Instance.ElapsedTime;
				}
			}

			var appliedMotorTorque = motorTorque;
			var appliedBrakeTorque = brakeTorque;

			// Brakes when faster than the target and at or above the braking curve for the current
			// distance.
			wheelBraking = CurrentVelocity > TargetVelocity && CurrentVelocity >= brakingCurve.Evaluate(curObstDistance);
			// Hill hold: with the next point more than 0.1 higher, no forward motion and a target
			// of zero, the brakes stay on.
			wheelBraking = wheelBraking || Route.Count > 1 && Route[1].cachedGlobalPosition.y - Route[0].cachedGlobalPosition.y > 0.1f && _currentLocalVelocity.z <= 0 && TargetVelocity == 0;

			// On a climb steeper than 0.5, all four wheels drive at half torque and any braking is
			// 1.5 times stronger.
			if(Route.Count > 1 && Route[1].cachedGlobalPosition.y - Route[0].cachedGlobalPosition.y > 0.5f && !wheelBraking) {
				appliedBrakeTorque *= 1.5f;
				appliedMotorTorque *= 0.5f;

				wheelColliders[2].motorTorque = wheelColliders[3].motorTorque = CurrentVelocity < TargetVelocity ? appliedMotorTorque : 0;
			} else {
				wheelColliders[2].motorTorque = wheelColliders[3].motorTorque = 0;
			}

			wheelColliders[0].motorTorque = wheelColliders[1].motorTorque = CurrentVelocity < TargetVelocity && !wheelBraking ? appliedMotorTorque : 0;

			wheelColliders[0].brakeTorque = wheelColliders[1].brakeTorque = wheelColliders[2].brakeTorque = wheelColliders[3].brakeTorque = wheelBraking ? appliedBrakeTorque : 0;
		}

		private Vector3 _flatSteringPathPoint;

		/// <summary>
		/// Calculates the target steering angle.
		/// </summary>
		private void CalculateTargetSteeringAngle() {
			// Height is dropped so that slopes do not change the steering angle.
			_flatSteringPathPoint = _steeringPathPosition;
			_flatSteringPathPoint.y = CarPosition.y;

			var toPath = (_flatSteringPathPoint - CarPosition).normalized;
			var forward = CarTransform.forward;
			forward.y = 0;

			// The sign of the cross product's y gives the side; positive means the point is to the
			// right, and a positive wheel angle steers right.
			_targetSteeringAngle = Vector3.Angle(forward, toPath) * Mathf.Sign(Vector3.Cross(forward, toPath).y);

			// Smoothed over about 0.15 s; _smoothAngle holds the damping rate between calls.
			CurrentSteeringAngle = Mathf.SmoothDamp(CurrentSteeringAngle, _targetSteeringAngle, ref _smoothAngle, 0.15f);

			if(wheelColliders.Count >= 4) {
				wheelColliders[0].steerAngle = wheelColliders[1].steerAngle = CurrentSteeringAngle;
			}
		}

		/// <summary>
		/// Releasing Braking lets the next look-ahead pass enter the next group.
		/// </summary>
		public void NotifyIsGreenLight() {
			Braking = false;
		}
	}
}
