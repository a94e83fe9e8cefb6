/*
 * Runs a timed parking checkpoint. The vehicle must stop inside the active checkpoint's zone with
 * enough precision, then hold still through a 3-2-1 countdown before the checkpoint counts as
 * visited. Trigger callbacks count the vehicle colliders inside the zone, and the first one to
 * enter sets the finish-zone state through VisitWaypoint. Each frame, Update compares speed and a
 * distance/angle precision against the required threshold. While both hold, it counts down from
 * the moment they were last met; otherwise it restarts the countdown and shows a STOP or TURN
 * AROUND prompt. A cloned floating text object and a shared CheckPointCounter show the prompts,
 * and a coroutine fades the placement outline's colour.
 */
using ParkingGame.Cameras;
using ParkingGame.Gameplay;
using ParkingGame.Levels;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ParkingGame.Waypoints
{
    /// <summary>
    /// Parking checkpoint that adds a timed stop-and-hold rule and a precision score to a plain
    /// waypoint.
    /// </summary>
    public class Checkpoint : Waypoint, IParkingPoint
    {
        /// <summary>
        /// Set by VisitWaypoint when a vehicle enters while this is the active, unvisited waypoint;
        /// cleared when the last vehicle collider leaves.
        /// </summary>
        public bool IsInFinishZone { get; private set; }
        public float RequiredPrecision
        {
            get
            {
                return requiredPrecision;
            }
        }

        /// <summary>
        /// Last result of CalculatePrecisionMultiplayer, in the range 0 to 1.
        /// </summary>
        public float ParkingPrecision { get; private set; }
        /// <summary>
        /// True when the vehicle's speed was below lowVelocity at the last check.
        /// </summary>
        public bool IsInFinishZoneStopped { get; private set; }

        public GameObject timerObj;
        public Vector3 textOffset;
        public float CounterTimeDeactivation;
        public bool includeAngleInCalculation = false;

        /// <summary>
        /// Seconds the vehicle must hold a stopped, precise position; may be overwritten from the
        /// level's element parameters.
        /// </summary>
        public float checkpointTime = 10F;
        public float requiredPrecision = 0.7F;
        /// <summary>
        /// Remaining countdown seconds; reset to checkpointTime whenever the hold condition breaks.
        /// </summary>
        public float checkpointTimeLeft;

        /// <summary>
        /// Speed threshold under which the vehicle counts as stopped.
        /// </summary>
        private const float lowVelocity = 0.22F;

        private readonly string goText = "GO!";
        private readonly string stopText = "STOP!";
        /// <summary>
        /// A summed placement distance at or beyond this value gives a distance multiplier of 0.
        /// </summary>
        private float maxRewardedDistance = 20f;
        public float maxApproachAngle = 20f;

        private GameObject timerObjectInstance;
        /// <summary>
        /// Tracks whether ShowBusIndicator was raised, so each show/hide event fires only once per
        /// state change.
        /// </summary>
        private bool IsBusIndicator = false;
        private exSpriteFont timer;

        /// <summary>
        /// ElapsedTime at which the current countdown began.
        /// </summary>
        private float checkpointTimeStart = 0;

        /// <summary>
        /// Number of vehicle-layer colliders currently inside the trigger; a vehicle with several
        /// colliders enters and leaves once per collider.
        /// </summary>
        private int collidersCount = 0;
        private GameObject truckPlacement;
        private GameObject[] trailerPlacement;
        private GameObject vehiclePlacement;
        private FrameVisual outlineFrame;
        private CheckPointCounter counter;
        private float[] distances;
        private float distance;
        private float distanceMultiplier;
        private float[] angles;
        /// <summary>
        /// Sum of truck and trailer angle differences from the last precision calculation that
        /// included angles.
        /// </summary>
        private float alignment;
        private float angleMultiplier;
        /// <summary>
        /// Checkpoint time captured in Start, used as the base for the countdown thresholds.
        /// </summary>
        private float initialCheckpointTime;


        protected override void Start()
        {
            base.Start();
            // Start captures checkpointTime after any element parameters have set it.
            checkpointTimeLeft = checkpointTime;
            initialCheckpointTime = checkpointTime;
            // The text object needs the car camera, so it is created now if the vehicle exists, or
            // after the level finishes loading otherwise.
            if (GameManager.Instance.Vehicle != null)
            {
                InitTextObject();
            }
            else
            {
                GameManager.Instance.LevelLoaded += HandleVehicleLoaded;
            }
            if (counter == null)
            {
                
                if (CheckPointCounter.instance != null)
                {
                    counter = CheckPointCounter.instance;
                }
            }
        }

        /// <summary>
        /// Clearing the text keeps a stale prompt from staying on screen while the checkpoint is
        /// inactive.
        /// </summary>
        private void OnDisable()
        {
            //resetovanje texta kada se disable-uje
            if (timer != null)
            {
                timer.text = string.Empty;
            }
        }

        private void HandleVehicleLoaded()
        {
            // Unsubscribes first so the handler runs only once per subscription.
            GameManager.Instance.LevelLoaded -= HandleVehicleLoaded;
            // Called for its side effect of caching the placement objects and outline frame before
            // the frame colour is set.
            GetTruckPlacement();
            SetVehiclePlacementFrameColor(0);
            InitTextObject();
        }

        /// <summary>
        /// Clones the timer prefab and attaches a TranslatePosition so the text follows this
        /// checkpoint on the GUI camera.
        /// </summary>
        private void InitTextObject()
        {
            if (timerObj != null)
            {
                //nabavljanje kopije timer objekta koji ce se koristiti za GUI

                timerObjectInstance = Instantiate(timerObj);
                {
                    // Default spot length used when there is no waypoint visual to measure.
                    float spotLength = 5F;
                    if (waypointVisualInstance != null)
                    {
                        spotLength = waypointVisualInstance.Size.z;
                    }

                    // The text component is expected on the clone's first child.
                    timer = timerObjectInstance.transform.GetChild(0).
                        GetComponent<exSpriteFont>();

                    if (timer != null)
                    {
                        timer.text = string.Empty;
                    }

                    TranslatePosition translator = timerObjectInstance.AddComponent<TranslatePosition>();
                    translator.guiCam = Camera.main;
                    translator.worldCam = CameraSettingsManager.Instance.CarCamera.camera;
                    translator.worldTarget = transform;
                    // For a 5-unit spot the cab-camera text sits 6 units ahead of the checkpoint
                    // and 3 units up, plus textOffset; these are world vectors computed once from
                    // the current orientation.
                    translator.targetOffsetCabCam = (spotLength * 1.2F) * translator.worldTarget.forward + translator.worldTarget.up * 3.0F + this.textOffset;
                    translator.targetOffsetOutsideCam = translator.worldTarget.up * 4.0F + this.textOffset;
                    translator.scaleWithDistance = true;
                    translator.guiCamDepthOffset = 32.0F;
                }
            }
        }

        #region Update, triggers

        void Update()
        {
            //provera da li se igra pokrenula i ako je vozilo inicijalizovano

            if (!GameManager.Instance.IsGameStarted || GameManager.Instance.Vehicle == null)
            {
                // Nothing is evaluated before the game starts or while there is no vehicle.
                return;
            }

            //text se resetuje ukoliko nismo u zoni cilja
            if (WaypointManager.Instance.ActiveWaypoint != this)
            {
                if (timer != null && timer.text != string.Empty)
                {
                    timer.text = string.Empty;
                }
            }
            else if (IsInFinishZone)
            {
                // Only the stopped state is refreshed here; precision is recomputed in the else
                // branch, so during a running countdown EndZone reuses the last precision value.
                CalculateEndZone();
                if (EndZone() && checkpointTimeLeft <= checkpointTime) //ako se checkpoint zavrsio pratiti opadanje vremena
                {
                    //cuvanje preostalog vremena za potkazivanje na guiju
                    checkpointTimeLeft = checkpointTime - (GameManager.Instance.ElapsedTime - checkpointTimeStart);
                    //setovanje teksta i boje u zavisnosti od preostalog vremena

                    if (CheckPointCounter.instance != null)
                    {
                        // initialCheckpointTime holds the checkpoint time taken in Start, so the
                        // 3-2-1 thresholds are thirds of that value.
                        string txt = SetTextBasedOnTime(initialCheckpointTime);
                        if (timer != null)
                        {
                            timer.text = string.Empty;
                        }
                        // The counter text and colour are updated only when the displayed step
                        // changes, not every frame.
                        if (counter.GetText() != txt)
                        {
                            counter.SetText(txt);
                            SetColorOnCheckpointCounter(txt);
                        }

                        if (!counter.GetFontActive())
                        {
                            counter.SetFontActive(true);
                        }
                        //zavrsetak countera i postavljanje vizualija na zelenu boju
                        if (checkpointTimeLeft <= 0)
                        {
                            counter.SetText(goText);
                            SetColorOnCheckpointCounter(goText);
                            // Fades the outline out once the hold completes.
                            SetVehiclePlacementFrameColor(0F);
                            // Disabling stops Update, so the countdown cannot run again after
                            // completion.
                            enabled = false;
                            // Calls the base Waypoint implementation directly, skipping this
                            // class's override and its finish-zone and ParkingStarted logic.
                            base.VisitWaypoint();
                        }
                    }

                    if (!IsBusIndicator)
                    {
                        OnShowBusIndicator();
                        IsBusIndicator = true;
                    }
                }
                else
                {
                    //obtain parking precision on each update
                    CalculateParkingPrecision();


                    if (timer != null)
                    {
                        if (counter.GetText() != string.Empty)
                        {
                            counter.SetText(string.Empty);
                        }

                        // Angles are summed from Vector3.Angle values in degrees; 90 or more is
                        // treated as the vehicle facing the wrong way.
                        if (alignment < 90)
                        {
                            timer.text = stopText;
                        }
                        else
                        {
                            timer.text = "TURN AROUND!";
                        }
                    }


                    if (IsBusIndicator)
                    {
                        OnHideBusIndicator();
                        IsBusIndicator = false;
                    }

                    if (counter.GetFontActive())
                    {
                        counter.SetFontActive(false);
                    }

                    // Restarting the reference time here means the countdown begins fresh from the
                    // full time each time the vehicle comes back to rest with enough precision.
                    checkpointTimeStart = GameManager.Instance.ElapsedTime;
                    checkpointTimeLeft = checkpointTime;
                }
            }
            else
            {
                if (timer != null)
                {
                    timer.text = stopText;
                }
            }
        }

        /// <summary>
        /// Maps checkpointTimeLeft to a countdown step using thirds of x. With x = 10, 7 seconds
        /// gives "3", 5 gives "2", 2 gives "1", and 0 or less gives "GO!".
        /// </summary>
        public string SetTextBasedOnTime(float x)
        {
            if (checkpointTimeLeft <= 0)
            {
                return "GO!";
            }
            else if (checkpointTimeLeft >= 2 * x / 3)
            {
                return "3";
            }
            else if (checkpointTimeLeft < 2 * x / 3 && checkpointTimeLeft >= x / 3)
            {
                return "2";
            }
            else if (checkpointTimeLeft < x / 3)
            {
                return "1";
            }
            else if (checkpointTimeLeft <= 0)
            {
                return "GO!";
            }
            return string.Empty;
        }

        /// <summary>
        /// Colours the shared counter by step: 3 red, 2 yellow, 1 green; GO! is shown as a green
        /// message for 2 seconds.
        /// </summary>
        public void SetColorOnCheckpointCounter(string text)
        {
            //setovanje boje teksta u zavisnosti od vrednosti koja se trenutno nalazi u nizu
            if (text is "1")
            {
                counter.SetColor(Color.green);
            }
            else if (text is "2")
            {
                counter.SetColor(Color.yellow);
            }
            else if (text is "3")
            {
                counter.SetColor(Color.red);
            }
            else if (text is "GO!")
            {
                counter.SetMessage(Color.green, goText, 2.0F);
            }
            else if (text is "STOP!")
            {
                counter.SetColor(Color.red);
            }
        }

        /// <summary>
        /// Only colliders on the vehicle layer count toward occupancy.
        /// </summary>
        public override void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.layer == vehicleLayer)
            {
                //waypoint postaje aktivan kada se prvi put u njega udje
                if (collidersCount == 0)
                {
                    // Re-enables Update in case the checkpoint had been disabled, then lets
                    // VisitWaypoint decide whether parking starts.
                    enabled = true;
                    VisitWaypoint();
                }
                collidersCount++;
            }
        }


        public void OnTriggerExit(Collider collider)
        {
            if (collider.gameObject.layer == vehicleLayer)
            {
                // When the count reaches zero, no vehicle collider remains inside, so the
                // finish-zone state ends.
                collidersCount--;

                if (collidersCount == 0)
                {
                    IsInFinishZone = false;
                }
                if (timer != null && timer.text == goText)
                {
                    timer.text = string.Empty;
                }
                // The counter stays visible only when it is showing GO!; any unfinished countdown
                // is hidden.
                if (counter.GetText() != goText)
                {
                    counter.SetFontActive(false);
                }

                // A visited checkpoint fades its outline once the vehicle leaves.
                if (IsVisited == true)
                {
                    SetVehiclePlacementFrameColor(0F);
                }
            }
        }
        #endregion

        protected override void OnDestroy()
        {
            // Destroys the cloned text object, then unsubscribes from LevelLoaded in case the
            // level never finished loading.
            timer = null;

            if (timerObjectInstance != null)
            {
                Destroy(timerObjectInstance);
            }
            base.OnDestroy();

            if (GameManager.Instance != null)
            {
                GameManager.Instance.LevelLoaded -= HandleVehicleLoaded;
            }
        }

        /// <summary>
        /// The casts unbox the stored objects, so checkpointTime and requiredPrecision must be
        /// stored as floats and textOffset as a float array of at least three elements.
        /// </summary>
        protected override void ElementParametersLoaded()
        {
            base.ElementParametersLoaded();

            if (elementParameters != null)
            {
                checkpointTime = (float)elementParameters["checkpointTime"];
                requiredPrecision = (float)elementParameters["requiredPrecision"];

                object textOffsetObject;
                if (elementParameters.TryGetValue("textOffset", out textOffsetObject))
                {
                    textOffset.x = ((float[])textOffsetObject)[0];
                    textOffset.y = ((float[])textOffsetObject)[1];
                    textOffset.z = ((float[])textOffsetObject)[2];
                }
            }
        }

        /// <summary>
        /// Writes the same keys and types that ElementParametersLoaded reads back.
        /// </summary>
        protected override void ElementParametersSaving()
        {
            base.ElementParametersSaving();

            if (elementParameters == null)
            {
                elementParameters = new Dictionary<object, object>();
            }

            elementParameters["checkpointTime"] = checkpointTime;
            elementParameters["requiredPrecision"] = requiredPrecision;
            elementParameters["textOffset"] = new float[] { textOffset.x, textOffset.y, textOffset.z };
        }

        /// <summary>
        /// Returns the checkpoint to its pre-visit state: counters, indicator flag, finish-zone
        /// flag and remaining time.
        /// </summary>
        public override void ResetObjectState()
        {
            base.ResetObjectState();

            if (timer != null)
            {
                timer.text = string.Empty;
            }

            SetVehiclePlacementFrameColor(0F);
            collidersCount = 0;
            IsBusIndicator = false;
            enabled = true;
            IsInFinishZone = false;
            checkpointTimeLeft = checkpointTime;
        }

        /// <summary>
        /// Acts only after GetTruckPlacement has found the vehicle placement. Zero hides the visual
        /// and the cab outline; any other value shows the visual at that visibility and fades the
        /// outline in.
        /// </summary>
        public override void SetActive(float visibility)
        {
            if (vehiclePlacement)
            {
                if (visibility == 0F)
                {
                    enabled = false;

                    if (waypointVisualInstance)
                    {
                        waypointVisualInstance.Enabled = false;
                    }

                    truckPlacement.SetActive(false);
                    SetVehiclePlacementFrameColor(0F);
                }
                else
                {
                    if (waypointVisualInstance)
                    {
                        if (!waypointVisualInstance.Enabled)
                        {
                            waypointVisualInstance.Enabled = true;
                        }

                        waypointVisualInstance.Visibility = visibility;
                    }
                    SetVehiclePlacementFrameColor(1F);
                }
            }
        }

        /// <summary>
        /// Visibility 1 on the active waypoint fades the outline to translucent green; otherwise it
        /// fades to the frame's default colour with alpha scaled by visibility, so 0 makes it
        /// transparent.
        /// </summary>
        private void SetVehiclePlacementFrameColor(float visibility)
        {
            if (outlineFrame == null)
            {
                return;
            }

            if (visibility == 1F && WaypointManager.Instance.ActiveWaypoint == this)
            {
                StartCoroutine(ColorChangeCoroutine(new Color(0F, 1F, 0F, 0.75F), 0.5F));
            }
            else
            {
                Color color = outlineFrame.DefaultColor;
                color.a = color.a * visibility;
                StartCoroutine(ColorChangeCoroutine(color, 0.5F));
            }
        }

        /// <summary>
        /// Interpolates from the frame's current colour to the target over animationTime using real
        /// time, so game pauses or time scaling do not stall it. Lerp clamps its factor, so the
        /// last frame lands exactly on the target.
        /// </summary>
        private IEnumerator ColorChangeCoroutine(Color targetColor, float animationTime)
        {
            float startTime = Time.realtimeSinceStartup;
            float elapsed = 0F;
            Color color = outlineFrame.Color;

            while (elapsed < animationTime)
            {
                elapsed = Time.realtimeSinceStartup - startTime;
                outlineFrame.Color = Color.Lerp(color, targetColor, elapsed / animationTime);
                outlineFrame.visibility = Mathf.Lerp(color.a, targetColor.a, elapsed / animationTime);
                yield return null;
            }
        }

        #region Private Methods

        /// <summary>
        /// Starts parking only when this checkpoint is the active one and not yet visited. The full
        /// time is reset only while the game is not paused.
        /// </summary>
        public override void VisitWaypoint()
        {
            Debug.Log("VISIT WAYPOINT " + IsVisited);
            if (!IsVisited && WaypointManager.Instance.ActiveWaypoint == this)
            {
                IsInFinishZone = true;
                if (!GameManager.Instance.IsPaused)
                {
                    checkpointTimeLeft = checkpointTime;
                }

                OnParkingStarted();
            }
        }

        protected override void SetupVisual()
        {

        }

        /// <summary>
        /// Speed check used by EndZone; updated every frame while the vehicle is in the finish
        /// zone.
        /// </summary>
        private void CalculateEndZone()
        {
            IsInFinishZoneStopped = GameManager.Instance.Vehicle.Velocity < lowVelocity;

        }

        private void CalculateParkingPrecision()
        {
            ParkingPrecision = CalculatePrecisionMultiplayer();
        }

        /// <summary>
        /// The hold condition that keeps the countdown running: stopped and at least as precise as
        /// required.
        /// </summary>
        private bool EndZone()
        {
            return (IsInFinishZoneStopped) && (ParkingPrecision >= requiredPrecision);
        }

        /// <summary>
        /// Distance multiplier is (20 − summed distance) / 20, clamped to 0..1; a sum of 5 gives
        /// 0.75. With angles enabled and an alignment of 10, the angle multiplier is (20 − 10) / 20
        /// + 0.05 = 0.55, and the result is (0.75 + 0.55 × 0.75) / 2 ≈ 0.58.
        /// </summary>
        public float CalculatePrecisionMultiplayer()
        {
            GameObject truckPlacement = GetTruckPlacement();
            GameObject[] trailerPlacement = GetTrailerPlacement();

            distances = CalculateDistances(truckPlacement, trailerPlacement);
            distance = distances.Sum();
            distanceMultiplier = Mathf.Clamp01((maxRewardedDistance - distance) / maxRewardedDistance);

            if (!includeAngleInCalculation)
            {
                return distanceMultiplier;
            }

            angles = CalculateAngles(truckPlacement, trailerPlacement);
            alignment = angles.Sum();
            angleMultiplier = Mathf.Clamp01((maxApproachAngle - alignment) / maxApproachAngle + 0.05F);

            return (distanceMultiplier + ((angleMultiplier * distanceMultiplier))) / 2F;
        }

        /// <summary>
        /// Returns the truck heading difference and the mean trailer heading difference, each in
        /// degrees from 0 to 180; trailer i is compared with placement outline i.
        /// </summary>
        private float[] CalculateAngles(GameObject truckPlacement, GameObject[] trailerPlacement)
        {
            float truckAngle = 0;
            float trailerAngle = 0;

            if (GameManager.Instance.Vehicle != null)
            {
                truckAngle = Vector3.Angle(GameManager.Instance.Vehicle.transform.forward, truckPlacement.transform.forward);
            }

            if (GameManager.Instance.Trailers != null)
            {
                float sum = 0F;
                for (int i = 0; i < GameManager.Instance.Trailers.Length; i++)
                {
                    sum += Vector3.Angle(GameManager.Instance.Trailers[i].transform.forward,
                        trailerPlacement[i].transform.forward);
                }
                trailerAngle = sum / GameManager.Instance.Trailers.Length;
            }

            return new float[] { truckAngle, trailerAngle };
        }


        /// <summary>
        /// Public overload that resolves the cached placements first.
        /// </summary>
        public float[] CalculateDistances()
        {
            return CalculateDistances(GetTruckPlacement(), GetTrailerPlacement());
        }

        /// <summary>
        /// Cached on first use; the outline array is indexed in parallel with
        /// GameManager.Instance.Trailers, so it needs at least as many entries.
        /// </summary>
        private GameObject[] GetTrailerPlacement()
        {
            if (trailerPlacement == null)
            {
                trailerPlacement = transform.GetComponent<VehicleVisualPlacement>().trailerOutlines;
            }

            return trailerPlacement;
        }

        /// <summary>
        /// Besides the cab outline, caches the whole-vehicle placement and the child outline frame.
        /// SetActive and SetVehiclePlacementFrameColor do nothing until these are set.
        /// </summary>
        private GameObject GetTruckPlacement()
        {
            if (truckPlacement == null)
            {
                truckPlacement = transform.GetComponent<VehicleVisualPlacement>().cabOutline;
            }

            if (vehiclePlacement == null)
            {
                vehiclePlacement = transform.GetComponent<VehicleVisualPlacement>().vehiclePlacement;
                outlineFrame = gameObject.GetComponentInChildren<FrameVisual>();
            }

            return truckPlacement;
        }

        /// <summary>
        /// Heights are zeroed so only ground-plane distance counts. A truck 2 units off and
        /// trailers 3 and 5 off give {2, 4}, which sums to 6.
        /// </summary>
        private float[] CalculateDistances(GameObject truckPlacement, GameObject[] trailerPlacement)
        {
            float truckDistance = 0f;
            float trailerDistance = 0f;

            Vector3 vehiclePosition = GameManager.Instance.Vehicle.transform.position;
            vehiclePosition.y = 0;
            Vector3 outlnePosition = truckPlacement.transform.position;
            outlnePosition.y = 0;

            if (GameManager.Instance.Vehicle != null)
            {
                truckDistance = Vector3.Distance(vehiclePosition, outlnePosition);
            }


            if (GameManager.Instance.Trailers != null)
            {
                float trailerSum = 0f;
                for (int i = 0; i < GameManager.Instance.Trailers.Length; i++)
                {
                    Vector3 trailerPosition = GameManager.Instance.Trailers[i].transform.position;
                    Vector3 trailerOutlinePosition = trailerPlacement[i].transform.position;

                    trailerPosition.y = 0;
                    trailerOutlinePosition.y = 0;
                    trailerSum += Vector3.Distance(trailerPosition, trailerOutlinePosition);
                }
                trailerDistance = trailerSum / GameManager.Instance.Trailers.Length;
            }

            return new float[] { truckDistance, trailerDistance };
        }

        #endregion

        #region ParkingStarted event

        /// <summary>
        /// Raised when a vehicle enters the active, unvisited checkpoint.
        /// </summary>
        public event Action<Checkpoint> ParkingStarted;

        private void OnParkingStarted()
        {
            if (ParkingStarted != null)
            {
                ParkingStarted(this);
            }
        }

        #endregion

        #region track bus indicator

        /// <summary>
        /// Raised when the hold condition is first met, and paired with HideBusIndicator when it
        /// breaks.
        /// </summary>
        public event Action<Checkpoint> ShowBusIndicator;

        private void OnShowBusIndicator()
        {
            if (ShowBusIndicator != null)
            {
                ShowBusIndicator(this);
            }
        }
        public event Action<Checkpoint> HideBusIndicator;

        private void OnHideBusIndicator()
        {
            if (HideBusIndicator != null)
            {
                HideBusIndicator(this);
            }
        }
        #endregion
    }
}
