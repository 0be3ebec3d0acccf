using System.Collections.Generic;
using UnityEngine;

public class StreakManager : Singleton<StreakManager>
{
	public enum StreakType {
		None = 0,
		Double,
		Triple,
		Multi,					//12 per 1.2s
		Ultra,
		Monster,
		MrTruck,
		Hoop,					//Hoop kill
		Dunk,					//Dunk
		ItalianPlumber,			//Headstomp
		Slasher,
		AngryBird,
		Rampage,				//12 in 10s
		Synchro,				//2 enemies in 1bullet
		HatTrick,				//3 per 1bullet
		ClintEastwood,			//4 per 1bullet
		Hadouken,				//10 per 15s Fireball
		Spotlight,				//Instant Multikill with laser
		Strike,
		Jousting,				//Gunblade the Longnose
		Farmed,
		Mirror,					//Bouncing Laser on Bulldoger
		Smash,
		OneJump,
		Achilles,				//Megahog kill
		Icarus,
		Zatoichi,
		Whack,
		Flea,
		COUNT
	};

	Dictionary<StreakType, string> streakData; //localization key for each type
	Dictionary<StreakType, int> index; //latest index of the streak of the type
	List<KillStreak> killedEnemies; //list containing every kill

	public override void Awake ()
	{
		base.Awake();
		killedEnemies = new List<KillStreak>(); //reinitialize the list
		streakData = new Dictionary<StreakType, string>(); //reinitialize the streak data dictionary
		index = new Dictionary<StreakType, int>(); //reinitialize the dictionary
		Dictionary<string, string[]> dict = SheetManager.Dictionaries["StreaksData"]; //read streak data from SheetManager
		foreach (KeyValuePair<string, string[]> unit in dict)
		{
			StreakType type = (StreakType)System.Enum.Parse(typeof(StreakType), unit.Value[2]);
			streakData.Add(type, SheetManager.GetTextFromReference(unit.Value[0])); //add the localized key to the data dictionary
			index.Add(type, 0); //add a streak type and the index to the dictionary
		}
	}

	public void EnemyKillNotice(EnemyManager.EnemyType type, System.Enum killedBy, bool playerInTheAir, float firedBulletTime) //create a new kill and count streaks
	{
		killedEnemies.Add(new KillStreak(type, killedBy, Time.time, playerInTheAir, firedBulletTime)); //add new kill
		CheckBasicStreaks(); //check deadliest streaks
		CheckRampage(); //check rampage
		CheckSlasherKill(); //check gunblade slash
		CheckHadouken(); //check fireball
		CheckSpotLight(); //check multiple lasers
		CheckOneJumpKill(); //check one jump kill
		CheckAngryBirdKill(); //check 3 consecutive kills in-air
		CheckPlumberKill(); //check 3 consecutive jump-kills
		CheckMultiStreaks(); //check multi-enemy kill streaks
		
		if(type.Equals(EnemyManager.EnemyType.MEGAHOG))
		{
			AddStrikeToList(StreakType.Achilles);
		}

		if (killedBy != null)
		{
			if (killedBy.Equals(KillStreak.KilledBy.DUNK))
			{
				AddStrikeToList (StreakType.Dunk);
			}
			else if (killedBy.Equals(KillStreak.KilledBy.HOOP))
			{
				AddStrikeToList (StreakType.Hoop);
			}

			else if (killedBy.Equals(KillStreak.KilledBy.LASER) && type.Equals(EnemyManager.EnemyType.BULDOGER))
			{
				AddStrikeToList (StreakType.Mirror);
			}

			else if (killedBy.Equals(KillStreak.KilledBy.REFLECTED))
			{
				AddStrikeToList (StreakType.Strike);
			}

			else if (killedBy.Equals(KillStreak.KilledBy.GUNBLADE) && type.Equals(EnemyManager.EnemyType.LONGNOSE)
				&& PlayerData.powerUpsData[PowerUpData.PowerUpType.GUNBLADE].UnlockedLevel == 1)
			{
				AddStrikeToList (StreakType.Jousting);
			}

		}
	}

