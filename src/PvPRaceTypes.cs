/*
 * Holds each cup's race scenes as four scene assets per cup and turns them into scene names on
 * request. GetRaces reads them through the static instance set in Awake, so an instance must have
 * woken first. An unknown cup name falls back to the Egg Cup.
 */
using UnityEngine;
using System.Collections.Generic;
using Seltemex.JumpJetRex;

public class PvPRaceTypes : GameBehavior
{
	public const string EGG_CUP = "Egg Cup";
	public const string HERBIVORE_CUP = "Herbivore Cup";
	public const string CARNIVORE_CUP = "Carnivore Cup";
	public const string ROCKET_CUP = "Rocket Cup";

	public static PvPRaceTypes instance;

	public Object[] EggCup = new Object[4];
	public Object[] HerbivoreCup = new Object[4];
	public Object[] CarnivoreCup = new Object[4];
	public Object[] RocketCup = new Object[4];

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Names come back in array order, which CurrentRace indexes by round number.
	/// </summary>
	public static List<string> GetRaces(string selectedCup)
	{
		var sceneNames = instance.EggCup;
		
		switch(selectedCup)
		{
			case HERBIVORE_CUP:
			sceneNames = instance.HerbivoreCup;
			break;
			
			case CARNIVORE_CUP:
			sceneNames = instance.CarnivoreCup;
			break;
			
			case ROCKET_CUP:
			sceneNames = instance.RocketCup;
			break;
		}

		var output = new List<string>();
		foreach (var scene in sceneNames)
		{
			// The scene asset's name is the scene's name (its ToString adds the asset's type).
			output.Add(scene.name);
		}

		return output;
	}



}
