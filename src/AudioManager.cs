/*
 * Scene singleton holding the audio sources; on Start it sets the global listener volume to 1 or 0
 * from the saved sound setting.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	public static AudioManager Instance;
	
	public AudioListener AudioListener;
	public AudioSource MusicSource;
	public AudioSource EffectsSource;
	
	void Start()
	{
		Instance = this;
		AudioListener.volume = Player.Instance.GetPlayerData().SoundEnabled ? 1 : 0;
	}
}
