using UnityEngine;

[System.Serializable]
public class music : MonoBehaviour {
	[System.NonSerialized]
	static bool isPlay = true;
	private AudioSource bgAudio;
	// Use this for initialization
	public void Start () {
		// Only the first instance ever started keeps isPlay true; a later one removes its own
		// object while the kept one is there.
		if (!isPlay) {
			if (GameObject.FindGameObjectsWithTag ("bgmusic").Length > 1)
				Destroy (gameObject);
		} else {
			isPlay = false;
			DontDestroyOnLoad(this);
		}
		bgAudio = (AudioSource)GameObject.Find ("bgMusic").GetComponent (typeof(AudioSource));
		
		if (bgAudio != null) {
			// Values other than 1 or 0 leave playback unchanged; an unset key reads as 0 and
			// pauses.
			if (PlayerPrefs.GetInt ("KEY_MUSIC")== 1) {
				if (!bgAudio.isPlaying) bgAudio.Play();
			} else if (PlayerPrefs.GetInt ("KEY_MUSIC") == 0) {
				if (bgAudio.isPlaying) bgAudio.Pause();
			}
		}
	}
}
