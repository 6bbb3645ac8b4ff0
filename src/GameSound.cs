using System.Collections.Generic;
using UnityEngine;

// The game's sounds: one-shot clips, the ride and grind loops by speed, and the gacha and battle music. Silent while sound is off.
public class GameSound : MonoBehaviour {
	AudioSource se;
	AudioSource ride;
	AudioSource grind;
	AudioSource music;
	float timeGrind;	//the grind loop stops when switchGrind is no longer called
	Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	void Awake() {
		se = gameObject.AddComponent<AudioSource>();
		ride = loop("ride");
		grind = loop("grind");
		music = gameObject.AddComponent<AudioSource>();
	}

	void Start() {
		if(DB.instance.gameMode == DB.GameMode.BATTLE) {
			playMusic("wait", true);
		}
	}

	void Update() {
		if(timeGrind > 0f) {
			timeGrind -= Time.deltaTime;
			if(timeGrind <= 0f) {
				grind.Stop();
			}
		}
	}

	public void put(string name, float volume) {
		if(DB.instance.IsSound) {
			se.PlayOneShot(clip(name), volume);
		}
	}

	public void pushAdjust(float velocity) {
		put("push", Mathf.Clamp(1f - velocity / 15f, 0.2f, 1f));	//a kick at speed is softer
	}

	public void switchRide(bool isRide, float velocity) {
		if(isRide && DB.instance.IsSound) {
			speed(ride, velocity);
		} else if(ride.isPlaying) {
			ride.Stop();
		}
	}

	public void switchGrind(float velocity) {
		if(DB.instance.IsSound) {
			speed(grind, velocity);
			timeGrind = 0.1f;
		}
	}

	public void StartGacha() {
		playMusic("gacha", true);
	}

	public void EndGacha() {
		music.Stop();
	}

	public void StartBattle() {
		playMusic("battle", false);
	}

	public void EndWait() {
		music.Stop();
	}

	//Stops the loops and clips; music has its own ends.
	public void stop() {
		se.Stop();
		ride.Stop();
		grind.Stop();
	}

	void speed(AudioSource a, float velocity) {
		a.volume = Mathf.Clamp01(velocity / 20f);
		a.pitch = 0.8f + Mathf.Clamp01(velocity / 20f) * 0.6f;
		if(!a.isPlaying) {
			a.Play();
		}
	}

	void playMusic(string name, bool isLoop) {
		if(DB.instance.IsSound) {
			music.clip = clip(name);
			music.loop = isLoop;
			music.Play();
		}
	}

	AudioSource loop(string name) {
		AudioSource a = gameObject.AddComponent<AudioSource>();
		a.clip = clip(name);
		a.loop = true;
		return a;
	}

	AudioClip clip(string name) {
		if(!clips.ContainsKey(name)) {
			clips[name] = Resources.Load<AudioClip>("Sound/" + name);
		}
		return clips[name];
	}
}
