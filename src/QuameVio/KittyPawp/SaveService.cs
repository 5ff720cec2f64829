/*
 * MonoBehaviour front for the active player's save. It keeps the active user id, the PlayerData
 * and the ISaver in static fields, so all instances and the static accessors see the same state.
 * The first Awake loads the user id remembered in PlayerPrefs, or the anonymous id, through the
 * saver; if nothing loads, it creates fresh data. Save records the active user id and then hands
 * off to the saver; it also runs on quit and when the app pauses. SetUser switches accounts, and
 * SyncPlayerDataString merges a serialized PlayerData from elsewhere into the active data.
 */
using UnityEngine;
using FullInspector;


namespace QuameVio.KittyPawp{
	public class SaveService : MonoBehaviour {

		public const string currentUserIdKey = "currentUserId";
		public const string anonymousUserId = "anonymousUser";

		static private string s_activeUser;
		static private PlayerData s_activePlayerData;
		static private ISaver s_saver;

		public PlayerData playerData {
			get {
				return s_activePlayerData;
			}
		}

		static public string activeUser{
			get{
				return s_activeUser;
			}
		}

		static public PlayerData activePlayerData{
			get{
				return s_activePlayerData;
			}
		}

		/// <summary>
		/// If nothing was assigned, a LocalSaver is created on first use. A saver assigned after
		/// the first Awake does not change how the initial data was loaded.
		/// </summary>
		public ISaver saver {
			set {
				s_saver = value;
			}

			get {
				if( s_saver == null ){
					s_saver = new LocalSaver();
				}

				return s_saver;
			}
		}

		void Awake () {
			// Because the data is static, only the first Awake in the process loads it; later
			// instances reuse it.
			if( s_activePlayerData == null ){
				Init();
			}
		}

		private void Init(){

			string currentUserId = PlayerPrefs.GetString( currentUserIdKey, anonymousUserId );

			Load( currentUserId  );
		}

		private void Load( string userId ){

			// The user id is set before loading, so when the load fails this user stays active and
			// NewSave gives them fresh data.
			s_activeUser = userId;

			s_activePlayerData = saver.Load( s_activeUser );

			if( s_activePlayerData == null ){
				NewSave();
			}

		}

		public void Save(){
			// Remembers which user Init should load on the next launch.
			PlayerPrefs.SetString( currentUserIdKey, s_activeUser );
			saver.Save( s_activeUser, s_activePlayerData );
		}

		/// <summary>
		/// When data already exists, only the inventory and level results are cleared; the reward
		/// flags and lastLifeReplenished are kept.
		/// </summary>
		private void NewSave(){
			Debug.Log("new save");
			if( s_activePlayerData == null ){
				s_activePlayerData = new PlayerData();
			}else{
				s_activePlayerData.inventory.Clear();
				s_activePlayerData.levelResults.Clear();
			}
			// Goes through the life setter, so the value is clamped. Starting from 0, this does
			// not stamp lastLifeReplenished.
			s_activePlayerData.life = PlayerData.maxLife;
			s_activePlayerData.highestLevelCompletedIndex = -1;
		}

		public void SetUser( string userId ){

			//Unchanged?
			if( userId == s_activeUser ){
				return;
			}

			// Switching away from the anonymous user to an id with no save keeps the current data
			// and only relabels it, so the next Save writes the anonymous progress under the new
			// id. In every other case Load runs, which loads the saved data or starts fresh.
			if( s_activeUser == anonymousUserId ){

				if( saver.HasSaveData( userId ) ){
					Load( userId );
				}else{
					s_activeUser = userId;
				}

			}else{

				if( saver.HasSaveData( userId ) ){
					Load( userId );
				}else{
					Load( userId );
				}
			}

		}

