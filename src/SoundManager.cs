/*
 * Plays and stops the game's audio through one scene-wide instance reached via Instance, which is
 * set in Awake and cleared in OnDestroy. Most effect methods check that their source is assigned
 * and that UIManager.isSoundEffectsEnabled is true before playing. The music methods check
 * UIManager.isMusicEnabled instead, and stop the other music tracks so that one track plays at a
 * time. Start collects the child sources that stopAllSounds later walks, so stopAllSounds depends
 * on Start having run first.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	//Player
	public AudioSource uncleGrandpaPickupCoin;
	public AudioSource uncleGrandpaKnockback;
	public AudioSource uncleGrandpaPowerUpActivate;
	public AudioSource uncleGrandpaWalking;
	public AudioSource susieScreaming;
	public AudioSource susieTakingDamage;

	//Enemy Generic
	public AudioSource enemySpawn;
	public AudioClip enemySpawnClip;
	public AudioSource enemyHourseKilled;
	public AudioSource enemyLampKilled;
	public AudioSource enemyFanKilled;
	public AudioSource enemyWalkHorse;
	public AudioSource enemyWalkLamp;
	public AudioSource enemyWalkFan;
	public AudioSource enemyFanStunned;

	//Coin
	public AudioSource coinDroppingSpawn;
	public AudioSource coinSuckingUG;

	//Threat
	public AudioSource tentacleSpawn;

	//Weapon
	public AudioSource weaponShoot;
	/// <summary>
	/// Variants of the same hit sound; playWeaponHitWall picks one at random each time through
	/// playRandomSoundArray.
	/// </summary>
	public AudioSource[] weaponHitWall;
	public AudioSource weaponPickup;
	public AudioSource weaponHitTentacle;

	//Feedback
	public AudioSource tigerComboFeedback;
	public AudioSource crowdComboFeedback;

	//Interface
	public AudioSource interfaceButtonPress;
	public AudioSource interfaceButtonBack;
	public AudioSource interfaceButtonWrong;
	public AudioSource interfaceOptionSelect;
	public AudioSource interfaceStart;
	public AudioSource interfacePause;
	public AudioSource interfaceGameOver;
	public AudioSource interfaceHighscore;
	public AudioSource interfaceNewWave;

	//Environment
	public AudioSource transitionLavaUp;
	public AudioSource transitionLavaLoop;
	public AudioSource transitionLavaDown;

	//Background
	public AudioSource inGameMusic;
	public AudioSource menuLoop1;
	public AudioSource menuLoop2;
	public AudioSource menuLoopTransition;

	//others
	private AudioSource[] allAudioSources;
	
	/// <summary>
	/// Instance returns null before Awake runs and after OnDestroy, so callers reaching it at those
	/// times get null.
	/// </summary>
	private static SoundManager _instance = null;
	public static SoundManager Instance{
		get{
			return _instance;
		}
	}
	
	void Awake(){
		// A later Awake on another SoundManager replaces this reference.
		_instance = this;
	}
	
	void Start () {
		// Starts at full volume, undoing the 0.3 level that inGameMusicTurnDownPause may have set.
		inGameMusic.volume = 1f;
		// Gathered once, and Unity's default leaves out inactive children, so sources added or
		// activated later are not stopped by stopAllSounds.
		allAudioSources = gameObject.GetComponentsInChildren<AudioSource>();
	}
	
	void Update () {
	
	}

	void OnDestroy(){
		_instance = null;
	}

	/// <summary>
	/// Picks one source with equal odds by splitting the roll into equal bands. With 3 sources,
	/// div is 33 and iterations is 3, so rolls 0-32, 33-65 and 66-98 play sources 0, 1 and 2; the
	/// roll stays below div * iterations, so it always falls in a band. An empty array plays
	/// nothing, and a null array would throw on Length.
	/// </summary>
	private void playRandomSoundArray (AudioSource[] sources) {
		if(sources.Length > 0) {
			int div = 100 / sources.Length;
			// With 7 sources, div is 14 and iterations is 7, so the roll is 0 to 97 and each
			// source owns a band of 14 values.
			int iterations = 100 / div;
			int roll = Random.Range (0, div * iterations);
			for (int i=0; i<iterations; i++) { 
				if(roll < (div + (i*div))) {
					sources [i].Play ();
					break;
				}
			}
		}
	}

	private IEnumerator playSoundWithDelay (float delay, AudioSource sound) {
		// Counts real time, so the delay still runs out while Time.timeScale is zero, for example
		// during a pause.
		float targetTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < targetTime) {
			yield return new WaitForEndOfFrame ();
		}
		// The source may have been destroyed during the wait, and Unity's null check also catches
		// destroyed objects.
		if (sound != null) {
			sound.Play ();
		}
	}

	/// <summary>
	/// Only acts when effects are turned off; turning them back on plays nothing until the next
	/// play call.
	/// </summary>
	public void alterSoundEffects () {
		if (!UIManager.isSoundEffectsEnabled) {
			stopAllSounds();
		}
	}

	/// <summary>
	/// Only the in-game track is started or stopped here; the menu loops are left as they are.
	/// </summary>
	public void alterMusic () {
		if (UIManager.isMusicEnabled) {
			if(!inGameMusic.isPlaying) {
				inGameMusic.Play();
			}		
		}
		else {
			inGameMusic.Stop();
		}
	}
	
	public void stopAllSounds(){
		for(int i=0; i<allAudioSources.Length; i++){
			// Music sources are skipped, so turning effects off leaves the current music playing.
			if(allAudioSources[i] != inGameMusic && allAudioSources[i] != menuLoop1 && allAudioSources[i] != menuLoop2 && allAudioSources[i] != menuLoopTransition){
			   allAudioSources[i].Stop();		
			}
		}
	}

	//player
	public void playUncleGrandpaPickupCoin(){
		if(uncleGrandpaPickupCoin != null){
			if(UIManager.isSoundEffectsEnabled){
			  uncleGrandpaPickupCoin.Play();
			}	
		}
	}

	public void playUncleGrandpaKnockback(){
		if(uncleGrandpaKnockback != null){
			if(UIManager.isSoundEffectsEnabled){
			  uncleGrandpaKnockback.Play();
			}	
		}
	}

	public void playUncleGrandpaPowerUpActivate(){
		if(uncleGrandpaPowerUpActivate != null){
			if(UIManager.isSoundEffectsEnabled){  
			  uncleGrandpaPowerUpActivate.Play();
		    }
		}
	}

	public void stopUncleGrandpaPowerUpActivate(){
		if(uncleGrandpaPowerUpActivate != null){
			if(UIManager.isSoundEffectsEnabled){  
				uncleGrandpaPowerUpActivate.Stop();
			}
		}
	}

	public void playUncleGrandpaWalking(){
		// The isPlaying guard stops repeated calls, such as one per frame while moving, from
		// restarting the loop from its start.
		if(!uncleGrandpaWalking.isPlaying){
			if(UIManager.isSoundEffectsEnabled){  
			  uncleGrandpaWalking.Play();
			}
		}
	}

	/// <summary>
	/// Stops even when effects are disabled, so the walk sound cannot be left running.
	/// </summary>
	public void stopUncleGrandpaWalking(){
		uncleGrandpaWalking.Stop();
	}

	public void playSusieScreaming(){
		if(susieScreaming != null){
			// Ignores calls while the scream is still playing, so overlapping triggers do not cut
			// it off.
			if(!susieScreaming.isPlaying){
				if(UIManager.isSoundEffectsEnabled){
					susieScreaming.Play();
				}
			}	
		}
	}

	public void playSusieTakingDamage(){
		if(susieTakingDamage != null){
			if(!susieTakingDamage.isPlaying){
				if(UIManager.isSoundEffectsEnabled){
					susieTakingDamage.Play();
				}
			}	
		}
	}

	//Enemy Generic
	public void playEnemySpawn(){
		if(enemySpawn != null){
			if(UIManager.isSoundEffectsEnabled){
			 // PlayOneShot layers the clip over any copy still sounding, so spawns close together
			 // are each heard instead of restarting one sound.
			 enemySpawn.PlayOneShot(enemySpawnClip); 
			}
		}
	}

	public void playEnemyFanStunned(){
		if(enemyFanStunned != null){
			if(UIManager.isSoundEffectsEnabled){
			   enemyFanStunned.Play();
			}		
		}
	}

	public void playHourseKilled(){
		if(enemyHourseKilled != null){
			if(UIManager.isSoundEffectsEnabled){
			  enemyHourseKilled.Play();
			}		
		}
	}

	public void playLampKilled(){
		if(enemyLampKilled != null){
			if(UIManager.isSoundEffectsEnabled){
			  enemyLampKilled.Play();
			}		
		}
	}

	public void playFanKilled(){
		if(enemyFanKilled != null){
			if(UIManager.isSoundEffectsEnabled){
			  enemyFanKilled.Play();
			}		
		}
	}

	public void playEnemyWalkHorse(){
		if(enemyWalkHorse !=null){
			if(UIManager.isSoundEffectsEnabled){
			 enemyWalkHorse.Play();
			}
		}
	}

	public void playEnemyWalkLamp(){
		if(enemyWalkLamp !=null){
			if(UIManager.isSoundEffectsEnabled){
				enemyWalkLamp.Play();
			}
		}
	}

	public void playEnemyWalkFan(){
		if(enemyWalkFan != null){
			// Ignores calls while the fan walk sound is playing, so it keeps running instead of
			// restarting.
			if(!enemyWalkFan.isPlaying){
				if(UIManager.isSoundEffectsEnabled){
				  enemyWalkFan.Play();
				}
			}

		}
	}

	public void stopWalkFan(){
		if(enemyWalkFan != null){
			// Stops only a playing source, and is not gated by the effects setting.
			if(enemyWalkFan.isPlaying){
				enemyWalkFan.Stop();
			}
			
		}
	}

	//Coin
	public void playCoinDroppingSpawn(){
		if(coinDroppingSpawn !=null){
			if(UIManager.isSoundEffectsEnabled){
			   coinDroppingSpawn.Play();
			}		
		}
	}

	public void playCoinSuckingUG(){
		if(coinSuckingUG != null){
			if(UIManager.isSoundEffectsEnabled){
			  coinSuckingUG.Play();
			}		
		}
	}

	//Threat
	public void playTentacleSpawn(){
		if(tentacleSpawn != null){
			if(UIManager.isSoundEffectsEnabled){
			  tentacleSpawn.Play();
			}		
		}
	}

	//Weapon
	 public void playWeaponShoot(){
		if(weaponShoot != null){
			if(UIManager.isSoundEffectsEnabled){
			  weaponShoot.Play();
		    }
		}
	}

	public void playWeaponPickup(){
		if(weaponPickup != null){
			if(UIManager.isSoundEffectsEnabled){
			  weaponPickup.Play();
			}		
		}
	}

	public void playWeaponHitWall(){
		if(weaponHitWall !=null){
			if(UIManager.isSoundEffectsEnabled){
			  // A null array is skipped by the check above, and an empty one plays nothing.
			  playRandomSoundArray(weaponHitWall);
			}
		  }
	}

	public void playWeaponHitTentacle(){
		if(weaponHitTentacle != null){
			if(UIManager.isSoundEffectsEnabled){
			   weaponHitTentacle.Play();
			}
		}
	}

	//Feedback
	public void playTigerComboFeedback(){
		if(tigerComboFeedback != null){
			if(UIManager.isSoundEffectsEnabled){
			   tigerComboFeedback.Play();
			}	
		}
	}
	
	public void playCrowdComboFeedback(){
		if(crowdComboFeedback != null){
			if(UIManager.isSoundEffectsEnabled){
			  crowdComboFeedback.Play();
			}
		}
	}

	//Interface
	public void playInterfaceButtonPress(){
		if(interfaceButtonPress != null){
			if(UIManager.isSoundEffectsEnabled){
			  interfaceButtonPress.Play();
			}
		}
	}

	public void playInterfaceButtonBack(){
		if(interfaceButtonBack != null){
			if(UIManager.isSoundEffectsEnabled){
			  interfaceButtonBack.Play();
			}
		}
	}

	public void playInterfaceButtonWrong(){
		if(interfaceButtonWrong != null){
			 if(UIManager.isSoundEffectsEnabled){
			   interfaceButtonWrong.Play();
			 }
		}
	}

	public void playInterfaceOptionSelect(){
		if(interfaceOptionSelect != null){
			if(UIManager.isSoundEffectsEnabled){
			  interfaceOptionSelect.Play();
			}
		}
	}

	public void playInterfaceStart(){
		if(interfaceStart != null){
			 if(UIManager.isSoundEffectsEnabled){
			   interfaceStart.Play();
			 }
		}
	}

	public void playInterfaceGameOver(){
		if(interfaceGameOver != null){ 
			if(UIManager.isSoundEffectsEnabled){
			  interfaceGameOver.Play();
			}	
		}
	}

	public void playInterfaceHighscore(){
		if(interfaceHighscore != null){
			if(UIManager.isSoundEffectsEnabled){
			   interfaceHighscore.Play();
			}	
		}
	}

	public void playInterfacePause(){
		if(interfacePause != null){
			if(UIManager.isSoundEffectsEnabled){
			  interfacePause.Play();
			}	
		}
	}

	public void playInterfaceNewWave(){
		if(interfaceNewWave != null){
			if(UIManager.isSoundEffectsEnabled){
			  interfaceNewWave.Play();
			}	
		}
	}

	//Environment
	public void playTransitionLavaUp(){
		if(transitionLavaUp != null){
			if(UIManager.isSoundEffectsEnabled){
			  transitionLavaUp.Play();
			}	
		}
	}

	public void playTransitionLavaLoop(){
		if(transitionLavaLoop != null){
			if(UIManager.isSoundEffectsEnabled){
				// The loop starts 1.82 seconds of real time later, after the lava-up sound. The
				// coroutine runs on this object, so it ends if the object is disabled or destroyed
				// before the delay is over.
				StartCoroutine(playSoundWithDelay(1.82f, transitionLavaLoop));
			}
		}
	}

	public void playTransitionLavaDown(){
		if(transitionLavaDown != null){
			if(UIManager.isSoundEffectsEnabled){
			  transitionLavaDown.Play();
			}	
		}
	}

	//Background
	public void inGameMusicTurnDownPause(){
		// Lowers the music to 30 percent while paused; inGameMusicTurnUpPause and playInGameMusic
		// set it back to 1.
		inGameMusic.volume = 0.3f;
	}

	public void inGameMusicTurnUpPause(){
		inGameMusic.volume = 1f;
	}

	public void playMenuLoop1(){
		if(menuLoop1 != null){
			// A call while loop 1 is already playing does nothing, so the track does not restart.
			if(!menuLoop1.isPlaying){
				if(UIManager.isMusicEnabled){
					menuLoop1.Play();
					// Stops the other three tracks so that only loop 1 is heard.
					menuLoop2.Stop ();
					menuLoopTransition.Stop ();
					inGameMusic.Stop ();
				}
			}
		}
	}

	public void playMenuLoop2(){
		if(menuLoop2 != null){
			// Unlike playMenuLoop1, this has no isPlaying guard, so each call restarts loop 2.
			if(UIManager.isMusicEnabled){
				menuLoopTransition.Stop ();
				menuLoop2.Play();
			}
		}
	}

	public void playMenuLoopTransition(){
		if(menuLoopTransition != null){
			if(UIManager.isMusicEnabled){
				// Ends loop 1 as the transition starts. playMenuLoop2 then stops the transition,
				// which gives the order loop 1, transition, loop 2.
				menuLoop1.Stop ();
				menuLoopTransition.Play();
			}
		}
	}

	public void playInGameMusic(){
		if(inGameMusic != null){
			if(UIManager.isMusicEnabled){
				menuLoop1.Stop ();
				menuLoop2.Stop ();
				menuLoopTransition.Stop();
				// Resets the volume in case a pause left it at 0.3.
				inGameMusic.volume = 1f;
				inGameMusic.Play();
			}
		}
	}
}
