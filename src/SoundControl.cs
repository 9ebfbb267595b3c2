/*
 * Plays one-shot and looping background clips by adding an AudioSource per sound to its own
 * GameObject, and Update destroys one-shots once they stop. Init must run to set the static
 * Instance. Nothing starts, and the background pitch is not changed, while
 * Player.instance.SoundOpen is 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundControl : MonoBehaviour {

    public static SoundControl Instance;
	/// <summary>
	/// The single looping source; a new background replaces it.
	/// </summary>
	AudioSource BG;

	/// <summary>
	/// One-shot sources still tracked, each awaiting cleanup in Update.
	/// </summary>
	List <AudioSource> audioSources = new List<AudioSource>();
	AudioSource needToDestroy;

	public void Init()
	{
		Instance = this;
	}

	public void PlaySound(string s, float _pitch = 1f)
	{
        if (Player.instance.SoundOpen == 1) return;

		ResourceManager.LoadRes(ResourceDefine.Sounds + s,
			(object[] args) => {
				AudioClip clip = args[0] as AudioClip;
                
                // Each one-shot gets a fresh source at half volume, so overlapping sounds play
                // together.
                AudioSource au = gameObject.AddComponent<AudioSource>();
				audioSources.Add (au);
                au.clip = clip;
                au.volume = 0.5f;
                au.pitch = _pitch;
                au.Play ();
			});		
	}

	public void PlaySoundBG(string s, float _pitch = 1f)
	{
        if (Player.instance.SoundOpen == 1) return;

        // The old background source is destroyed before the new clip loads, so at most one loops.
        if (BG != null) {
			StopBG ();
		}
		
		ResourceManager.LoadRes(ResourceDefine.Sounds + s,
		(object[] args) => {
			AudioClip clip = args[0] as AudioClip;

			BG = gameObject.AddComponent<AudioSource>();
            BG.loop = true;
			BG.clip = clip;
			BG.pitch = _pitch;
			BG.Play ();
		});
	}

	public void SetBGPitch(float _pitch = 1f)
	{
        if (Player.instance.SoundOpen == 1) return;
        if (BG == null) {
            return;
        }
        BG.pitch = _pitch;
	}

	public void StopBG()
	{
		Destroy (BG);
	}

	void Update(){		
		// Stepping i back after Remove keeps the next source from being skipped.
		for (int i = 0; i < audioSources.Count; i++) {

			needToDestroy = audioSources [i];			
			if (!needToDestroy.isPlaying) {
				audioSources.Remove (needToDestroy);
				Destroy (needToDestroy);
				i--;
			}
		}
	}
}