	void CheckBasicStreaks()
	{
		switch(CountStreaks())
		{
		case 4:
			AddStrikeToList(StreakType.Double);
			break;
		case 6:
			AddStrikeToList(StreakType.Triple);
			break;
		case 12:
			AddStrikeToList(StreakType.Multi);
			break;
		case 20:
			AddStrikeToList(StreakType.Ultra);
			break;
		case 30:
			AddStrikeToList(StreakType.Monster);
			break;
		case 35:
			AddStrikeToList(StreakType.MrTruck);
			index[StreakType.MrTruck] = killedEnemies.Count;
			break;
		}
	}

	void CheckMultiStreaks()
	{
		switch(CountMultiStreaks())
		{
		case 2:
			AddStrikeToList(StreakType.Synchro);
			break;
		case 3:
			AddStrikeToList(StreakType.HatTrick);
			break;
		case 4:
			AddStrikeToList(StreakType.ClintEastwood);
			index[StreakType.ClintEastwood] = killedEnemies.Count;
			break;
		}
	}

	int CountStreaks() //see how many chained kills have happened in a streak
	{
		int streaksCounter = 1; //at least one to call the fuction
		while(killedEnemies.Count - index[StreakType.MrTruck] >= streaksCounter + 1 //streaks don't concern mr. car
			&& killedEnemies [killedEnemies.Count - streaksCounter].time - killedEnemies[killedEnemies.Count - streaksCounter -1].time < 1.2f) //and streaks have to happen in less than 1.2s for each kill
		{
			streaksCounter++;
		}
		return (streaksCounter);
	}

	int CountMultiStreaks()
	{
		if (killedEnemies [killedEnemies.Count - 1].firedBulletTime == -1f
			|| killedEnemies [killedEnemies.Count - 1].firedBulletTime == 0f) //always single-enemy bullets or enemies that aren't killed by player's bullets
		{
			return(0);
		}
		int streaksCounter = 1; //at least one to call the fuction
		while(killedEnemies.Count - index[StreakType.ClintEastwood] >= streaksCounter + 1 //streaks don't concern mr. car and clint eastwood
			//multi streaks concern individual bullets => check if the time of when the bullet was fired was the same
			&& killedEnemies[killedEnemies.Count - streaksCounter-1].firedBulletTime == killedEnemies[killedEnemies.Count - 1].firedBulletTime
			&& !killedEnemies[killedEnemies.Count - streaksCounter-1].killedBy.Equals(KillStreak.KilledBy.GUARDIAN)) //casper bullets that hit multiple enemies don't count
		{
			streaksCounter++;
		}
		return (streaksCounter);
	}

	void CheckRampage() //see for player's rampage (more than 12 kills in 10 s)
	{
		if(killedEnemies.Count - index[StreakType.Rampage] >= 12 //streaks don't concern mr. car or cougars and check if 12 kills
			&& Time.time - killedEnemies[killedEnemies.Count - 12].time <= 10f) //check if every kill happened in 10s
			{
			index[StreakType.Rampage] = killedEnemies.Count;
			AddStrikeToList(StreakType.Rampage);
			}
	}

