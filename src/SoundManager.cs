/*
 * Plays the game's audio: inspector-assigned AudioSources plus one created in code, with a bank of
 * clips that the public Play methods load onto those sources. Most prop and hit sounds share
 * hitSource and larger events share effects2Source. Each new request on a source replaces its clip
 * and cuts off whatever that source was playing. Awake registers the first instance as the one
 * SharedController returns, builds the extra source and starts a background track chosen by a
 * counter kept in PlayerPrefs. Several Play and Stop methods have empty bodies and play nothing.
 */
using System;
using UnityEngine;
using System.Collections;


public class SoundManager : MonoBehaviour
{
	public AudioSource backgroundSource;
	public AudioSource musicSource;
	public AudioSource effectsSource;
	public AudioSource hitSource;
	public AudioSource countDownSource;
	public AudioSource effects2Source;
	/// <summary>
	/// Created in Awake rather than assigned in the inspector, so it is null until Awake has run;
	/// only PlayRattenBambooSound plays it.
	/// </summary>
	AudioSource rattenBambooSource;

	
	/// <summary>
	/// Indexed by PlayRandomSound with a stored key that is capped at 1, so at least two entries
	/// are needed.
	/// </summary>
	public AudioClip[] goatSounds;
	
	public AudioClip goatJumpClip;
	public AudioClip metalCollisionClip;
	public AudioClip treeSound;
	public AudioClip cheerSound;
	public AudioClip fallingLeavesClip;	
	public AudioClip horseClip;

	public AudioClip[] startingClips;
	
	public AudioClip missionCompleteSound;
	
	public AudioClip[] explosionSounds;
	public AudioClip waterClip;
	public AudioClip boltClip;
	
	public AudioClip otherCollisionClip;
	
	public AudioClip barrelClip;
	public AudioClip barrel3Clip;
	public AudioClip benchClip;
	public AudioClip busStopClip;
	public AudioClip carClip;
	
	public AudioClip metalFenceClip;
	public AudioClip palletClip;
	public AudioClip roadBarrierClip;
	public AudioClip signboardClip;
	public AudioClip tireClip;	
	public AudioClip trashClip;
	public AudioClip grillClip;
	
	
	public AudioClip pumpkinCarrotClip;
	public AudioClip containerClip;
	public AudioClip packClip;
	
	public AudioClip lightsOutClip;
	public AudioClip monsterClip;
	public AudioClip mailboxClip;
	public AudioClip powerboxClip;
	public AudioClip footballClip;
	public AudioClip evacClip;
	public AudioClip ladderClip;
	public AudioClip gasBottleClip;	
	public AudioClip t72Clip;
	public AudioClip wallClip;
	public AudioClip woodenFenceClip;	
	public AudioClip rattenbambooClip;	
	public AudioClip crateClip;
	
	public AudioClip[] audienceSounds;
	public AudioClip[] femaleSounds;
	public AudioClip[] animalSounds;	
	/// <summary>
	/// Awake indexes this with a key cycling 0, 1, 2, so at least three tracks are needed.
	/// </summary>
	public AudioClip[] backgroundMusics;
	
	 
	/// <summary>
	/// Set only by the first SoundManager to wake; later instances leave it unchanged, so
	/// SharedController keeps returning that first one.
	/// </summary>
	private static SoundManager sharedInstance = null;
	
	private void Awake()
	{
		if (sharedInstance == null) {
			sharedInstance = this;
		}
		
		// The extra source lives on this GameObject with full volume and linear rolloff, and waits
		// for an explicit Play call.
		rattenBambooSource = gameObject.AddComponent<AudioSource>();
		rattenBambooSource.volume = 1.0f;
		rattenBambooSource.playOnAwake = false;
		rattenBambooSource.rolloffMode = AudioRolloffMode.Linear;
		
		hitSource.volume = 0.7f;
		
		// GetInt returns 0 when the key has never been saved, so the first run plays track 0.
		int musicKey = PlayerPrefs.GetInt("MusicKey");		
		backgroundSource.volume = 0.4f;
		backgroundSource.clip = backgroundMusics[musicKey];		
		backgroundSource.Play();
		// Advance the counter for the next load: 0 becomes 1, 1 becomes 2, and 2 becomes 3, which
		// wraps back to 0.
		musicKey++;
		if (musicKey == 3) {
			musicKey = 0;
		}
		// Save writes the new counter to disk now instead of waiting for the application to quit.
		PlayerPrefs.SetInt("MusicKey", musicKey);
		PlayerPrefs.Save();
	}
	
	private void Start () {
		backgroundSource.volume = 0.4f;
	}
	
