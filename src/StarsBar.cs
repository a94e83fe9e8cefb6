/*
 * HUD bar that shows elapsed or remaining time, plus a row of star icons for the score level
 * reached so far. When the game manager reports a loaded vehicle, LevelLoaded resets every star
 * and sets currentStar above any valid index. Each frame, Update refreshes the time text, and
 * CheckStar turns the score's star count into an index. ManageCurrentStar then swaps the stars' on
 * and off objects as that index moves, and pulses the current star while the score's star limit is
 * under 0.15.
 */
using System;
using System.Collections;
using ParkingGame;
using ParkingGame.Gameplay;
using ParkingGame.GameConfiguration;
using UnityEngine;

public class StarsBar : MonoBehaviour
{
	public exSpriteFont elapsedTime;
	
	public exSpriteFont medalTime;
	
	public StarsBar.Star[] stars;
	
	/// <summary>
	/// Starts at -1. After a level loads it is stars.Length, so the first valid index seen is
	/// handled as a drop.
	/// </summary>
	private int currentStar = -1;
	
	private TimeFlow timeFlow;
	
	/// <summary>
	/// Lets the animation run until its time crosses the midpoint, then stops it and parks it
	/// there. If it was past the midpoint, it waits until the time falls back to the midpoint or
	/// below. Otherwise it waits until the time reaches the midpoint.
	/// </summary>
	private IEnumerator StopAnimationInMid(GameObjectAnimation animation)
	{
		float animationSecondStart = animation.animationTime * 0.5f;
		bool animationSecondStarted = animation.CurrentTime > animationSecondStart;
		if (animationSecondStarted)
		{
			while (animation.CurrentTime > animationSecondStart)
			{
				yield return null;
			}
		}
		else
		{
			while (animation.CurrentTime < animationSecondStart)
			{
				yield return null;
			}
		}

		animation.Stop();
		animation.SetAnimationTime(animationSecondStart);
	}
	
	private void Awake()
	{
		// Added here and removed in OnDestroy. The removal is skipped when the manager no longer
		// exists.
		GameManager.Instance.VehicleLoaded += new Action(this.LevelLoaded);
	}
	
	private void OnDestroy()
	{
		if (GameManager.Instance != null)
		{
			GameManager.Instance.VehicleLoaded -= new Action(this.LevelLoaded);
		}
	}
	
	private void Update()
	{
        if (GameManager.Instance.IsLevelLoaded)
        {
			switch (this.timeFlow)
			{

			case TimeFlow.Increase:
				// Adds penalty to elapsed time: 30 s elapsed plus a 5 s penalty shows 35 s.
				this.elapsedTime.text = TextUtils.TimeFormater(GameManager.Instance.ElapsedTime + GameManager.Instance.PenaltyTime);

				if(this.medalTime != null)

				{

					// Index 0 shows "-", index 1 shows twice BestTime (a BestTime of 40 shows 80),
					// and any other index shows BestTime.
					if(this.currentStar == 0)
					{

						this.medalTime.text = "-";

					}
					
					else if(this.currentStar == 1)
					
					{
						
						this.medalTime.text = TextUtils.TimeFormater(GameManager.Instance.BestTime * 2);
						
					}
					
					else
					{
						
						this.medalTime.text = TextUtils.TimeFormater(GameManager.Instance.BestTime);
						
					}
				}
				
				
				break;

			case TimeFlow.Decrease:
				UnityEngine.Debug.Log("GameManager.Instance.TimeLeft>>>>>>>>>>>>>>>>>>>>>" + GameManager.Instance.TimeLeft);
				this.elapsedTime.text = TextUtils.TimeFormater(GameManager.Instance.TimeLeft);
				break;

			}
			
			
			this.CheckStar();
        }
	}
	
	private void CheckStar()
	{
		if (GameManager.Instance.IsGameStarted)
		{
			// Turns a count into a zero-based index: 3 stars gives 2. A count of 0 gives -1, which
			// is ignored, as is any index at or above stars.Length.
			int currentStar = GameManager.Instance.Score.CalculateStarsCount() - 1;

			if (currentStar < this.stars.Length && currentStar >= 0)
			{
				this.ManageCurrentStar(currentStar);
			}

		}
	}
	
