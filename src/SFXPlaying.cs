/*
 * Plays named sound effects through one AudioSource per effect; a name it does not know plays
 * nothing, and GameEnd stops the background music before playing its own clip.
 */
using UnityEngine;
public class SFXPlaying : MonoBehaviour
{
	[SerializeField]
	private AudioSource Shoot;	
	[SerializeField]
	private AudioSource Explosion;
	[SerializeField]
	private AudioSource Music;
	[SerializeField]
	private AudioSource GameEnd;
	void Start()
	{
		Music.playOnAwake = true;
		Music.volume = 0.05f;
	}

	public void PlayAudio(string name)
	{
		switch (name) {
			case "Shoot":
				Shoot.Play();
				break;
			case "Explosion":
				Explosion.Play();
				break;
			case "GameEnd":
				Music.Stop();
				GameEnd.Play();
				break;
		}
	}
}