	/// <summary>
	/// Two seconds after it starts, plays a random opening clip and schedules PlayRandomSound every
	/// 20 seconds, beginning 20 seconds later. It then resets the background volume once that clip
	/// ends.
	/// </summary>
	IEnumerator PlayStartingClip()
	{
		yield return new WaitForSeconds(2);
		effectsSource.clip = startingClips[UnityEngine.Random.Range(0, startingClips.Length)];		
		effectsSource.Play();
		InvokeRepeating("PlayRandomSound", 20, 20);
		StartCoroutine(IncreaseVolume());
	}
	
	IEnumerator IncreaseVolume()
	{
		// Waits for the full length of the clip PlayStartingClip just assigned, then sets the
		// background level.
		yield return new WaitForSeconds(effectsSource.clip.length);
		backgroundSource.volume = 0.4f;
	}
	
	public void PlayGoatMove()
	{
	}
	
	public void PlayWaterSound()
	{
		effects2Source.clip = waterClip;
		effects2Source.Play();
	}
	
	public void PlayBreathFireSound()
	{
		// No clip is assigned here, so this replays whatever effects2Source already holds: its
		// inspector clip or the last clip another method gave it.
		effects2Source.Play();
	}
	
	public void PlayBox1Sound()
	{
		// Replays the clip hitSource currently holds, which is whichever clip the last hit method
		// assigned.
		hitSource.Play();
	}
	
	public void PlayStrawSound()
	{		
		hitSource.Play();
	}	
	
	public void PlayPackSound()
	{
		hitSource.clip = packClip;
		hitSource.Play();
	}
	
	public void PlayArrowRainSound()
	{
		effects2Source.Play();
	}	
	
	public void PlayFallingLeavesClip()
	{
		effects2Source.clip = fallingLeavesClip;
		effects2Source.Play();
	}
	
	public void PlayShroomSound()
	{
		effects2Source.Play();
	}
	
	public void PlayPumpkinCarrotSound()
	{
		hitSource.clip = pumpkinCarrotClip;		
		hitSource.Play();
	}
	
	public void PlayMetalSound()
	{
		hitSource.clip = metalCollisionClip;
		hitSource.Play();
	}
	
	public void PlayWoodSound()
	{
		hitSource.clip = otherCollisionClip;
		hitSource.Play();
	}
	
	public void PlayTreeSound()
	{
		hitSource.clip = treeSound;
		hitSource.Play();
	}
	
	public void PlayCheerSound()
	{
		hitSource.clip = cheerSound;
		hitSource.Play();
	}
	
	public void PlayExplosionSound()
	{
		// Random.Range with int arguments excludes the upper bound, so any index from 0 to
		// Length-1 can be picked; the array must not be empty.
		effects2Source.clip = explosionSounds[UnityEngine.Random.Range(0, explosionSounds.Length)];
		effects2Source.Play();
	}
	
	public void PlayAudienceSound()
	{
		hitSource.clip = audienceSounds[UnityEngine.Random.Range(0, audienceSounds.Length)];
		hitSource.Play();
	}	
	
	public void PlayCountDownSound()
	{
		// This class never assigns a clip to countDownSource, so it plays the one set on the
		// component.
		countDownSource.Play();
	}
	
	public void PlayContainerSound()
	{		
		hitSource.clip = containerClip;
		hitSource.Play();
	}
	
	public void StopGoatMove()
	{
	}
	
	public void PlayBoltClip()
	{
	}
	
	public void PlayTimeIncrementSound()
	{
	}
	
	public void PlayGrillSound()
	{
		hitSource.clip = grillClip;		
		hitSource.Play();
	}
	
	/// <summary>
	/// Called by name through InvokeRepeating. Reads the stored key, adds one and caps the result
	/// at 1, then saves it. A stored 0 becomes 1 and a stored 1 stays 1, so from the first call on
	/// goatSounds[1] is played.
	/// </summary>
	private void PlayRandomSound()
	{				
		int randomSoundKey = PlayerPrefs.GetInt("RandomSoundKey");		
		randomSoundKey++;
		if (randomSoundKey > 1) {
			randomSoundKey = 1;
		}
		PlayerPrefs.SetInt("RandomSoundKey", randomSoundKey);
		PlayerPrefs.Save();
		effectsSource.clip = goatSounds[randomSoundKey];
		effectsSource.Play();		
	}
	
	public void PlayCowSound()
	{		
	}
	
	public void PlayHorseSound()
	{
		hitSource.clip = horseClip;		
		hitSource.Play();
	}
	
	public void PlayNeighSound()
	{
		 
	}
	
	public void PlayBucketSound()
	{
						
	}
	
