/*
 * Holds the skin catalogue as parallel inspector arrays indexed by position in kittyNames, and
 * answers store queries through static wrappers that forward to the single instance kept by Awake.
 * Start loads the viewed-skin list from PlayerPrefs, applies remote catalogue data cached in
 * PlayerPrefs, then queries the Parse class KittyStore; each result set overwrites matching local
 * entries and is cached again as JSON. Store listing, ordering, coming-soon and new-skin checks
 * combine these arrays with owned, pending and challenge-prize state read from FTAnalytics, and
 * compare start and end date text against UtcNow.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;
using System.Collections;

namespace QuameVio.KittyPawp
{
	public class KittySkinManager : MonoBehaviour
	{
		/// <summary>
		/// Key column: every array below is read at the index of a name in this array, so each
		/// needs an entry at every position of kittyNames.
		/// </summary>
		public string[] kittyNames;
		public Material[] kittyMaterials;
		public string[] kittyTitles;
		public string[] kittyDescriptions;
		public int[] kittyPrices;
		public int[] kittyOrders;
		/// <summary>
		/// Optional date text per skin, parsed with DateTime.TryParse and compared with
		/// DateTime.UtcNow; an empty or unparsable value skips the check that uses it.
		/// </summary>
		public string[] kittyStartsAt;
		public string[] kittyEndsAt;

		/// <summary>
		/// Skin names offered for sale; IncorporateRemoteKittyInfo replaces it with a deduplicated
		/// copy plus any known remote ids.
		/// </summary>
		public string[] kittiesAvailableForPurchase;
		public string[] kittyProductIds;
		
		/// <summary>
		/// Set by the first Awake; every static wrapper dereferences it, so they can run only after
		/// that.
		/// </summary>
		public static KittySkinManager s_instance;
		
		/// <summary>
		/// Persisted as semicolon-joined text under the PlayerPrefs key viewedKitties.
		/// </summary>
		private List<string> viewedKitties = new List<string>(); // kitties that I've seen in the store
		/// <summary>
		/// Starts empty; replaced from the PlayerPrefs cache in FetchKitties and from each
		/// successful server query.
		/// </summary>
		private RemoteKittyInfo remoteKittyInfo = new RemoteKittyInfo();

		/// <summary>
		/// Remote catalogue stored column-wise: entry i of every list belongs to the same server
		/// row, which AddInfo keeps by appending one value to each list. It is serialized to JSON
		/// for the PlayerPrefs cache.
		/// </summary>
		[System.Serializable]
		public class RemoteKittyInfo
		{
			public List<string> kittyId;
			public List<string> kittyTitle;
			public List<string> kittyDescription;
			public List<int> kittyPrice;
			public List<int> kittyOrder;
			public List<string> kittyStartsAt;
			public List<string> kittyEndsAt;

			public List<string> kittyProductId;

			public RemoteKittyInfo()
			{
				kittyId = new List<string>();
				kittyTitle = new List<string>();
				kittyDescription = new List<string>();
				kittyPrice = new List<int>();
				kittyOrder = new List<int>();
				kittyStartsAt = new List<string>();
				kittyEndsAt = new List<string>();
				kittyProductId = new List<string>();
			}

			public void AddInfo(string id, string title, string description, int price, int order, string startsAt, string endsAt, string productId)
			{
				kittyId.Add(id);
				kittyTitle.Add(title);
				kittyDescription.Add(description);
				kittyPrice.Add(price);
				kittyOrder.Add(order);
				kittyStartsAt.Add(startsAt);
				kittyEndsAt.Add(endsAt);
				kittyProductId.Add(productId);
			}
		}
		/// <summary>
		/// Static wrappers like this one forward to the instance methods of the same name with a
		/// leading underscore.
		/// </summary>
		public static Material GetSkinMaterial(string name)
		{
			return s_instance._GetSkinMaterial (name);
		}

		public static string GetSkinTitle(string name)
		{
			return s_instance._GetSkinTitle (name);
		}

		public static string GetSkinProductId(string name)
		{
			return s_instance._GetSkinProductId (name);
		}

		public static string GetSkinDescription(string name)
		{
			return s_instance._GetSkinDescription (name);
		}

		public static int GetSkinPrice (string name)
		{
			return s_instance._GetSkinPrice (name);
		}

		public static string[] GetStoreKitties ()
		{
			return s_instance._GetStoreKitties ();
		}

		public static bool IsComingSoon(string name)
		{
			return s_instance._IsComingSoon (name);
		}

		public static bool IsChallengeEventPrize(string name)
		{
			return s_instance._IsChallengeEventPrize (name);
		}

		public static bool HasNewKitties()
		{
			return s_instance._HasNewKitties ();
		}

		public static void RecordViewedKitty(string name)
		{
			s_instance._RecordViewedKitty (name);
		}

		public Material _GetSkinMaterial (string name)
		{
			return kittyMaterials [_GetKittyNameIndex (name)];
		}

		public int _GetSkinPrice (string name)
		{
			return kittyPrices[_GetKittyNameIndex(name)];
		}

		public string _GetSkinProductId (string name)
		{
			return kittyProductIds [_GetKittyNameIndex (name)];
		}

		public string _GetSkinTitle (string name)
		{
			return kittyTitles[_GetKittyNameIndex(name)];
		}

		public string _GetSkinDescription (string name)
		{
			return kittyDescriptions[_GetKittyNameIndex(name)];
		}
		public int _GetKittyOrder(string name)
		{
			return kittyOrders[_GetKittyNameIndex(name)];
		}

		/// <summary>
		/// Sort key placing skins in bands: pending 0, current skin 1, active challenge prize 2,
		/// owned order+1000, other purchasable order+2000, not yet started order+10000. Example: an
		/// owned skin with order 5 gives 1005 and a buyable one with order 3 gives 2003, so the
		/// owned one lists first; bands stay apart only while orders are below 1000. Checks run in
		/// that sequence, so a pending skin that is also owned still gets 0.
		/// </summary>
		public int _GetKittyOrderOverride(string name)
		{
			string[] pendingKitties = FTAnalytics.GetPendingKitties ();
			foreach (string pendingKittyName in pendingKitties)
			{
				if (pendingKittyName.Equals (name))
				{
					return 0; // come first
				}
			}

			if (name.Equals (FTAnalytics.GetCurrentKitty ()))
			{
				return 1;
			}

			if (FTAnalytics.IsChallengeEventActive () && name.Equals (FTAnalytics.GetChallengeRewardPrize ()))
			{
				return 2;
			}

			string[] unlockedKitties = FTAnalytics.GetUnlockedKitties ();
			foreach (string unlockedKittyName in unlockedKitties)
			{
				if (unlockedKittyName.Equals (name))
				{
					return _GetKittyOrder (name) + 1000; // come in the middle
				}
			}

			if (_IsComingSoon (name))
			{
				return _GetKittyOrder (name) + 10000; 
			}

			return _GetKittyOrder (name) + 2000; // come first among the purchasable kitties

		}

		/// <summary>
		/// Builds the store list: owned skins, then pending, then purchasable ones whose end date
		/// has not passed, then the active challenge prize, each added once; the result is then
		/// sorted.
		/// </summary>
		public string[] _GetStoreKitties()
		{
			List<string> storeKitties = new List<string> ();

			string[] unlockedKitties = FTAnalytics.GetUnlockedKitties ();
			foreach (string unlockedKitty in unlockedKitties)
			{
				if (!storeKitties.Contains (unlockedKitty))
				{
					storeKitties.Add (unlockedKitty);
				}
			}

			string[] pendingKitties = FTAnalytics.GetPendingKitties ();
			foreach (string pendingKitty in pendingKitties)
			{
				if (!storeKitties.Contains (pendingKitty))
				{
					storeKitties.Add (pendingKitty);
				}
			}

			// Owned and pending skins were added above, so an ended skin the player has still
			// appears. The end date is checked only when both dates are set and both parse; a
			// future start date does not exclude a skin, _IsComingSoon marks it instead.
			foreach (string availableKitty in kittiesAvailableForPurchase)
			{
				// check kitty start and end Dates
				if (!string.IsNullOrEmpty (kittyStartsAt [_GetKittyNameIndex (availableKitty)]) &&
				    !string.IsNullOrEmpty (kittyEndsAt [_GetKittyNameIndex (availableKitty)]))
				{
					System.DateTime now = System.DateTime.UtcNow;
					System.DateTime kittyStartDateTime;
					System.DateTime kittyEndDateTime;
					if (System.DateTime.TryParse (kittyStartsAt [_GetKittyNameIndex (availableKitty)], out kittyStartDateTime) &&
					    System.DateTime.TryParse (kittyEndsAt [_GetKittyNameIndex (availableKitty)], out kittyEndDateTime))
					{
						if (now > kittyEndDateTime)
						{
							continue; // don't add this kitty because it ended and now it belongs in the archive
						}
					}

				}


				if (!storeKitties.Contains (availableKitty))
				{
					storeKitties.Add (availableKitty);
				}
			}

			if (FTAnalytics.IsChallengeEventActive ())
			{
				if (!storeKitties.Contains (FTAnalytics.GetChallengeRewardPrize ()))
				{
					storeKitties.Add (FTAnalytics.GetChallengeRewardPrize ());
				}
			}

			// Sort by generic order first and then by order override!
			storeKitties.Sort (delegate(string a, string b) {return _GetKittyOrder(a).CompareTo(_GetKittyOrder(b));});
			// This comparison decides the final order: override band first, base order to break
			// ties.
			storeKitties.Sort (delegate(string a, string b) {int c = _GetKittyOrderOverride(a).CompareTo(_GetKittyOrderOverride(b)); return c != 0 ? c : _GetKittyOrder(a).CompareTo(_GetKittyOrder(b));});

			return storeKitties.ToArray ();
		}

		/// <summary>
		/// Each newly seen name rewrites the whole saved list at once.
		/// </summary>
		public void _RecordViewedKitty (string name)
		{
			if (!viewedKitties.Contains (name))
			{
				viewedKitties.Add (name);
				SaveViewedKitties();
			}
		}

		/// <summary>
		/// Saved text ends with ';', so the split yields an empty last piece, which is skipped.
		/// </summary>
		void LoadViewedKitties()
		{
			string viewed = PlayerPrefs.GetString ("viewedKitties", string.Empty);

			if (!string.IsNullOrEmpty (viewed))
			{
				string[] viewedKittyArray = viewed.Split (new char[]{';'});
				foreach (string name in viewedKittyArray)
				{
					if (viewedKitties.Contains (name))
					{
						continue; // avoid duplicates
					}

					if (string.IsNullOrEmpty (name))
					{
						continue; // skip any empty strings (results from split function)
					}

					viewedKitties.Add (name);
				}
			}
		}

		void SaveViewedKitties()
		{
			string viewed = string.Empty;

			foreach (string name in viewedKitties)
			{
				viewed += name + ";";
			}

			PlayerPrefs.SetString ("viewedKitties", viewed);
		}

		/// <summary>
		/// True when any pending skin exists, or when a skin in the current store list, other than
		/// default, has not been recorded as viewed.
		/// </summary>
		public bool _HasNewKitties()
		{
			// if there are any challenge event prizes then show the store has changed
			string[] pendingKitties = FTAnalytics.GetPendingKitties ();
			if (pendingKitties.Length > 0)
			{
				return true;
			}

			// if there's kitties i havent seen then show the store has changed
			string[] kitties = _GetStoreKitties ();
			foreach (string kitty in kitties)
			{
				if (!viewedKitties.Contains (kitty) && !kitty.Equals ("default"))
				{
					return true;
				}
			}

			return false;
		}



		/// <summary>
		/// Owned or pending skins are never coming soon; otherwise a parsed start date later than
		/// UtcNow makes it true, except for the active challenge prize. An empty or unparsable
		/// start date gives false.
		/// </summary>
		public bool _IsComingSoon(string name)
		{
			string[] unlockedKitties = FTAnalytics.GetUnlockedKitties ();
			string[] pendingKitties = FTAnalytics.GetPendingKitties();

			foreach (string store in unlockedKitties)
			{
				if (store.Equals (name))
				{
					return false; // we've unlocked it, it isnt coming soon
				}
			}

			foreach (string store in pendingKitties)
			{
				if (store.Equals (name))
				{
					return false; // it's not coming soon and it's not new. it's in pending kitties bc you got it while disconnected
				}
			}

			int kittyIndex = _GetKittyNameIndex (name);
			// check kitty start and end Dates
			if (!string.IsNullOrEmpty (kittyStartsAt [kittyIndex]))
			{
				System.DateTime now = System.DateTime.UtcNow;
				System.DateTime kittyStartDateTime;

				if (System.DateTime.TryParse (kittyStartsAt [kittyIndex], out kittyStartDateTime))
				{
					if (now < kittyStartDateTime)
					{
						return !_IsChallengeEventPrize(name); // unless it's a challenge event prize, we want to show this kitty in the store in case they can buy it locally
					}
				}

			}

			return false;
		}

		public bool _IsChallengeEventPrize(string name)
		{
			return FTAnalytics.IsChallengeEventActive () && FTAnalytics.GetChallengeRewardPrize ().Equals (name);
		}

		/// <summary>
		/// Linear search of kittyNames returning -1 when nothing matches; the getters use the
		/// result directly as an index, so they expect a name in kittyNames.
		/// </summary>
		private int _GetKittyNameIndex (string name)
		{
			for (int i = 0; i < kittyNames.Length; i++)
			{
				if (kittyNames[i].Equals(name))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// A second manager destroys its own GameObject so s_instance keeps pointing at the first,
		/// which survives scene loads.
		/// </summary>
		private void Awake()
		{
			if (s_instance != null && s_instance != this)
			{
				Destroy (this.gameObject);
				return;
			}

			s_instance = this;
			DontDestroyOnLoad (this.gameObject);

		}

		/// <summary>
		/// Viewed names load before any remote data; cached remote data is applied synchronously
		/// before the server query starts.
		/// </summary>
		private void Start()
		{
			LoadViewedKitties();
			FetchKitties ();
		}

		/// <summary>
		/// Remote values override the local arrays at the local index of the remote id; a remote id
		/// not in kittyNames is left out. Empty strings and a negative order keep the local value.
		/// The price is always overwritten.
		/// </summary>
		private void IncorporateRemoteKittyInfo()
		{
			// Local sale list with duplicates removed; known remote ids are appended after it in
			// server order.
			List<string> kittiesForPurchase = new List<string> ();

			foreach (string kittyInfo in kittiesAvailableForPurchase)
			{
				if (!kittiesForPurchase.Contains (kittyInfo))
				{
					kittiesForPurchase.Add (kittyInfo);
				}
			}

			for (int i = 0; i < remoteKittyInfo.kittyId.Count; i++)
			{
				// Rows without an id, or with an id this build does not have, are skipped entirely.
				if (string.IsNullOrEmpty (remoteKittyInfo.kittyId [i]) || _GetKittyNameIndex (remoteKittyInfo.kittyId [i]) < 0)
				{
					continue;
				}

				string id = remoteKittyInfo.kittyId [i];
				if (!kittiesForPurchase.Contains (id))
				{
					kittiesForPurchase.Add (id);
				}
				string title = remoteKittyInfo.kittyTitle [i];
				string productId = remoteKittyInfo.kittyProductId [i];
				string description = remoteKittyInfo.kittyDescription[i];
				int price = remoteKittyInfo.kittyPrice [i];
				int order = remoteKittyInfo.kittyOrder [i];
				string startsAt = remoteKittyInfo.kittyStartsAt [i];
				string endsAt = remoteKittyInfo.kittyEndsAt [i];

				int index = _GetKittyNameIndex (id);
				if (!string.IsNullOrEmpty (title))
				{
					kittyTitles [index] = title;
				}
				if (!string.IsNullOrEmpty (productId))
				{
					kittyProductIds [index] = productId;
				}
				if (!string.IsNullOrEmpty (description))
				{
					kittyDescriptions[index] = description;
				}
				kittyPrices [index] = price;
				// The fetch sets order to -1 when the field is missing, which this check turns
				// into keeping the local order.
				if (order >= 0)
				{
					kittyOrders [index] = order;
				}
				if (!string.IsNullOrEmpty (startsAt))
				{
					kittyStartsAt [index] = startsAt;
				}
				if (!string.IsNullOrEmpty (endsAt))
				{
					kittyEndsAt [index] = endsAt;
				}
			}


			kittiesAvailableForPurchase = kittiesForPurchase.ToArray ();
		}

		/// <summary>
		/// If the cached JSON fails to deserialize, the error is logged and remoteKittyInfo keeps
		/// its previous value, which IncorporateRemoteKittyInfo still applies.
		/// </summary>
		private void FetchKitties ()
		{
			string remoteKittyInfoString = PlayerPrefs.GetString ("RemoteKittyInfo2", string.Empty);

			if (!string.IsNullOrEmpty (remoteKittyInfoString))
			{

				try
				{
					remoteKittyInfo = SerializationHelpers.DeserializeFromContent<RemoteKittyInfo, JsonNetSerializer> (remoteKittyInfoString);
				}
				catch (System.Exception e)
				{
					FTAnalytics.Log ("Remote Kitty Info Deserialize Error: " + e.Message);
				}

				IncorporateRemoteKittyInfo ();
			}

			StartCoroutine (_FetchKitties ());
		}

		/// <summary>
		/// Ends at once; the work happens in the delegate given to ParseRunner.ParseQuery, which
		/// receives a success flag and the KittyStore rows.
		/// </summary>
		IEnumerator _FetchKitties()
		{
			ParseRunner.ParseQuery (
				Parse.ParseObject.GetQuery ("KittyStore").FindAsync (), delegate (bool success, IEnumerable<Parse.ParseObject> results) {

				if (success && results != null)
				{
					// A fresh object replaces the old one, so the cache saved below holds only the
					// rows of this response; values already written into the arrays stay for this
					// run.
					remoteKittyInfo = new RemoteKittyInfo ();
					foreach (var kittyInfo in results)
					{

						string id = string.Empty;
						kittyInfo.TryGetValue<string>("kittyId", out id);

						string title = string.Empty;
						kittyInfo.TryGetValue<string>("kittyTitle", out title);
					
						string description = string.Empty;
						kittyInfo.TryGetValue<string>("kittyDescription", out description);

						int price = -1;
						kittyInfo.TryGetValue<int>("kittyPrice", out price);

						int order;
						if (!kittyInfo.TryGetValue<int>("kittyOrder", out order)) order = -1;
					
						string startsAtString = string.Empty;
						string endsAtString = string.Empty;
						System.DateTime startsAt;
						System.DateTime endsAt;
						// Dates become text through DateTime.ToString and are read back by
						// DateTime.TryParse; both use the current culture.
						if (kittyInfo.TryGetValue<System.DateTime>("startsAt", out startsAt))
						{
							startsAtString = startsAt.ToString ();
						}
						if (kittyInfo.TryGetValue<System.DateTime>("endsAt", out endsAt))
						{
							endsAtString = endsAt.ToString ();
						}

						string kittyProductId = string.Empty;
						kittyInfo.TryGetValue<string> ("productId", out kittyProductId);

						remoteKittyInfo.AddInfo (id, title, description, price, order, startsAtString, endsAtString, kittyProductId);
					}

					IncorporateRemoteKittyInfo ();

					// Saved under the same key FetchKitties reads on the next start.
					string remoteKittyInfoString = SerializationHelpers.SerializeToContent<RemoteKittyInfo, JsonNetSerializer> (remoteKittyInfo);
					PlayerPrefs.SetString ("RemoteKittyInfo2", remoteKittyInfoString);

				}
				else
				{
					FTAnalytics.Log ("Didn't get kitty store info.");
				}


			});

			yield break;
		}
	}
}
