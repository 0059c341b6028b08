/*
 * Static helpers that play, mute and stop audio sources on scene objects found by name. Names
 * containing "music" are gated by helperscript.music, all others by helperscript.sEffects, and
 * names with no matching object are ignored.
 */
using System;
using UnityEngine;

public static class musicscript
{

	public static void Play(string loc,float vol)
	{
		bool isMusic=loc.Contains("music");
		if (helperscript.music && isMusic)
		{
			GameObject gobj=GameObject.Find(loc);
			if(gobj!=null)
			{
				gobj.audio.volume=vol;  
				gobj.audio.Play();	
			}
		}
		else if (helperscript.sEffects && !isMusic)
		{
			GameObject gobj=GameObject.Find(loc);
			if(gobj!=null)
			{
				gobj.audio.volume=vol;  
				gobj.audio.Play();	
			}
		}
	}
	public static void Mute(string loc)
	{
		GameObject gobj=GameObject.Find(loc);
		if(gobj!=null)
		{
			gobj.audio.volume=0f;
		}
	}
	public static void Stop(string loc)
	{
		// Both branches stop the source regardless of either setting.
		bool isMusic=loc.Contains("music");
		if (isMusic)
		{
			GameObject gobj=GameObject.Find(loc);
			if(gobj!=null)
			{
				gobj.audio.Stop();	
			}
		}
		else if (!isMusic)
		{
			GameObject gobj=GameObject.Find(loc);
			if(gobj!=null)
			{
				gobj.audio.Stop();	
			}
		}
	}
	public static void  Sound(bool val,string musicBtn)
	{
        // True turns music off and labels the button "Off". The click played afterwards counts as
        // an effect, so it sounds only when sEffects is on.
        if (val)
		{
			helperscript.music=false;
			helperscript.SetButtonValue(musicBtn,"Off");
			Stop("music");
		}
		else
		{
			helperscript.music=true;
			helperscript.SetButtonValue(musicBtn,"On");
			Play("music",1);
		}
		Play("click",1);
	}
	public static void MusicIfAllowed(){        
        singeltonscript.MusicIfAllowed();
    }

}
