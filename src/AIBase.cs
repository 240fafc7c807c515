using System;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public abstract class AIBase
{
	protected const string kXMLElementAIData = "AI";
	protected const string kXMLElementAIUFOs = "UFOSpawnQty";

	protected AIPlanType _typeID;
	protected XCOMGame _game;
	Dictionary<LocationType, int> ufoSpawnQty;

	public abstract List<Location> GenerateLocations();

	public AIBase(XCOMGame game)
	{
		_game = game;
	}

	public AIPlanType ID
	{
		get
		{
			return _typeID;
		}
	}
	
	public List<MessageBase> GenerateUFOLandingMessages(int numUFOsInOrbit, List<Location> gameLocations)
	{
		List<MessageBase> ufoMessages = new List<MessageBase>();
		
		List<LocationType> panickedLocations = new List<LocationType>();
		foreach(Location location in gameLocations)
		{
			if(location.IsPanicked)
				panickedLocations.Add(location.ID);
		}

		Dictionary<LocationType,int> ufoFromOrbitSpawns = new Dictionary<LocationType, int>();
		
		//  UFOs in Orbit
		List<LocationType> tempPanicLocations = new List<LocationType>(panickedLocations);
		LocationType ufoDestination = LocationType.Orbit;
		
		// At most 4 UFOs can come down from orbit per round, and a negative count is treated as
		// none.
		int orbitUFONum = Mathf.Clamp(numUFOsInOrbit, 0, 4);
		
		if(orbitUFONum > 0)
		{
			// Orbit UFOs must land somewhere real. Excluding Orbit here, together with the
			// panicked locations, keeps them on Earth.
			panickedLocations.Add(LocationType.Orbit); // can have UFOS in orbit twice in a row
			
			for(int i = 0; i < orbitUFONum; i++)
			{
				tempPanicLocations.Clear();
				tempPanicLocations.AddRange(panickedLocations);
				
				ufoDestination = GetUFODestination(tempPanicLocations);
				
				if(ufoDestination== LocationType.Orbit || ufoDestination == LocationType.INVALID)
				{
					Debug.Log("UFOs from orbit has invalid location: " + ufoDestination);
					Debug.Break();
				}
				
				if(ufoFromOrbitSpawns.ContainsKey(ufoDestination))
					ufoFromOrbitSpawns[ufoDestination]++;
				else
				{
					ufoFromOrbitSpawns.Add(ufoDestination, 1);
				}
			}
			ufoMessages.Add(new MessageUFOFromOrbit(ufoFromOrbitSpawns));
			
			// Remove orbit now, so that it doesn't get chosen twice in a row
			panickedLocations.Remove(LocationType.Orbit);
		}
		else
		{
			// The null keeps index 0 reserved for the orbit message, so the landing waves always
			// start at index 1.
			ufoMessages.Add(null);
		}
		
		// Generate new UFOS
		int ufoNum = GetNumberOfStageUFOsToSpawn();
		
		// Int Range excludes its upper bound, so this gives 3 or 4 waves.
		int LandingWaves = UnityEngine.Random.Range(3, 5); // number of times to spawn UFOs this round
		int numUfosThisWave = 0;
		// Spreads the UFOs evenly and gives the first waves one extra each for the remainder. For
		// example, 10 UFOs over 3 waves gives 4, 3, 3.
		int minUfosPerWave = ufoNum / LandingWaves;
		int remainderUfos = ufoNum % LandingWaves;
		
		for (int i = 0; i < LandingWaves; i++) 
		{
			// The dictionary is emptied so each wave message lists only its own landings.
			ufoFromOrbitSpawns.Clear();

			numUfosThisWave = minUfosPerWave;
			if(i < remainderUfos)
				numUfosThisWave++;

			for(int j = 0; j < numUfosThisWave; j++)
			{
				// GetUFODestination may be overridden, so it gets a fresh copy of the exclusion
				// list each time rather than the shared one.
				tempPanicLocations.Clear();
				tempPanicLocations.AddRange(panickedLocations);
				
				ufoDestination = GetUFODestination(tempPanicLocations);
				
				if(ufoFromOrbitSpawns.ContainsKey(ufoDestination))
					ufoFromOrbitSpawns[ufoDestination]++;
				else
				{
					ufoFromOrbitSpawns.Add(ufoDestination, 1);
				}
			}
			ufoMessages.Add(new MessageUFOAppear(ufoFromOrbitSpawns));
		}
		
		return ufoMessages;
	}
	
	/// <summary>
	/// Generates messages for each crisis result
	/// </summary>
	/// <returns>The crisis messages.</returns>
	/// <param name="roundNum">Round number.</param>
	public List<MessageBase> GenerateCrisisMessages(int roundNum)
	{
		// get number of crisis
		int crisisNum = GetNumberOfCrises(roundNum);

		List<MessageBase> crisisMessages = new List<MessageBase>();

		for(int i = 0; i < crisisNum; i++)
		{
			crisisMessages.Add(new MessageCrisis());
		}

		return crisisMessages;
	}

	/// <summary>
	/// Generates the enemy base messages.
	/// </summary>
	/// <returns>The base enemy messages.</returns>
	/// <param name="roundNum">Round number.</param>
	public List<MessageBase> GenerateBaseEnemyMessages(int roundNum)
	{
		// get number of base enemies to spawn
		int numEnemies = GetNumberOfEnemies(roundNum);
		
		List<MessageBase> baseEnemies = new List<MessageBase>();
		
		for(int i = 0; i < numEnemies; i++)
		{
			baseEnemies.Add(new MessageEnemyBase());
		}
		
		return baseEnemies;
	}

	/// <summary>
	/// Generates Exalt messages for the round
	/// </summary>
	/// <returns>The exalt messages.</returns>
	/// <param name="roundNum">Round number.</param>
	public List<MessageBase> GenerateExaltMessages(int roundNum)
	{
		// get number of Exalt to spawn
		int numExalt = GetNumberOfExalt(roundNum);
		
		List<MessageBase> exalt = new List<MessageBase>();
		
		for(int i = 0; i < numExalt; i++)
		{
			exalt.Add(new MessageExalt());
		}
		
		return exalt;
	}

	#region AI Modifiers

	/// <summary>
	/// Gets the pause time modifier. This will add (or subtract if negative) time from the global panic level timer.
	/// </summary>
	/// <returns>Number of seconds to add or subtract to the global panic timer</returns>
	public virtual float GetPauseTimeModifier()
	{
		return 0.0f;
	}

	/// <summary>
	/// Gets the alien type difficulty modifier, this will add (or subtract if negative) a number between
	/// 0 (Minimum Grade) and 3 (SuperCommander) to the difficulty index attached to UFOS spawned on locations
	/// in this round. This is used to decide higher alien grades during a mission, as well as potentially
	/// HQ darts health.
	/// </summary>
	/// <returns>The alien type difficulty modifier.</returns>
	public virtual int GetAlienTypeDifficultyModifier()
	{
		return 0;
	}

	/// <summary>
	/// Gets the final mission round spawn modifier, which will add (number positive) or subtract (number negative) UFOS
	/// to the budget for missions this round (if the HQ is a target)
	/// </summary>
	/// <returns>The final mission round spawn modifier.</returns>
	public virtual int GetFinalMissionRoundSpawnModifier()
	{
		return 0;
	}

	public virtual int GetNumMessagesScrambled()
	{
		return 0;
	}

	#endregion

	#region XML

	public virtual XElement SerializeXML()
	{
		XElement parentXML = new XElement(kXMLElementAIData);

		// Save Trackers on AI
		if(ufoSpawnQty != null && ufoSpawnQty.Count > 0)
		{
			parentXML.Add(new XElement(kXMLElementAIUFOs, MessageUFOAppear.CreateXMLStringForUFOs(ufoSpawnQty)));
		}

		return parentXML;
	}

	// Subclasses may override this method to load additional data
	// However, they should always call base.DeserializeXML(xml) first
	public virtual void DeserializeXML(XElement xml)
	{
		XElement AIData = xml.Element(kXMLElementAIData);
		// With no AI element, the existing spawn counts are kept unchanged.
		if(AIData == null)
		{
			Debug.LogWarning("AIBase.Deserialize() - Unable to located AI parent");
			return;
		}

		XElement ufoSpawns = AIData.Element(kXMLElementAIUFOs);

		// An empty UFO element leaves the counts as they are. Otherwise the saved counts replace
		// them completely.
		if(ufoSpawns != null && !string.IsNullOrEmpty(ufoSpawns.Value))
		{
			if(ufoSpawnQty == null)
				ufoSpawnQty = new Dictionary<LocationType, int>();

			ufoSpawnQty.Clear();
			ufoSpawnQty = MessageUFOAppear.CreateUFODictFromXMLString(ufoSpawns.Value);
		}
	}
	#endregion

	/// <summary>
	/// Generates the budget for a round.
	/// </summary>
	/// <returns>The budget for round.</returns>
	public virtual int GenerateBudgetForRound()
	{
		// The base budget is 13, varied by 1.
		int budget = FENVIBEXTools.RandomVariance(13, 1);

		// Locations in Danger or Panic cut the budget by at most 3, and each completed mission
		// adds 1. For example, a base of 13 with 2 such locations and 1 mission gives 12.
		int panickedMinDanger_Locations = Mathf.Min(_game.GetNumberOfLocationsInState(Location.Status.Danger) + _game.GetNumberOfLocationsInState(Location.Status.Panic), 3);
		Debug.Log("NumBudget Continent Effect: " + panickedMinDanger_Locations);

		return budget - panickedMinDanger_Locations + _game.NumMissionsCompleted;
	}

	public static AIBase CreateAIForPlan(AIPlanType aiPlan, XCOMGame game)
	{
		switch(aiPlan)
		{
			case AIPlanType.Domination:
				return new AIDomination(game);
			case AIPlanType.Infiltration:
				return new AIInfiltration(game);
			case AIPlanType.Misdirection:
				return new AIMisdirection(game);
			case AIPlanType.Occupation:
				return new AIOccupation(game);
			case AIPlanType.Onslaught:
				return new AIOnslaught(game);
			case AIPlanType.Annihilation:
				return new AIAnnihilation(game);
			case AIPlanType.Suppression:
				return new AISuppression(game);
			case AIPlanType.Random:
					// Int Range excludes its upper bound, so the plan index drawn is 0 to 6, or 0
					// to 4 without the Evolution expansion. This relies on the order of the
					// AIPlanType values.
					int minRange = 7; // Max value(-2 due to 0 base) + 1 of the type array

					if(!GameSettings.EvolutionExpansion)
						minRange -= 2;
					
					// Random is handled by recursing with a concrete plan drawn from that range.
					return CreateAIForPlan((AIPlanType)UnityEngine.Random.Range(0, minRange), game);
			default:
				Debug.LogError("Unable to create AI for type: " + aiPlan);
				break;
		}

		return null;
	}

	#region Protected Methods

	/// <summary>
	/// Gets the number of stage1 UFOs to spawn.
	/// </summary>
	/// <returns>The number of stage1 UF os to spawn.</returns>
	private int GetNumberOfStageUFOsToSpawn()
	{
		// Gives 5 to 7 because the upper bound is exclusive. From round 5 onward, one more is
		// added per round, up to 3 extra. For example, round 6 with 1 mission on Hard gives (7 + 2
		// + 1) * 1.1 = 11.
		int ufoNum = UnityEngine.Random.Range(5, 8);

		// more UFOs at some rounds
		ufoNum += Mathf.Clamp(_game.RoundNumber - 4, 0, 3);

		// more UFOs for each mission completed
		ufoNum += _game.NumMissionsCompleted;

		float diffModifier = 1.0f;
		switch(_game.GameDifficulty)
		{
			case Difficulty.Tutorial:
			case Difficulty.Easy:
				diffModifier = .8f;
				break;
			case Difficulty.Normal:
				break;
			case Difficulty.Hard:
				diffModifier = 1.1f;
				break;
			case Difficulty.Expert:
				diffModifier = 1.2f;
				break;
			default:
				break;
		}

		// Rounds to the nearest whole UFO. For example, 7 on Easy gives 5.6, which rounds to 6.
		ufoNum = Mathf.RoundToInt(ufoNum * diffModifier);

		return ufoNum;
	}

	public virtual LocationType GenerateFakeUFOForecast()
	{
		return LocationType.INVALID;
	}

	/// <summary>
	/// Generates a random UFO destination, but makes sure to not send them to herself more than 1 extra time than anyone else
	/// The idea here is to spread the spawns to different locations
	/// </summary>
	/// <returns>The UFO destination.</returns>
	/// <param name="excluding">Excluding.</param>
	protected virtual LocationType GetUFODestination(List<LocationType> excluding)
	{
		// The tracker is built lazily with a zero count for every location type, unless a load has
		// already filled it.
		if(ufoSpawnQty == null)
		{
			Debug.Log ("Creating New UFO Spawn Qty");

			ufoSpawnQty = new Dictionary<LocationType, int>();
			
			List<LocationType> locTypes = Location.GetListOfLocationTypes();

			foreach(LocationType location in locTypes)
			{
				ufoSpawnQty.Add(location, 0);
			}
		}

		List<LocationType> locationsChosenFrom = Location.GetListOfLocationTypesExcluding(excluding);

		// go through locations and pick the one with the lowest spawns
		int lowestSpawnValue = Int32.MaxValue;
		FENVIBEXTools.Randomize(locationsChosenFrom);
		LocationType finalLocation = LocationType.INVALID;

		// Counts live in ufoSpawnQty across calls and rounds, so locations that were hit less
		// often are favoured over the whole game.
		foreach(LocationType loc in locationsChosenFrom)
		{
			if(ufoSpawnQty.ContainsKey(loc) && ufoSpawnQty[loc] < lowestSpawnValue)
			{
				finalLocation = loc;
				lowestSpawnValue = ufoSpawnQty[loc];
			}
		}

		// If every location is excluded, this returns INVALID and no count is changed.
		if(ufoSpawnQty.ContainsKey(finalLocation))
			ufoSpawnQty[finalLocation]++;

		return finalLocation;
	}

	/// <summary>
	/// Gets the name of the localized.
	/// </summary>
	/// <returns>The name of the localized.</returns>
	public static string GetLocalizedName(AIPlanType plan)
	{
		return Localization.Get(string.Format("InvasionPlan_{0}", plan));
	}
	
	/// <summary>
	/// These defaults are used by every plan that does not override them. Subclasses adjust them
	/// per round.
	/// </summary>
	protected virtual int GetNumberOfCrises(int roundNum)
	{
		return FENVIBEXTools.RandomVariance(3, 2);
	}
	
	protected virtual int GetNumberOfEnemies(int roundNum)
	{
		return FENVIBEXTools.RandomVariance(2, 1);
	}
	
	protected virtual int GetNumberOfExalt(int roundNum)
	{
		return FENVIBEXTools.RandomVariance(3, 1);
	}

	/// <summary>
	/// Creates the locations to correct panic levels.
	/// </summary>
	/// <returns>a list of locations.</returns>
	protected List<Location> CreateLocationsToPanicLevels(List<LocationType> locIDs, int[] panicLevelsCounts, int hqPanicLevel)
	{
		
		// populate the panic level array with the panic level for each location
		List<int> panicLevels = new List<int>();
		// The array index is the panic level and the value is how many locations start at it. For
		// example, {2, 3} gives the levels [0, 0, 1, 1, 1].
		for(int i = 0; i < panicLevelsCounts.Length; i++)
		{
			for(int j = 0; j < panicLevelsCounts[i]; j++)
			{
				panicLevels.Add(i); // add the panic level a many times as there are locations
			}
		}
		
		List<Location> aiLocations = new List<Location>();
		
		// cycle through locationIDs and panic levels, creating and combining elements to get the Location.
		while(locIDs.Count > 0 && panicLevels.Count > 0)
		{
			// get random elements, which will remove the popped element from the Collection
			LocationType id = FENVIBEXTools.GetRandomElementAndRemove(locIDs);
			int panicLevel = FENVIBEXTools.GetRandomElementAndRemove(panicLevels);
			
			aiLocations.Add(new Location(id, panicLevel));
		}
		
		// find locations with .StartingPanicLevel = hqPanicLevel
		List<Location> hqPanicLocations = new List<Location>();
		
		// The HQ is chosen only from the locations that start at hqPanicLevel.
		foreach(Location loc in aiLocations)
		{
			if(loc.StartingPanicLevel == hqPanicLevel)
			{
				hqPanicLocations.Add(loc);
			}
		}
		
		// choose one of those randomly and call locationChosen.IsHQ = true
		Location locationChosen = FENVIBEXTools.GetRandomElement(hqPanicLocations);
		
		locationChosen.IsHQ = true;

		return aiLocations;
	}
	#endregion
}
