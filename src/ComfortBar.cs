/*
 * Shows the current comfort points in a sprite-font label while a level is loaded, and each time a
 * vehicle loads it stays visible only if the configured scoring mode is Comfort.
 */
using UnityEngine;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using ParkingGame.Scoring;

public class ComfortBar : MonoBehaviour {

    public exSpriteFont scores;
    void Awake(){
        GameManager.Instance.VehicleLoaded +=LevelLoaded;
    }
    void OnDestroy(){
        // The manager may already be gone when this object is destroyed, so the handler is removed
        // only if it still exists.
        if(GameManager.Instance!=null){
            GameManager.Instance.VehicleLoaded -=LevelLoaded;

        }
    }
    void Update () {
        if(GameManager.Instance.IsLevelLoaded)  {
            scores.text = ComfortPoints.Instance.currentPoints.ToString();
        }
    }
    void LevelLoaded (){
        if (GameConfigDataManager.Instance.Config.ScoringMode == ScoringMode.Comfort){
            gameObject.SetActive(true);
        }else{
            gameObject.SetActive(false);
        }
    }

}
