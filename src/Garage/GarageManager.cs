/*
 * Keeps the garage's displayed vehicle, its switch buttons, the menu background and the saved
 * vehicle choice in step with each other. Start subscribes to the buttons, the menu manager, game
 * settings and the garage config. It then runs initialization now, or later when
 * ApplicationInitialization raises its event. Every path that changes the shown vehicle ends in
 * OnGarageVehicleChanged. That call refreshes button visibility and raises GarageVehicleChanged
 * for listeners such as GarageRotation. Closing the "Garage" menu writes the current vehicle type
 * to the config and saves it.
 */
using UnityEngine;
using Settings;
using Tools;
using GraphicsQualitySystem;
using Performance;
using System;


namespace Garage
{
    public class GarageManager : MonoBehaviour
    {
        public GameObject backgroundGameObject;
        public Button switchCarNextButton;
        public Button switchCarPreviousButton;
        public bool colorPicker;

		// Singleton
		private static GarageManager instance;
		/// <summary>
		/// Static event raised by OnGarageManagerInitialized once HandleInitializedEvent has
		/// finished its setup; subscribers need no GarageManager reference.
		/// </summary>
		public static Action GarageManagerInitialized;
		/// <summary>
		/// Raised with the vehicle now on display after a button switch, after an outside type
		/// change, and once during initialization.
		/// </summary>
		public Action< GarageVehicle > GarageVehicleChanged;
		private int clickNum;
		/// <summary>
		/// When true, Next and Previous wrap past the list ends and the buttons' visibility is
		/// never touched; when false, moves past an end are ignored and the blocked button is
		/// hidden.
		/// </summary>
		public bool cyclicList = true;

		/// <summary>
		/// Found lazily with FindObjectOfType on first access and then cached; stays null while no
		/// GarageManager is in the scene.
		/// </summary>
		public static GarageManager Instance
		{
			get
			{
				if( instance == null )
				{
					instance = FindObjectOfType( typeof(GarageManager) ) as GarageManager;
				}

				return instance;
			}
		}

        public static void OnGarageManagerInitialized()
        {
            if( GarageManagerInitialized != null )
            {
                GarageManagerInitialized();
            }
        }

        private void Start()
        {
            InitEvents();
        }

        private void InitEvents()
        {
            switchCarNextButton.ButtonUp += HandleSwitchCarNextButtonPressed;
            // The next button switches on ButtonUp and the previous button on ButtonDown.
            switchCarPreviousButton.ButtonDown += HandleSwitchCarPreviousButtonPressed;

			MenuManager.Instance.MenuOpen += HandleMenuOpen;
			MenuManager.Instance.MenuClose += HandleMenuClose;

			Settings.GameSettings.Instance.levelSettings.VehicleTypeChanged += HandleVehicleTypeChangedOutside;
			GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleChangedOutside;

			// If initialization already finished, the handler runs at once; otherwise it waits for
			// the event, so setup happens exactly at the first point both sides are ready.
			if( ApplicationInitialization.IsInitialized ) {
				HandleInitializedEvent();
			}
			else {
				ApplicationInitialization.InitializedEvent += HandleInitializedEvent;
			}
		}

		private void HandleInitializedEvent()
		{
			// Unsubscribes first so the handler acts only once even if the event fires again.
			ApplicationInitialization.InitializedEvent -= HandleInitializedEvent;

			if( backgroundGameObject == null )
			{
				backgroundGameObject = GameObject.Find( "Backgrounds" );
			}
			
			// The garage menu may already be open before initialization ends; replaying its open
			// hides the background that would otherwise stay visible.
			if( backgroundGameObject != null && MenuManager.Instance.CurrentMenu )
			{
				HandleMenuOpen( MenuManager.Instance.CurrentMenu);
			}

			// On devices rated Medium_Slow or slower, combined directional lightmaps are swapped
			// for non-directional ones.
			if( DevicePerformance.Instance.ClassSlowerEqual( DevicePerformanceClass.Medium_Slow ) && LightmapSettings.lightmapsMode == LightmapsMode.CombinedDirectional ) {
				LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
			}

			// Initialization is announced first, then the current vehicle is pushed out so
			// listeners set up their state (button visibility, camera zoom) for it.
			OnGarageManagerInitialized();
			OnGarageVehicleChanged( GarageVehiclesList.Instance.CurrentGarageVehicle );
		}

		private void OnDestroy()
		{
			GarageConfigDataManager.Instance.Config.CurrentGarageVehicleTypeChanged -= HandleCurrentGarageVehicleChangedOutside;

			// The settings and menu singletons are unsubscribed only when they still exist, which
			// keeps teardown from throwing if they are already gone.
			if( GameSettings.Instance != null )
			{
				Settings.GameSettings.Instance.levelSettings.VehicleTypeChanged -= HandleVehicleTypeChangedOutside;
			}

			if( MenuManager.Instance != null )
			{
				MenuManager.Instance.MenuClose -= HandleMenuClose					;
				MenuManager.Instance.MenuOpen -= HandleMenuOpen;
			}
		}

