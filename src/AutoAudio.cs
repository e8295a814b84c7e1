using UnityEngine;

/// <summary>
/// Removes one-shot sound objects once their clip has finished playing.
/// </summary>
public class AutoAudio : MonoBehaviour {


	// Update is called once per frame
	void Update () {
		if (!gameObject.GetComponent<AudioSource> ().isPlaying) {
			Destroy (gameObject);
        }
	}
}
