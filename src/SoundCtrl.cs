/*
 * Plays the game's sound effects through a pool of AudioSources found on child objects. The first
 * instance to run Start becomes the static soundCtrl. Each Play method sends a fixed clip index, 0
 * to 10, through GetAudio, so the clips array must have at least eleven entries.
 */
using UnityEngine;

public class SoundCtrl : MonoBehaviour {
	public AudioClip[] clips;
	AudioSource[] sounds;
	AudioSource scoreAddAudio;
	public static SoundCtrl soundCtrl = null; 
	public static SoundCtrl GetSound(){
		return soundCtrl;
	}

	void Start(){
		if (soundCtrl == null) {
			soundCtrl = this;
		}
		// The pool is filled only in Start, so the play methods cannot be used before this.
		sounds = this.transform.GetComponentsInChildren<AudioSource> ();
	}

	AudioSource GetAudio(){
		AudioSource audio = null;
		for (int i = 0; i < sounds.Length; i++) {
			if (sounds[i].isPlaying == false) {
				audio = sounds [i];
				break;
			}
		}
		// When every source is busy, the first one is stopped and reused, cutting off whatever it
		// was playing.
		if (audio == null) {
			audio = sounds [0];
			audio.Stop ();
		}
		return audio;
	}

	public void PlayGameOver(){
		GetAudio ().PlayOneShot (clips [0]);
	}

	public void PlayReplay(){
		GetAudio ().PlayOneShot (clips [1]);
	}

	public void PlayBuyGold(){
		GetAudio ().PlayOneShot (clips [2]);
	}


	public void PlayGameOverShake(){
		GetAudio ().PlayOneShot (clips [3]);
	}

	public void PlayHitGeo(){
		GetAudio ().PlayOneShot (clips [4]);
	}


	public void PlayHitAdd(){
		GetAudio ().PlayOneShot (clips[5]);
	}

	public void PlayBallEnd(){
		GetAudio ().PlayOneShot (clips[6]);
	}

	public void PlayBallFire(){
		GetAudio ().PlayOneShot (clips[7]);
	}


	/// <summary>
	///  得分累加声音，持续播放，归零时停止
	/// </summary>
	public void PlayScoreAdd(){
		// The chosen source is kept so StopPlayScoreAdd can stop it later.
		scoreAddAudio = GetAudio ();
		scoreAddAudio.PlayOneShot (clips[8]);
	}


	public void PlayShake(){
		GetAudio ().PlayOneShot (clips[9]);
	}


	public void PlayCollect(){
		GetAudio ().PlayOneShot (clips[10]);
	}

	public void StopPlayScoreAdd(){
		// This must follow a PlayScoreAdd call, since scoreAddAudio is assigned only there; Stop
		// also ends any other one-shot on that source.
		if (scoreAddAudio.isPlaying) {
			scoreAddAudio.Stop ();
		}
	}
}