	public void PlayBrazierSound()
	{
						
	}
	
	public void PlayBarrel1Sound()
	{
								
	}
	
	public void PlayBarrel2Sound()
	{
						
	}
	
	public void PlayTableSound()
	{
		
	}
	
	public void PlayCoinSound()
	{
	}
	
	public void PlayCartSound()
	{
	}
	
	public void PlayFlowerSound()
	{
	}	
	
	public void PlayMissionCompleteSound()
	{
		effects2Source.clip = missionCompleteSound;
		effects2Source.Play();
	}	
	
	public void PlayFemaleSound()
	{		
		hitSource.clip = femaleSounds[UnityEngine.Random.Range(0, femaleSounds.Length)];
		hitSource.Play();
	}
	
	public void PlayAnimalSound()
	{
		hitSource.clip = animalSounds[UnityEngine.Random.Range(0, animalSounds.Length)];
		hitSource.Play();
	}
	
	public void PlayCarHitClip()
	{
		hitSource.clip = carClip;
		hitSource.Play();
	}
	
	public void PlaySharkSound()
	{
	}
	
	public void PlayAnimals20Sound()
	{
	}
	
	public void PlayAnimals60Sound()
	{
	}
	
	public void PlayGameOverSound()
	{
	}
	
	public void PlayHeartSound()
	{
	}
	
	public void PlayPoopSound()
	{
	}
	
	public void PlayBoltSound()
	{
		effects2Source.clip = boltClip;
		effects2Source.Play();
	}	
	
	public void PlayBarrelClip()
	{
		hitSource.clip = barrelClip;
		hitSource.Play();
	}
	
	public void PlayBarrel3Sound()
	{
		hitSource.clip = barrel3Clip;
		hitSource.Play();
	}
	
	public void PlayBenchClip()
	{
		hitSource.clip = benchClip;
		hitSource.Play();
	}
	
	public void PlayBusStopClip()
	{
		hitSource.clip = busStopClip;
		hitSource.Play();		
	}
	
	public void PlayMetalFence()
	{		
		hitSource.clip = metalFenceClip;
		hitSource.Play();
	}
	
	public void PlayPalletClip()
	{		
		hitSource.clip = palletClip;
		hitSource.Play();
	}
	
	public void PlayRoadBarrierClip()
	{		
		hitSource.clip = roadBarrierClip;
		hitSource.Play();
	}
	
	public void PlaySignboardClip()
	{		
		hitSource.clip = signboardClip;
		hitSource.Play();
	}
	
	public void PlayTireClip()
	{		
		hitSource.clip = tireClip;
		hitSource.Play();
	}
	
	public void PlayTrashClip()
	{		
		hitSource.clip = trashClip;
		hitSource.Play();
	}
	
	public void PlayGoatJumpSound()
	{
		effects2Source.clip = goatJumpClip;
		effects2Source.Play();		
	}
	
	public void PlayMonsterSound()
	{		
		hitSource.clip = monsterClip;
		hitSource.Play();
	}
	
	public void PlayMailboxSound()
	{		
		hitSource.clip = mailboxClip;
		hitSource.Play();
	}
	
	public void PlayPowerBoxSound()
	{		
		hitSource.clip = powerboxClip;
		hitSource.Play();
	}
	
	public void PlayEvacSound()
	{		
		hitSource.clip = evacClip;
		hitSource.Play();
	}
	
	public void PlayFootballSound()
	{		
		effects2Source.clip = footballClip;
		effects2Source.Play();
	}
	
	public void PlayLadderSound()
	{				
		hitSource.clip = ladderClip;	
		hitSource.Play();
	}
	
	public void PlayGasBottleSound()
	{		
		hitSource.clip = gasBottleClip;
		hitSource.Play();
	}
	
	public void PlayT72Sound()
	{		
		hitSource.clip = t72Clip;
		hitSource.Play();
	}
	
	public void PlayWallSound()
	{		
		hitSource.clip = wallClip;
		hitSource.Play();
	}
	
	public void PlayWoodenFenceSound()
	{		
		hitSource.clip = woodenFenceClip;
		hitSource.Play();
	}
	
	public void PlayCrateSound()
	{		
		hitSource.clip = crateClip;
		hitSource.Play();
	}
	
	public void PlayRattenBambooSound()
	{		
		rattenBambooSource.clip = rattenbambooClip;
		// A separate source means this clip does not cut off sounds playing on hitSource.
		rattenBambooSource.Play();
	}
	
	/// <summary>
	/// Returns null until some SoundManager has run Awake.
	/// </summary>
	public static SoundManager SharedController()
	{
		return sharedInstance;
	} 		
}