        private void HandleMenuClose( MenuWindow obj )
        {
			if( obj.name == "Garage" )
			{
				// Persists the vehicle that was on display when the garage closed, so the saved
				// choice follows the last switch.
				GarageConfigDataManager.Instance.Config.CurrentVehicleType = GarageVehiclesList.Instance.CurrentGarageVehicle.vehicleType;
                GarageConfigDataManager.Instance.SaveGarageConfig();

                if ( MenuManager.Instance != null )
                {
                    // One-shot subscription: the background is restored when the next menu has
                    // finished opening, not at the moment the garage closes.
                    MenuManager.Instance.MenuOpened += HandleMenuOpenedAfterClosingGarage;
                }
            }
        }

        private void HandleMenuOpenedAfterClosingGarage( MenuWindow obj )
        {
            if ( MenuManager.Instance != null )
            {
                MenuManager.Instance.MenuOpened -= HandleMenuOpenedAfterClosingGarage;
            }

            if ( backgroundGameObject != null )
            {
                backgroundGameObject.SetActive( true );
            }
        }

		private void HandleMenuOpen(MenuWindow obj )
		{
			// Only the menu named "Garage" hides the background; other menus leave it as it is.
			if( obj.name == "Garage" )
			{
				if( backgroundGameObject != null )
				{
					backgroundGameObject.SetActive( false );
				}
			}
		}

		private void HandleSwitchCarNextButtonPressed( Button obj )
		{
			// In a non-cyclic list, pressing Next on the last vehicle does nothing, and no change
			// event is raised.
			if( cyclicList || !GarageVehiclesList.Instance.IsSelectedLast() )
			{
                Debug.Log("devuser--GarageManager--Next");
				GarageVehiclesList.Instance.ShowNext();
				OnGarageVehicleChanged( GarageVehiclesList.Instance.CurrentGarageVehicle );		
			}
		}

		private void HandleSwitchCarPreviousButtonPressed( Button obj )
		{
			if( cyclicList || !GarageVehiclesList.Instance.IsSelectedFirst() )
			{
                Debug.Log("devuser--GarageManager--Previous");
                GarageVehiclesList.Instance.ShowPrevious();
				OnGarageVehicleChanged( GarageVehiclesList.Instance.CurrentGarageVehicle );		
			}
		}

        /// <summary>
        /// Sets each arrow's visibility from the list position, for example hiding Previous on the
        /// first vehicle. Cyclic lists skip this, so they keep whatever visibility the buttons
        /// already had.
        /// </summary>
        private void CheckSwitchCarButtonsVisibility()
        {
            if ( !cyclicList )
            {
                if ( GarageVehiclesList.Instance.IsSelectedFirst() )
                {
                    switchCarPreviousButton.gameObject.SetActive( false );
                }
                else
                {
                    switchCarPreviousButton.gameObject.SetActive( true );
                }

                if ( GarageVehiclesList.Instance.IsSelectedLast() )
                {
                    switchCarNextButton.gameObject.SetActive( false );
                }
                else
                {
                    switchCarNextButton.gameObject.SetActive( true );
                }
            }
        }

        private void OnGarageVehicleChanged( GarageVehicle garageVehicle )
        {
            CheckSwitchCarButtonsVisibility();

            if ( GarageVehicleChanged != null )
            {
                GarageVehicleChanged( garageVehicle );
            }
		}

		private void HandleVehicleTypeChangedOutside( VehicleType vehicleType )
		{
			// Does nothing when the requested type is already shown, so an unchanged setting
			// raises no vehicle-changed event.
			if( GarageVehiclesList.Instance.CurrentGarageVehicle.vehicleType != vehicleType )
			{
				if( GarageVehiclesList.Instance.TryShowSpecificVehicle( vehicleType ) )
				{
					OnGarageVehicleChanged( GarageVehiclesList.Instance.CurrentGarageVehicle );
				}
				else
				{
					Debug.LogWarning( "GarageManager: VehicleType was changed outside to \"" + vehicleType.ToString() + "\" - which is not present in GarageVehiclesList" );
				}
			}
		}

		private void HandleCurrentGarageVehicleChangedOutside( VehicleType vehicleType )
		{
			// Unlike the settings handler, there is no equality check, so a change to the current
			// type still raises the event. The vehicle passed on is looked up by type rather than
			// read from CurrentGarageVehicle.
			if( GarageVehiclesList.Instance.TryShowSpecificVehicle( vehicleType ) )
			{
				OnGarageVehicleChanged( GarageVehiclesList.Instance.GetGarageVehicleOfVehicleType( vehicleType ) );
			}
			else
			{
				Debug.LogWarning( "GarageManager: VehicleType was changed outside to \"" + vehicleType.ToString() + "\" - which is not present in GarageVehiclesList" );
			}
		}
    }
}
