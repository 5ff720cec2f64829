/*
 * Serializable save model for one player. It holds the best result per level, the progression
 * index, lives with a regeneration timestamp, the inventory and one-time reward flags. The life
 * setter clamps lives to 0..maxLife and stamps lastLifeReplenished, in Unix seconds, when lives
 * first drop from full. SaveLevelResult merges results per level, keeping the best score and
 * stars. Settings and SaveEntry are small serializable holders; SaveEntry pairs a serialized
 * PlayerData string with its format version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp{
	[System.Serializable]
	public class PlayerData
	{

		public const string version = "0.1";
		public const int maxLife = 5;

		private int m_life;
	
		/// <summary>
		/// Keyed by LevelResult.levelIndex.
		/// </summary>
		public Dictionary<int,LevelResult> levelResults;

		//-- player progression
		public int highestLevelCompletedIndex;

		/// <summary>
		/// Seconds since 1970-01-01 UTC, written only by the life setter.
		/// </summary>
		public double lastLifeReplenished;

		//-- itens collected
		public Inventory inventory;

		//-- other rewards 
		public bool receivedFreeLaserPointerBooster;
		public bool receivedFreeRaccoonBubbleBooster;
		public bool receivedFreeRainbowBubbleBooster;
		public bool receivedFreeCatScratchBubbleBooster;
		public bool receivedFreeCoins;
		public bool receivedFacebookCoins;

		public PlayerData(){
			
			levelResults = new Dictionary<int, LevelResult>();

			//level
			highestLevelCompletedIndex = -1;

			//ui
			life = 0;

			//item
			inventory = new Inventory();

			//others rewards
			receivedFreeRaccoonBubbleBooster = false;
			receivedFreeRainbowBubbleBooster = false;
			receivedFreeLaserPointerBooster = false;
			receivedFreeCatScratchBubbleBooster = false;
			receivedFreeCoins = false;
		}

		public int life{ 
			get{
				return m_life;
			} 
			set{
				// While the unlimited-lives event is active, decreases are ignored but increases
				// still apply.
				if( FTAnalytics.IsUnlimitedLivesEventInUse() && value < m_life ){
					return;
				}

				float lastLife = m_life;
				m_life = Mathf.Clamp(value, 0, maxLife);

				//Start refilling new life
				if( lastLife == maxLife && 
					lastLife > m_life ){
					// Example: setting life from 5 to 4 stamps the time, because the previous
					// value equals maxLife. Setting it from 4 to 3 leaves the stamp alone. So the
					// stamp marks the moment lives first fell below full.
					TimeSpan span = DateTime.UtcNow - new DateTime(1970, 1, 1);
					lastLifeReplenished = span.TotalSeconds;	
				}
			}
		}

		public void SaveLevelResult( LevelResult levelResult ){

			if( levelResults.ContainsKey( levelResult.levelIndex ) ){
				LevelResult currentResult = levelResults[levelResult.levelIndex];

				// Score and stars are compared separately, so they can come from different runs.
				// Example: stored 100 and 3 stars, new 150 and 2 stars gives 150 and 3.
				currentResult.score = levelResult.score <= currentResult.score ? currentResult.score : levelResult.score;
				currentResult.stars = levelResult.stars <= currentResult.stars ? currentResult.stars : levelResult.stars;

			}else{
				// A level not seen before stores the passed object itself.
				levelResults.Add( levelResult.levelIndex, levelResult );
			}

		}
			
		public bool IsLifeFull(){
			return life == maxLife;
		}

		/// <summary>
		/// Each call adds 10 coins whether or not receivedFacebookCoins is already true.
		/// </summary>
		public void RewardFacebookLogin(){
			receivedFacebookCoins = true;
			inventory.Add( ItemType.coin, 10 );
		}
	}

	[System.Serializable]
	public class Settings
	{
		public float musicVolume;
		public float sfxVolume;

		public Settings(){
			// Both volumes default to full, which is 1.
			musicVolume = 1;
			sfxVolume = 1;
		}
	}

	[System.Serializable]
	public class SaveEntry
	{
		public string version;
		public string playerDataString;
		public SaveEntry(){}
	}
}
