/*
 * Fans each analytics event out to a list of services. The list is held in a static array, so
 * every AnalyticsManager instance shares it. The array starts out empty: Awake or the first read
 * of analyticsServices creates it. Events therefore reach only the services assigned through the
 * setter. Each Log method writes a console line, then passes the same event object to each service
 * in array order. The interface at the end of the file defines the event methods that both the
 * manager and the services it holds implement.
 */
using QuameVio.KittyPawp;
using FullInspector;
using UnityEngine;

namespace QuameVio.KittyPawp{
	public class AnalyticsManager : MonoBehaviour, IAnalyticsService {

		/// <summary>
		/// Static, so one array serves all AnalyticsManager instances; it stays null until
		/// InitIfNotInited or the setter gives it a value.
		/// </summary>
		static private IAnalyticsService[] s_analyticsServices;

		/// <summary>
		/// The getter never returns null: if the setter stored null, the next read replaces it with
		/// an empty array, so the Log loops run zero times instead of throwing.
		/// </summary>
		public IAnalyticsService[] analyticsServices{
			get{
				InitIfNotInited();
				return s_analyticsServices;
			}
			// Stores the caller's array reference without copying, so later changes to that
			// array's elements are seen by every Log call.
			set{ s_analyticsServices = value; }
		}

		/// <summary>
		/// Creates the empty array early, so events logged before any services are assigned are
		/// simply dropped.
		/// </summary>
		void Awake(){
			InitIfNotInited();
		}

		private void InitIfNotInited(){
			if( s_analyticsServices == null ){
				s_analyticsServices = new IAnalyticsService[]{ };
			}
		}

		#region IAnalyticsService Implementation
		
		/// <summary>
		/// Every Log method follows this pattern. There is no try/catch, so an exception thrown by
		/// one service ends the loop, and the services after it in the array miss that event.
		/// </summary>
		public void LogAppStartEvent( AppStartEvent e ){
			Debug.Log("LogAppStartEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogAppStartEvent( e );
			}
		}
		
		public void LogAppEndEvent( AppEndEvent e ){
			Debug.Log("LogAppEndEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogAppEndEvent( e );
			}
		}

		public void LogFirstIAPEvent( FirstIAPEvent e ){
			Debug.Log("FirstIAPEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFirstIAPEvent( e );
			}
		}
			
		public void LogCoinStoreEvent( CoinStoreEvent e ){
			Debug.Log("LogCoinStoreEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogCoinStoreEvent( e );
			}
		}
		
		public void LogLevelEvent( LevelEvent e ){
			Debug.Log("LevelEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogLevelEvent( e );
			}
		}
		
		public void LogMoreHeartsPopupEvent( MoreHeartsPopupEvent e ){
			Debug.Log("LogMoreHeartsPopupEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogMoreHeartsPopupEvent( e );
			}
		}
		
		public void LogFacebookLoginEvent( FacebookLoginEvent e ){
			Debug.Log("LogFacebookLoginEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFacebookLoginEvent( e );
			}
		}

		public void LogSendLifeEvent( SendLifeEvent e ){
			Debug.Log("LogSendLifeEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogSendLifeEvent( e );
			}
		}
		
		public void LogWorldMapEvent( WorldMapEvent e ){
			Debug.Log("LogWorldMapEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogWorldMapEvent( e );
			}
		}

		public void LogFTUETutorialPopupEvent( FTUETutorialPopupEvent e ){
			Debug.Log("LogFTUETutorialPopupEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUETutorialPopupEvent( e );
			}
		}

		public void LogFTUELevelCanCompleteEvent( FTUELevelCanCompleteEvent e ){
			Debug.Log("LogFTUELevelCanCompleteEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUELevelCanCompleteEvent( e );
			}
		}

		public void LogFTUELevelCompletedEvent( FTUELevelCompletedEvent e ){
			Debug.Log("LogFTUELevelCompletedEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUELevelCompletedEvent( e );
			}
		}

		public void LogFTUELevelLoadedEvent( FTUELevelLoadedEvent e ){
			Debug.Log("LogFTUELevelLoadedEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUELevelLoadedEvent( e );
			}
		}

		public void LogFTUEMapLoadedEvent( FTUEMapLoadedEvent e ){
			Debug.Log("LogFTUEMapLoadedEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUEMapLoadedEvent( e );
			}
		}

		public void LogFTUEFirstShotEvent( FTUEFirstShotEvent e ){
			Debug.Log("LogFTUEFirstShotEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUEFirstShotEvent( e );
			}
		}

		public void LogFTUESuperUsedEvent( FTUESuperUsedEvent e ){
			Debug.Log("LogFTUESuperUsedEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUESuperUsedEvent( e );
			}
		}

		public void LogFTUERainbowBoosterUsedEvent( FTUERainbowBoosterUsedEvent e ){
			Debug.Log("LogFTUERainbowBoosterUsedEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUERainbowBoosterUsedEvent( e );
			}
		}

		public void LogFTUEFreeBellsCollectedEvent( FTUEFreeBellsCollectedEvent e ){
			Debug.Log("LogFTUEFreeBellsCollectedEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUEFreeBellsCollectedEvent( e );
			}
		}

		public void LogFTUELevelSelectedEvent( FTUELevelSelectedEvent e ){
			Debug.Log("LogFTUELevelSelectedEvent");
			foreach( var analyticsService in analyticsServices ){
				analyticsService.LogFTUELevelSelectedEvent( e );
			}
		}

		#endregion
	}
}


/// <summary>
/// Declared in the global namespace, outside QuameVio.KittyPawp. Each member takes one event
/// object. Because AnalyticsManager implements this same contract, it can be used wherever a single
/// service is expected.
/// </summary>
public interface IAnalyticsService{
	
	void LogAppStartEvent( AppStartEvent e );

	void LogAppEndEvent( AppEndEvent e );

	void LogFirstIAPEvent( FirstIAPEvent e );

	void LogCoinStoreEvent( CoinStoreEvent e );

	void LogLevelEvent( LevelEvent e );

	void LogMoreHeartsPopupEvent( MoreHeartsPopupEvent e );

	void LogFacebookLoginEvent( FacebookLoginEvent e );

	void LogSendLifeEvent( SendLifeEvent e );

	void LogWorldMapEvent( WorldMapEvent e );

	void LogFTUETutorialPopupEvent( FTUETutorialPopupEvent e );

	void LogFTUELevelCanCompleteEvent( FTUELevelCanCompleteEvent e );

	void LogFTUELevelCompletedEvent( FTUELevelCompletedEvent e );

	void LogFTUELevelLoadedEvent( FTUELevelLoadedEvent e );

	void LogFTUEMapLoadedEvent( FTUEMapLoadedEvent e );

	void LogFTUEFirstShotEvent( FTUEFirstShotEvent e );

	void LogFTUESuperUsedEvent( FTUESuperUsedEvent e );

	void LogFTUERainbowBoosterUsedEvent( FTUERainbowBoosterUsedEvent e );

	void LogFTUEFreeBellsCollectedEvent( FTUEFreeBellsCollectedEvent e );

	void LogFTUELevelSelectedEvent( FTUELevelSelectedEvent e );

}
