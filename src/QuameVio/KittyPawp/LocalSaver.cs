/*
 * Stores PlayerData in Unity PlayerPrefs, with the user id as the key. The data is wrapped in a
 * SaveEntry JSON that also records PlayerData.version. FTAnalytics.playerDataWeb is stored
 * separately under userId + "-PlayerDataWeb". Load reverses these steps and returns null when the
 * key is missing or when either JSON layer fails to parse, so the caller can start fresh data. The
 * methods are virtual so that ParseSaver can add remote saving on top of the local copy.
 */
using FullInspector;
using UnityEngine;

namespace QuameVio.KittyPawp{
	public class LocalSaver : ISaver {

		public virtual void Save( string userId, PlayerData playerData ){
		
			// The player data JSON is stored as a plain string field inside the outer SaveEntry
			// JSON, so Load has to parse twice: first the entry, then playerDataString.
			string playerDataString = SerializationHelpers.SerializeToContent<PlayerData, JsonNetSerializer>( playerData );

			SaveEntry saveEntry = new SaveEntry();
			saveEntry.version = PlayerData.version;
			saveEntry.playerDataString = playerDataString;

			string saveString = SerializationHelpers.SerializeToContent<SaveEntry, JsonNetSerializer>( saveEntry );

			PlayerPrefs.SetString( userId, saveString );

			string playerDataWebString = SerializationHelpers.SerializeToContent<FTAnalytics.PlayerDataWeb, JsonNetSerializer>( FTAnalytics.playerDataWeb );
			PlayerPrefs.SetString( userId + "-PlayerDataWeb", playerDataWebString );

			// Flushes PlayerPrefs to disk; until this runs, the SetString calls above are held
			// only in memory.
			PlayerPrefs.Save();
		}

		public virtual PlayerData Load( string userId ){
			// A missing key returns the null default, and IsNullOrEmpty treats it the same as a
			// stored empty string: both mean there is no save.
			string saveString = PlayerPrefs.GetString( userId, null );

			if( string.IsNullOrEmpty( saveString ) ){
				return null;
			}

			SaveEntry saveEntry;
			try {
				saveEntry = SerializationHelpers.DeserializeFromContent<SaveEntry, JsonNetSerializer>( saveString );
			} catch (System.Exception e) {
				Debug.LogError( "Error: " + e.Message );
				return null;
			}

			PlayerData playerData;
			try {
				playerData = SerializationHelpers.DeserializeFromContent<PlayerData, JsonNetSerializer>( saveEntry.playerDataString );
			} catch (System.Exception e) {
				Debug.LogError( "Error: " + e.Message );
				return null;
			}

			// The web data is optional. If it is absent or fails to parse,
			// FTAnalytics.playerDataWeb is left unchanged and the player data is still returned.
			if( PlayerPrefs.HasKey( userId + "-PlayerDataWeb" ) ){

				string playerDataWebString = PlayerPrefs.GetString( userId + "-PlayerDataWeb" );

				try {
					FTAnalytics.PlayerDataWeb playerDataWeb = SerializationHelpers.DeserializeFromContent<FTAnalytics.PlayerDataWeb, JsonNetSerializer>( playerDataWebString );
					FTAnalytics.playerDataWeb = playerDataWeb;
				} catch (System.Exception e) {
					Debug.LogError( "Player Data Web Error: " + e.Message );
				}
			}


			return playerData;
		}

		/// <summary>
		/// Checks only the main key, not the "-PlayerDataWeb" key.
		/// </summary>
		public virtual bool HasSaveData( string userId ){
			return PlayerPrefs.HasKey( userId );
		}
	}
}