		/// <summary>
		/// Syncs the player data string. Might be used to upgrade save versions.
		/// </summary>
		/// <returns><c>true</c>, if was reconstructed, <c>false</c> otherwise.</returns>
		/// <param name="playerDataString">Player data string.</param>
		/// <param name="version">Version.</param>
		public bool SyncPlayerDataString(  string playerDataString, string version ){

			// Returns false without touching the active data when either input is empty or the
			// string fails to parse.
			if( string.IsNullOrEmpty( playerDataString ) || string.IsNullOrEmpty( version ) ){
				return false;
			}

			//Let's Sync PlayerData
			PlayerData playerData;
			try {
				playerData = SerializationHelpers.DeserializeFromContent<PlayerData, JsonNetSerializer>( playerDataString );
			} catch (System.Exception e) {
				Debug.LogError( "Trying to sync save data but failed. Current Save format version: " + PlayerData.version + ". From format version: " + version + "." );
				Debug.LogError( "Error: " + e.Message );
				return false;
			}

			// Each field takes the more advanced value: the higher level index, and any reward
			// flag that is true on either side.
			s_activePlayerData.highestLevelCompletedIndex = System.Math.Max( s_activePlayerData.highestLevelCompletedIndex, playerData.highestLevelCompletedIndex );

			s_activePlayerData.receivedFreeCatScratchBubbleBooster = s_activePlayerData.receivedFreeCatScratchBubbleBooster || playerData.receivedFreeCatScratchBubbleBooster;
			s_activePlayerData.receivedFreeRaccoonBubbleBooster = s_activePlayerData.receivedFreeRaccoonBubbleBooster || playerData.receivedFreeRaccoonBubbleBooster;
			s_activePlayerData.receivedFreeRainbowBubbleBooster = s_activePlayerData.receivedFreeRainbowBubbleBooster || playerData.receivedFreeRainbowBubbleBooster;
			s_activePlayerData.receivedFreeLaserPointerBooster = s_activePlayerData.receivedFreeLaserPointerBooster || playerData.receivedFreeLaserPointerBooster;
			s_activePlayerData.receivedFreeCoins = s_activePlayerData.receivedFreeCoins || playerData.receivedFreeCoins;
			s_activePlayerData.receivedFacebookCoins = s_activePlayerData.receivedFacebookCoins || playerData.receivedFacebookCoins;

			if( s_activePlayerData.inventory == null ){
				s_activePlayerData.inventory = new Inventory();
			}

			//-- merge inventory --
			ItemType[] itemsTypes = (ItemType[]) System.Enum.GetValues( typeof( ItemType ) );

			foreach( var itemType in itemsTypes ){

				// Quantities are not summed. Example: 30 coins locally and 50 remotely leaves 50.
				// Item types at zero on both sides are skipped.
				int bigger = System.Math.Max( s_activePlayerData.inventory.GetQuantity( itemType ), playerData.inventory.GetQuantity( itemType ) ) ;

				if( bigger > 0 ){
					s_activePlayerData.inventory.RemoveAll( itemType );
					s_activePlayerData.inventory.Add( itemType, bigger );
				}
			}

			//-- lifes --
			if( s_activePlayerData.lastLifeReplenished > playerData.lastLifeReplenished ){
				s_activePlayerData.life = s_activePlayerData.life;
			}else if( s_activePlayerData.lastLifeReplenished < playerData.lastLifeReplenished ){
				s_activePlayerData.life = playerData.life;
				s_activePlayerData.lastLifeReplenished = playerData.lastLifeReplenished;
			}else{
				s_activePlayerData.life = System.Math.Min( s_activePlayerData.life, playerData.life );
			}


			//-- levels --
			foreach( var levelPair in playerData.levelResults ){
				LevelResult levelResult = levelPair.Value;
				s_activePlayerData.SaveLevelResult( levelResult );
			}

			return true;
		}


		void OnApplicationQuit(){
			Save();
		}

		void OnApplicationPause( bool pauseStatus ){
			// Saves only when the app goes into the background, not when it resumes.
			if( pauseStatus ){
				Debug.Log("Save");
				Save();
			}
		}

	}
}
