/*
 * Acts as a singleton holding clip arrays by category, plus helpers for playing one-shots with
 * random pitch and volume and for building configured audio sources. Awake publishes the instance,
 * so other code can only use it after that. Volumes are scaled by the global setting in
 * SetupManager.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	public static AudioManager instance;

	[Header("clips")]
	public AudioClip[] weaponSwingClips0;
	public AudioClip[] blockImpactClips0;
	public AudioClip[] weaponBreakClips0;
	public AudioClip[] weaponClashClips0;
	public AudioClip[] weaponHitClips0;
	public AudioClip[] characterHitClips0;
	public AudioClip[] characterStunnedClips0;
	public AudioClip[] characterBlockClips0;
	public AudioClip[] characterKickClips0;
	public AudioClip[] characterDefeatedClips0;
	public AudioClip[] footstepClips0;
	public AudioClip[] weaponPartSpin0;
	public AudioClip[] weaponPartLand0;
	public AudioClip[] characterTalkClips0;
	public AudioClip[] leafCurrencyPickUp0;
	public AudioClip[] healthUpgradePickUp0;
	public AudioClip[] popup0;
	public AudioClip[] rainDropLand0;
	public AudioClip[] intro0;
	public AudioClip[] ginsengPickUp0;
	public AudioClip[] ginsengDrop0;
	public AudioClip[] buzzClips0;
	public AudioClip[] flyLoopClips0;
	public AudioClip[] digLoopClips0;
	public AudioClip[] rockHit0;

	void Awake () {
		instance = this;
	}

	public void PlaySound(AudioSource _source, AudioClip _clip, float _pMin, float _pMax, float _vMin, float _vMax, float _pAdd = 0){
		if (_source != null && _clip != null) {
			// _pAdd shifts the random pitch; range 0.9–1.1 with _pAdd 0.2 gives 1.1–1.3.
			_source.pitch = Random.Range (_pMin, _pMax) + _pAdd;
			float volumeAdd = 0.125f;
			// Adds 0.125 before scaling; range 0.5–0.7 with audioVolume 0.8 yields 0.5–0.66.
			_source.volume = (Random.Range (_vMin, _vMax) + volumeAdd) * SetupManager.instance.audioVolume;
			_source.PlayOneShot (_clip);
		}
	}

	public AudioSource CreateAudioSource(bool _2D, bool _playOnAwake, bool _loop, Transform _parent, float _dstMin, float _dstMax){
		AudioSource mySource = null;
		GameObject objI = new GameObject ("audioSourceO");
		Transform tr = objI.transform;
		// Without a parent the object stays at scene root and its transform is not reset.
		if (tr != null && _parent != null) {
			tr.parent = _parent;
			BasicFunctions.ResetTransform (tr);
		}

		if (objI != null) {
			AudioSource sourceI = objI.AddComponent<AudioSource> ();
			if (sourceI != null) {
				// spatialBlend 0 is fully 2D and 1 fully 3D; linear rolloff fades to silence at
				// maxDistance.
				sourceI.spatialBlend = _2D ? 0.0f : 1.0f;
				sourceI.playOnAwake = _playOnAwake;
				sourceI.loop = _loop;
				sourceI.rolloffMode = AudioRolloffMode.Linear;
				sourceI.minDistance = _dstMin;
				sourceI.maxDistance = _dstMax;
				// The source starts muted, so callers must set the volume, as PlaySound does.
				sourceI.volume = 0;
				mySource = sourceI;
			}
		}
		return mySource;
	}
}
