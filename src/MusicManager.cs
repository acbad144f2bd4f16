using UnityEngine;
using DG.Tweening;
/**
 * Singleton that manages the games music
 **/
public class MusicManager : MonoBehaviour {
	private string currentmusic;
	private AudioSource mainSource,tempSource;
	//singleton instance
	private static MusicManager m_instance;
	
	public static MusicManager Instance{
		get{
			return m_instance;
		}
	}
	public AudioSource Music{
		get{
			return mainSource;
		}
	}
	//crossfades between the current music and a new music
	public void SetMusic(string fnm){
		//dont change the music
		if(currentmusic!=fnm){
			//a crossfade still running is finished first
			if(tempSource!=null) DOTween.Complete(tempSource);
			//create a new source
			tempSource=gameObject.AddComponent<AudioSource>();
			tempSource.volume=PlayerPrefs.GetFloat("musicVol",0.5f);
			currentmusic=fnm;

			//create a new source for the new music
			//load the music file
			AudioClip clip=(AudioClip)Resources.Load("sounds/"+fnm);
			tempSource.clip=clip;
			tempSource.loop=true;
			//if the main source is playing, crossfade
			if(mainSource!=null && mainSource.isPlaying){
				//crossfade the sources..
				mainSource.DOFade(0,3f);
				tempSource.volume=0;
				tempSource.Play();
				tempSource.DOFade(PlayerPrefs.GetFloat("musicVol",0.5f),3f).OnComplete(()=>{
					OnCrossfaded();
				});
			}else{
				//else, just set the sources...
				mainSource=tempSource;
				mainSource.Play();
				tempSource=null;
			}
			//wait until crossfade is completed, and then...
		}



	}
	/// <summary>
	/// Expects tempSource to hold the incoming source and mainSource the outgoing one.
	/// </summary>
	public void OnCrossfaded(){
		//crossfade is completed
		//destroy main source
		mainSource.Stop ();
		Destroy(mainSource);
		//set temp source as main source
		mainSource=tempSource;
		tempSource=null;
	}
	void Awake(){
		m_instance=this;
		currentmusic=string.Empty;
	}
	public float Volume{
		get{
			return Music.volume;
		}
		set{
			Music.volume=value;
		}
	}
	void Start () {
		SetMusic("ColorBuddies/ColorBuddiesTheme");
	}
	public void Stop(){
		// Fades out before stopping. The source stays attached, so Restart can play it again.
		mainSource.DOFade(0,3f).OnComplete(()=>{
			mainSource.Stop();
		});
	}
	public void StopImmediatelly(){
		mainSource.Stop();
	}
	public void StartImediatelly(){
		mainSource.volume=PlayerPrefs.GetFloat("musicVol",0.5f);
		mainSource.Play ();
	}
	public void Restart(){
		// Does nothing if music is already playing; otherwise fades in from silence over 3
		// seconds.
		if(!mainSource.isPlaying){
			mainSource.volume=0;
			mainSource.Play();
			mainSource.DOFade(PlayerPrefs.GetFloat("musicVol",0.5f),3f);
		}
	}
	public void PlayLevelOver(){
		mainSource.volume=PlayerPrefs.GetFloat("musicVol",0.5f);
		AudioClip clip=(AudioClip)Resources.Load("sounds/levelFailedJingle");
		mainSource.clip=clip;
		mainSource.Play();
	}
	/// <summary>
	/// Only swaps the clip; playback is not started here.
	/// </summary>
	public void SetMusicImediatelly(string m){
		AudioClip clip=(AudioClip)Resources.Load("sounds/"+m);
		mainSource.clip=clip;
	}

}
