/*
 * Extends LocalSaver. Every Save first writes locally. Then, only if the social service reports
 * that the user is logged in, it uploads the serialized PlayerData to a Parse "PlayerData" object
 * matched on the social service's userId. The isSaving flag drops any upload requested while one
 * is still running, and the async callbacks clear it. The first upload queries for the row and
 * caches it in the save field. Later uploads reuse that cached object and then chain SaveWebData,
 * which also creates or updates a "PlayerDataWeb" row. Loading is inherited and reads only the
 * local copy.
 */
using FullInspector;
using UnityEngine;
using Parse;
using QuameVio.KittyPawp;

namespace QuameVio.KittyPawp{
	public class ParseSaver : LocalSaver {

		KittyPawpSocialService kittyPawpSocialService;
		/// <summary>
		/// Set before any async work starts and cleared only inside callbacks. Saves dropped while
		/// it is true are not queued; the next Save after it clears uploads the data as it is at
		/// that time.
		/// </summary>
		bool isSaving;
		/// <summary>
		/// Cached Parse row. It stays null until a query succeeds, so after a failed query the next
		/// Save queries again.
		/// </summary>
		ParseObject save;

		public ParseSaver( KittyPawpSocialService kittyPawpSocialService ){
			this.kittyPawpSocialService = kittyPawpSocialService;
		}

		public override void Save( string userId, PlayerData playerData ){
			// Runs before the login and isSaving checks, so the local copy is written even when
			// the upload is skipped.
			base.Save( userId, playerData ); 

			if( !kittyPawpSocialService.isLoggedIn ){
				Debug.Log( "Trying to Parse Save when not connected" );
				return;
			}

			if( isSaving ){
				Debug.Log( "Still trying to finish last save. This save will be ignored." );
				return;
			}

			isSaving = true;

			// The string is captured now, so the upload carries the data as it was when Save was
			// called, even if it changes before the callback runs.
			string saveString = SerializationHelpers.SerializeToContent<PlayerData,JsonNetSerializer>( playerData );

			if( this.save == null ){
				// The remote row is matched on kittyPawpSocialService.userId, not on the userId
				// parameter used for the local save.
				var query = ParseObject.GetQuery( "PlayerData" ).WhereEqualTo( "userId", kittyPawpSocialService.userId );
				ParseRunner.ParseQuery( query.FirstAsync(), delegate( bool success, ParseObject result ) { 
				
					bool isNew = false;

					// A successful query with no result means no row exists yet, so a new
					// "PlayerData" object is created instead of reusing the result.
					if( success && result == null ){
						isNew = true;
					}

					if( success ){

						if( isNew ){
							save = new ParseObject( "PlayerData" );
						}else{
							save = result;
						}

						save[ "userId" ] = kittyPawpSocialService.userId;
						if( !string.IsNullOrEmpty( kittyPawpSocialService.email ) ){
							save[ "email" ] = kittyPawpSocialService.email;
						}
						save[ "saveString" ] = saveString;
						save[ "version" ] = PlayerData.version;

						ParseRunner.ParseSave( save.SaveAsync(), delegate( bool saveSuccess ){
							if( saveSuccess ){
								Debug.Log( "Parse Save Successful" );
							}else{
								Debug.Log( "Parse Save Failed" );
							}

							// On this first-upload path, the flag clears as soon as the PlayerData
							// save finishes, and SaveWebData is not called.
							isSaving = false;; } );
					}else{
						isSaving = false;
						Debug.Log( "Parse Save Failed" );
					}

					
				} );
			}else{
				save[ "userId" ] = kittyPawpSocialService.userId;
				if( !string.IsNullOrEmpty( kittyPawpSocialService.email ) ){
					save[ "email" ] = kittyPawpSocialService.email;
				}
				save[ "saveString" ] = saveString;
				save[ "version" ] = PlayerData.version;

				ParseRunner.ParseSave( save.SaveAsync(), delegate( bool saveSuccess ){
					if( saveSuccess ){
						Debug.Log( "Parse Save Successful" );
					}else{
						Debug.Log( "Parse Save Failed" );
					}

					// Only this cached-row path chains SaveWebData. This callback leaves isSaving
					// true, so SaveWebData's callbacks are the ones that clear it.
					this.SaveWebData();
				} );
			}


		}

		/// <summary>
		/// Queries for the web row on every call, because nothing caches it. The local variable
		/// named save shadows the cached PlayerData field.
		/// </summary>
		void SaveWebData(){

			string saveString = SerializationHelpers.SerializeToContent<FTAnalytics.PlayerDataWeb,JsonNetSerializer>( FTAnalytics.playerDataWeb );
			var query = ParseObject.GetQuery( "PlayerDataWeb" ).WhereEqualTo( "userId", kittyPawpSocialService.userId );
			ParseRunner.ParseQuery( query.FirstAsync(), delegate( bool success, ParseObject result ) { 

				bool isNew = false;

				if( success && result == null ){
					isNew = true;
				}

				if( success ){

					ParseObject save;

					if( isNew ){
						save = new ParseObject( "PlayerDataWeb" );
					}else{
						save = result;
					}

					save[ "userId" ] = kittyPawpSocialService.userId;
					save[ "name" ] = kittyPawpSocialService.GetName( string.Empty );
					// Unlike the PlayerData row, email is written here even when it is empty.
					save[ "email" ] = kittyPawpSocialService.email;
					save[ "abGroup" ] = FTAnalytics.GetABGroup();
					save[ "saveString" ] = saveString;

					ParseRunner.ParseSave( save.SaveAsync(), delegate( bool saveSuccess ){
						if( saveSuccess ){
							Debug.Log( "Parse Save Web Successful" );
						}else{
							Debug.Log( "Parse Save Web Failed" );
						}

						isSaving = false;; } );
				}else{
					isSaving = false;
					Debug.Log( "Parse Save Web Failed" );
				}

				
			} );
		}
	}

}