	void CheckSpotLight() //see if two lasers got hit ar the same time
	{
		if(killedEnemies.Count - index[StreakType.Spotlight] >= 2 //streaks don't concern mr. car or cougars and check if 2 kills
			&& killedEnemies[killedEnemies.Count - 1].killedBy.Equals(KillStreak.KilledBy.MULTI_LASER)
			&& killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.MULTI_LASER)
			&& Time.time - killedEnemies[killedEnemies.Count - 2].time <= 0.05f) //check if two lasers kills at the same time
			{
			index[StreakType.Spotlight] = killedEnemies.Count;
			AddStrikeToList(StreakType.Spotlight);
			}
	}

	void CheckHadouken() //see if the player killed enemies with fireball
	{
		int killsAmount = 10;
		int time = 15;
		if(killedEnemies.Count - index[StreakType.Hadouken] >= killsAmount //streaks don't concern mr. car or cougars and check if killsAmount kills
			&& Time.time - killedEnemies[killedEnemies.Count - killsAmount].time <= time) //check if every kill happened in *time* seconds
		{
			for(int i = 1; i <= killsAmount; i++)
			{
				if(!killedEnemies[killedEnemies.Count - i].killedBy.Equals(KillStreak.KilledBy.FIREBALL)) //if there are differents kills, don't show the achievement
				{
					return;
				}
			}
			index[StreakType.Hadouken] = killedEnemies.Count;
			AddStrikeToList(StreakType.Hadouken);
		}
	}

	void CheckOneJumpKill()
	{
		if(killedEnemies.Count - index[StreakType.OneJump] >= 3 //almost the third kill concerned
		   && Time.time - killedEnemies[killedEnemies.Count - 2].time <= 0.1f //in less than 0.1s
		   && killedEnemies[killedEnemies.Count - 1].killedBy.Equals(KillStreak.KilledBy.JUMP)
		   && killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.JUMP)
		   && killedEnemies[killedEnemies.Count - 3].killedBy.Equals(KillStreak.KilledBy.JUMP))
		{
			AddStrikeToList(StreakType.OneJump);
			index[StreakType.OneJump] = killedEnemies.Count;
		}
	}

	void CheckSlasherKill() //see for player's 3 consecutive gunblade kills
	{
		if(killedEnemies.Count - index[StreakType.Slasher] >= 3 //streaks don't concern mr. car or cougars and check if 3 kills
			&& killedEnemies[killedEnemies.Count - 1].killedBy.Equals(KillStreak.KilledBy.GUNBLADE)
			&& killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.GUNBLADE)
			&& killedEnemies[killedEnemies.Count - 3].killedBy.Equals(KillStreak.KilledBy.GUNBLADE))
			{
			AddStrikeToList(StreakType.Slasher);
			index[StreakType.Slasher] = killedEnemies.Count;
		}
	}

	void CheckPlumberKill() //see for player's 3 consecutive jump kills
	{
		if(killedEnemies.Count - index[StreakType.ItalianPlumber] >= 3 //streaks don't concern mr. car or cougars and check if 3 kills
			&& killedEnemies[killedEnemies.Count - 1].killedBy.Equals(KillStreak.KilledBy.JUMP)
			&& killedEnemies[killedEnemies.Count - 2].killedBy.Equals(KillStreak.KilledBy.JUMP)
			&& killedEnemies[killedEnemies.Count - 3].killedBy.Equals(KillStreak.KilledBy.JUMP))
			{
			AddStrikeToList(StreakType.ItalianPlumber);
			index[StreakType.ItalianPlumber] = killedEnemies.Count;
		}
	}

	void CheckAngryBirdKill()
	{
		if(killedEnemies.Count - index[StreakType.AngryBird] >= 3 //angry bird doesn't concern mr. Truck or cougars and check if 3 kills
			&& killedEnemies[killedEnemies.Count - 1].playerInTheAir
			&& killedEnemies[killedEnemies.Count - 2].playerInTheAir
			&& killedEnemies[killedEnemies.Count - 3].playerInTheAir) //check if all kills happened in-air
			{
			AddStrikeToList(StreakType.AngryBird);
			index[StreakType.AngryBird] = killedEnemies.Count;
		}
	}

	public void AddStrikeToList(StreakType type)
	{
		PlayerData.TotalStatistics.streaks[type] ++;
		ScreenManager.GetScreen<StreakScreen>().DisplayStreak(streakData[type]);
		if (System.Enum.IsDefined(typeof(Achievements.AchievementType), type.ToString()))
		{
			PersistentSingleton<Achievements>.Instance.Checkachievement ((Achievements.AchievementType)System.Enum.Parse(typeof(Achievements.AchievementType), type.ToString()));
		}
	}
}
