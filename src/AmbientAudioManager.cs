/*
 * Fades a set of child audio sources in while the player is in the parent area and out otherwise.
 * Start collects each child AudioSource, records its starting volume in a parallel list and mutes
 * it, then unparents this object. Update then eases each source toward its recorded volume times
 * the global audio setting, or toward zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class AmbientAudioManager : MonoBehaviour {

	[HideInInspector]
	Transform myTransform;
	[HideInInspector]
	public AreaScript myAreaScript;

	[HideInInspector]
	public List<AudioSource> myAudioSources;
	[HideInInspector]
	public List<float> myVolumesOriginal;

	void Start(){
		myTransform = transform;
		// The parent is read here, before the unparenting below, because afterwards it is gone.
		myAreaScript = myTransform.parent.GetComponent<AreaScript> ();
		myAudioSources = new List<AudioSource> ();
		myVolumesOriginal = new List<float> ();
		if (myTransform != null) {
			foreach (Transform childI in myTransform) {
				if (childI != null && childI.GetComponent<AudioSource> () != null) {
					AudioSource audioI = childI.GetComponent<AudioSource> ();
					myAudioSources.Add (audioI);
					myVolumesOriginal.Add (audioI.volume);
					audioI.volume = 0;
				}
			}
			myTransform.parent = null;
		}
	}

	void Update(){
		
		bool audioOn = false;

		if (GameManager.instance != null) {
			if (GameManager.instance.curPlayerArea == myAreaScript && !GameManager.instance.playerInTitle) {
				audioOn = true;
			}

			if(myAudioSources != null){
				if (myAudioSources.Count > 0) {
					for (int i = 0; i < myAudioSources.Count; i++) {
						if (myAudioSources [i] != null) {
							// Example: recorded volume 0.8 with audioVolume 0.5 gives a target of
							// 0.4.
							float target = audioOn ? myVolumesOriginal [i] * SetupManager.instance.audioVolume : 0.0f;
							float speed = 1.25f;
							// Each frame covers a fraction 1.25 × deltaTime of the remaining gap
							// (about 2% at 60 fps), so fades slow as they approach the target.
							float newVol = Mathf.Lerp (myAudioSources [i].volume, target, speed * Time.deltaTime);
							myAudioSources [i].volume = newVol;

							// Lists stay index-aligned. A source is disabled once below 0.0125
							// while it fades out.
							if (!audioOn) {
								if (myAudioSources [i].volume <= 0.0125f) {
									myAudioSources [i].enabled = false;
								}
							} else {
								if (myAudioSources [i].enabled == false) {
									myAudioSources [i].enabled = true;
								}
							}
						}
					}
				}
			}
		}
	}
}