	private void ManageCurrentStar(int starIndex)
	{ 
		// Falling: the old star's running pulse is stopped at its midpoint through a coroutine,
		// its off object shows, and the star below gets its on object back.
		if (this.currentStar > starIndex)
		{
			if (this.currentStar >= 0 && this.currentStar < this.stars.Length)
			{
				if (this.stars[this.currentStar].starAnimation != null && this.stars[this.currentStar].starAnimation.IsPlaying)
				{
					base.StartCoroutine(this.StopAnimationInMid(this.stars[this.currentStar].starAnimation));
				}
				if (this.stars[this.currentStar].starOff != null)
				{
					this.stars[this.currentStar].starOff.SetActive(true);
				}
				if (this.stars[this.currentStar].starOn != null)
				{
					this.stars[this.currentStar].starOn.SetActive(false);
				}
				if (this.currentStar > 0)
				{
					this.stars[this.currentStar - 1].starOn.SetActive(true);
				}
			}
			this.currentStar = starIndex;
		}
		else if (this.currentStar < starIndex)
		{
			// Rising: the target star is switched on and the old one off. Coming from -1, only the
			// index changes.
			if (this.currentStar >= 0 && this.currentStar < this.stars.Length)
			{
				if (this.stars[starIndex].starOff != null)
				{
					this.stars[starIndex].starOff.SetActive(false);
				}
				if (this.stars[starIndex].starOn != null)
				{
					this.stars[starIndex].starOn.SetActive(true);
				}
				if (this.currentStar >= 0)
				{
					this.stars[this.currentStar].starOn.SetActive(false);
				}
				if (this.stars[starIndex].starAnimation != null && this.stars[starIndex].starAnimation.IsPlaying)
				{
					this.stars[starIndex].starAnimation.Stop();
					this.stars[starIndex].starAnimation.SetAnimationTime(this.stars[starIndex].starAnimation.animationTime * 0.5f);
				}
			}
			this.currentStar = starIndex;
		}
		// Under 0.15, the current star pulses from its midpoint. At 0.15 or above, a running pulse
		// is stopped and parked at the midpoint.
		if (GameManager.Instance.Score.CalculateStarsLimit() < 0.15f)
		{
			if (this.currentStar >= 0 && this.currentStar < this.stars.Length && !this.stars[this.currentStar].starAnimation.IsPlaying)
			{
				this.stars[this.currentStar].starAnimation.Play(this.stars[this.currentStar].starAnimation.animationTime * 0.5f);
			}
		}
		else if (this.currentStar >= 0 && this.currentStar < this.stars.Length && this.stars[this.currentStar].starAnimation.IsPlaying)
		{
			this.stars[this.currentStar].starAnimation.Stop();
			this.stars[this.currentStar].starAnimation.SetAnimationTime(this.stars[this.currentStar].starAnimation.animationTime * 0.5f);
		}
	}
	
	/// <summary>
	/// Unsubscribes before stopping, so each subscription handles a single finished cycle.
	/// </summary>
	private void HandleAnimationCycleFinished(GameObjectAnimation obj)
	{
		obj.AnimationCycleFinished -= new Action<GameObjectAnimation>(this.HandleAnimationCycleFinished);
		obj.Stop();
	}
	
	private void LevelLoaded()
	{
		// Above any valid index, so the next CheckStar takes the falling branch and only adopts
		// the new index.
		this.currentStar = this.stars.Length;
		base.StopAllCoroutines();

		// Comfort scoring hides the whole bar.
		if (GameConfigDataManager.Instance.Config.ScoringMode == ScoringMode.Comfort)
		{
			base.gameObject.SetActive(false);
		}
		else
		{
			base.gameObject.SetActive(true);
			this.elapsedTime.text = TextUtils.TimeFormater(0f);
			this.timeFlow = GameConfigDataManager.Instance.Config.TimeSettings.TimeFlow;
			// A countdown with infinite time disables per-frame updates and shows a fixed "NO
			// LIMIT". Counting up keeps updating.
			if (GameManager.Instance.IsInfiniteTime)
			{
				if (this.timeFlow == TimeFlow.Decrease)
				{
					base.enabled = false;
					this.elapsedTime.text = "NO LIMIT";
				}
				else
				{
					base.enabled = true;
				}
			}
			else
			{
				
				base.enabled = true;
				
				this.elapsedTime.text = string.Empty;
				
				if(this.medalTime != null)
				{
					this.medalTime.text = string.Empty;
				}

			}
			// Hides both objects of every star and parks its animation at the midpoint, then shows
			// only the last star's on object. Here starOn and starAnimation are used unchecked, so
			// they must be assigned.
			for (int index = 0; index < this.stars.Length; index++)
			{
				this.stars[index].starOn.SetActive(false);
				if (this.stars[index].starOff != null)
				{
					this.stars[index].starOff.SetActive(false);
				}
				this.stars[index].starAnimation.Stop();
				this.stars[index].starAnimation.SetAnimationTime(this.stars[index].starAnimation.animationTime * 0.5f);
			}
			this.stars[this.stars.Length - 1].starOn.SetActive(true);
		}
         
	}
	
	[Serializable]
	public class Star
	{
		public GameObjectAnimation starAnimation;
		
		public GameObject starOff;
		
		public GameObject starOn;
	}
}
