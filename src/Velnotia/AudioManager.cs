using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velnotia
{
	/// <summary>
	/// Plays the game's sounds by key at the sound level the settings keep.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioManager : Singleton<AudioManager>
	{
		[Serializable]
		public class Sound
		{
			public string key;
			public AudioClip clip;
		}

		public List<Sound> sounds = new List<Sound>();

		public static AudioManager GetInstance()
		{
			return (AudioManager)mInstance;
		}

		/// <summary>
		/// A key with no clip plays nothing.
		/// </summary>
		public void playSoundByKey(string key)
		{
			Sound sound = sounds.Find(s => s.key == key);
			if (sound != null)
			{
				GetComponent<AudioSource>().PlayOneShot(sound.clip, RpgData.SoundLevel);
			}
		}
	}
}
