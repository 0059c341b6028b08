/*
 * Keeps one audio-playing object alive across scene loads and switches its music through static
 * calls. The instance getter finds an existing component lazily, while Awake registers the first
 * one and destroys later duplicates. MusicIfAllowed chooses title or game music by the loaded
 * level index. Game music picks its clip by helperscript.currentStageIndex and plays only when
 * helperscript.music is true. Clip changes always go StopMusic, assign the clip, set the volume,
 * then StartMusic.
 */
using UnityEngine;

public class singeltonscript : MonoBehaviour {

	static bool IsAllowed = true;
	static bool IsPlaying;

	private static singeltonscript _instance;
	
	/// <summary>
	/// Returns null when no such component exists in the loaded scenes, which is why the static
	/// methods check it before touching audio.
	/// </summary>
	public static singeltonscript instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<singeltonscript>();
				if(_instance!=null)
					DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;				
		}
	}

	void Awake(){
		
		// The first Awake wins; any later copy, for example one placed again in a reloaded scene,
		// destroys its own game object.
		if(_instance == null){
			_instance=this;
			DontDestroyOnLoad(this);
		}
		else
		{
			if(this != _instance){
				Destroy(gameObject);
			}
		}

	}

	public static void StopMusic()
	{		
		IsAllowed = false;
		IsPlaying = false;		
		if(instance != null)        
			instance.audio.Stop();
	}

	public static void MuteMusic()
	{
		if(instance != null)
           	instance.audio.volume = 0;
	}
	

	public static void UnMuteIfAllowed()
	{
		if(helperscript.music)
		{
			UnMuteMusic();
		}
	}      

	static void UnMuteMusic()
	{
		if(instance != null)
		{
			// Volume depends on the clip: the "drm" clip comes back at 0.5, any other at 1.
			if(instance.audio.clip.name=="drm")
			instance.audio.volume=0.5f;
			else
			instance.audio.volume = 1;
		}
	}
	static void StartMusic()
	{
		IsAllowed = true;
		// Makes no null check, so callers test instance before calling it.
		instance.audio.Play();
	}
	
	static void GameMusicIfAllowed()
	{
		if(helperscript.music)
		{


			// Stage indices 30 and above get "jungle"; 0 to 29 get "Bounce&Bang".
			if(helperscript.currentStageIndex>29)
			{
				if(instance!=null && instance.audio!=null)
				{
					if(instance.audio.clip.name!="jungle")
					{
					StopMusic();
					instance.audio.clip = Resources.Load ("jungle") as AudioClip;
					instance.audio.volume=0.3f;
					StartMusic();
					}
					else if(instance.audio.clip.name=="jungle" && instance.audio.volume==0)
					{
						instance.audio.volume=0.3f;
					}
				}
			}
			else
			{
			if(instance!=null && instance.audio.clip.name!="Bounce&Bang")
			{
				StopMusic();
				instance.audio.clip = Resources.Load ("Bounce&Bang") as AudioClip;
				instance.audio.volume=0.3f;
				StartMusic();
			}
			else if(instance!=null && instance.audio.clip.name=="Bounce&Bang" && instance.audio.volume==0)
				{
					instance.audio.volume=0.3f;
				}
			}
		}
	}

	public static void MusicIfAllowed()
	{
		if(Application.loadedLevel == 1 )
		{
			   GameMusicIfAllowed();     	
		}else
		{
			TitleMusic();		   	
		}
	} 

	static void  TitleMusic()
	{
		// Reloads "drm" when no clip is set or a different one is; otherwise it only unmutes if
		// music is enabled.
		if(instance!=null && instance.audio!=null && (instance.audio.clip==null || instance.audio.clip.name!="drm"))
		{
			StopMusic();
			instance.audio.clip = Resources.Load ("drm") as AudioClip;
			if(helperscript.music)
				instance.audio.volume=0.3f;
			else 
				MuteMusic();
			StartMusic();
			instance.audio.loop=true;
		}
		else
		{
			UnMuteIfAllowed();
		}
	}
}
