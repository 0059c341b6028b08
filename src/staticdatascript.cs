/*
 * Holds game-wide settings and level data in static fields. isAdFree picks between the paid and
 * free values for rounds and help text. InitData fills RoundColls from a flat coordinate table, so
 * it must run before RoundColls is read.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static datascript.
/// </summary>
public static class staticdatascript {

	public static List<CustomPos>[] RoundColls;
	public static bool isAdFree=true;
	public static int fireRounds_paid=9999;
	public static int fireRounds_free=9999;
	public static int gameRounds_paid=3;
	public static int gameRounds_free=2;

	public static string HelpText_free = 
		"Aim at castle and shoot to destroy .\n\nCannon:\n      Press                        keys to rotate cannon, or directly drag the cannon to set its direction and press                to shoot.\n\nReflector: \nDrag reflector from centre to place it , drag it from corners to rotate it.\n\n           Reset Key\n\n           Pause / options\n\n           Pause and use power-ups \n -Power-up activated lasts whole stage except missiles\n -3 fire rounds recharges in 15 minutes\n -Facebook invites are soley for inviting friends.";

	public static string HelpText_Paid = 
		"Aim at castle and shoot to destroy .\n\nCannon:\n      Press                        keys to rotate cannon, or directly drag the cannon to set its direction and press                to shoot.\n\nReflector: \nDrag reflector from centre to place it , drag it from corners to rotate it.\n\n           Reset Key\n\n           Pause / options\n\n           Pause and use power-ups \n -Power-up activated lasts whole stage except missiles\n -Unlimited fire rounds (premium feature)\n -2 consecutive rounds before lost(premium feature)\n -Facebook invites are soley for inviting friends.";
	public static int gameRounds()
	{
		// With isAdFree true, the call returns 3; otherwise it returns 2.
		if(isAdFree==true)
		{
			return gameRounds_paid;
		}
		return gameRounds_free;
	}

	public static int fireRounds()
	{
		if(isAdFree==true)
	{
			return fireRounds_paid;
		}
		return fireRounds_free;
	}

	public static string HelpText()
	{
		if(isAdFree==true)
		{
			return HelpText_Paid;
		}
		return HelpText_free;
	}

	public static  void InitData()
	{
		// Makes 60 slots but fills only the first 20, one per coordinate pair, so slots 20 to 59
		// stay null.
		RoundColls = new List<CustomPos>[60];
		float[] RoundCoords = new float[]
		{
			0.85f,4.64f,
			1f,4.64f,
			3.04f,5.24f,
			2.97f,3.67f,
			3.81f,5.36f,
			2.22f,2.51f,
			2.59f,7.34f,
			
			1.65f,3.6f,
			3.38f,6.58f,
			2.52f,3.14f,
			1.42f,4.47f,
			1.06f,7.48f,
			
			4.1f,2.43f,
			1.06f,7.48f,
			3.9f,4.82f,
			2.66f,6.34f,
			0.15f,3.04f,
			
			4.19f,6f,
			4.09f,6.01f,
			1.06f,7.48f
		}; 
		
		// The table is read as (x, y) pairs. For example, i = 2 gives ind = 4, which yields x =
		// 3.04 and y = 5.24.
		for (int i = 0; i < RoundCoords.Length/2; i++) {
			int ind = i*2;
			float x = RoundCoords[ind];
			float y = RoundCoords[ind+1];
			// Each filled slot is a list that holds exactly one position.
			RoundColls[i] = new List<CustomPos>(){new CustomPos() { x = x,y=y } };
		}
	}

}
