/*
 * Runs a store popup that pages through the store's kitties one at a time and shows the actions
 * that fit each one. On intro it refreshes the kitty list, chooses a starting kitty and resets the
 * "Kitty Skin Store" analytics attributes. Left and right clicks move a wrapping index. Every
 * change goes through UpdateDisplayedKitty, which sets the texts and price, rebuilds the preview
 * and calls UpdateButtons to pick buy, redeem, select or challenge-timer controls from the kitty's
 * unlocked and pending state. Close, purchase and challenge play are passed out through events,
 * while select and redeem write the equipped kitty directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace QuameVio.KittyPawp
{
	public class DressingRoomPopup : ConfirmPopup
	{
		public Button closeButton;
		public Button buyButton;
		public Button selectButton;
		public Button redeemButton;
		public GameObject redeemGroup;
		public Button playButton;
		public Button leftButton;
		public Button rightButton;
		public GameObject buyGroup;
		public Text moneyPriceText;
		public GameObject virtualCurrencyIcon;
		public Text virtualPriceText;
		public GameObject selectedGroup;	
		public Text priceText;
		public Text title;
		public Text kittyName;
		public TMPro.TextMeshProUGUI kittyNameGold;
		public Text kittyDescription;
		public GameObject comingSoonImage;
		public GameObject specialEventGroup;
		public Text specialEventTimerText;
		public DressingRoomButton dressingRoomButton;
		[SerializeField] private SmoothMoves.BoneAnimation boneAnimationPrefab;
		[SerializeField] private SmoothMoves.BoneAnimation garfieldBoneAnimationPrefab;
		[SerializeField] private Transform animationPlacement;
		[SerializeField] private string idleMiddleNormalClipName = "Center_Idle";
		private SkinnedMeshRenderer kittySkinnedMeshRenderer;
		public string kittySortingLayerName = "Default";
		public int kittySortingOrder = 5;
		private SmoothMoves.BoneAnimation boneAnimation;
		/// <summary>
		/// Holds a copy of the store kitty ids. displayKittyIndex points into this list, and
		/// displayKitty is the id at that position.
		/// </summary>
		List<string> availableKitties = new List<string>();
		string displayKitty = "default";
		int displayKittyIndex = 0;

		/// <summary>
		/// Static, so it outlives a single opening of the popup. OnBuyClicked sets it, and
		/// ShowCurrentKitty reads it once and clears it, so the popup reopens on the kitty a
		/// purchase was requested for.
		/// </summary>
		public static string previouslyViewedKitty;

		/// <summary>
		/// Handle to the running challenge timer, kept so it can be stopped. It is null whenever no
		/// timer runs.
		/// </summary>
		Coroutine updateChallengeTimerTask;
		
		public event Action CancelEvent;
		public event Action<string, int> RequestEvent;
		public event Action PlayChallengeEvent;
		
		/// <summary>
		/// Refreshed on Start and on every intro, so the carousel follows the store list as it is
		/// at that moment.
		/// </summary>
		void UpdateAvailableKitties()
		{
			availableKitties.Clear();
			foreach(string kitty in KittySkinManager.GetStoreKitties())
			{ 
				availableKitties.Add(kitty); 
			}
		}

		void Start ()
		{
			UpdateAvailableKitties();
			UpdateKittyAnimation();
		}
		
		/// <summary>
		/// Follows the same rebuild as the button preview, but with the popup's position and scale.
		/// For a coming-soon kitty the instance is still created, but hiding animationPlacement
		/// hides it as its child; the placeholder image is shown and the material swap and idle
		/// clip are skipped.
		/// </summary>
		public void UpdateKittyAnimation()
		{
			if(boneAnimation != null) 
			{
				GameObject.Destroy(boneAnimation.gameObject);
			}
			
			string currentKitty = displayKitty;
			
			SmoothMoves.BoneAnimation targetPrefab = boneAnimationPrefab;
			if(currentKitty.Equals("garfield"))
			{ targetPrefab = garfieldBoneAnimationPrefab; }
			else
			{ targetPrefab = boneAnimationPrefab; }
			
			boneAnimation = GameObject.Instantiate(targetPrefab);
			
			boneAnimation.transform.parent = animationPlacement;
			
			boneAnimation.transform.localPosition = new Vector3(0f, -200f, -2f);
			boneAnimation.transform.localRotation = Quaternion.identity;
			boneAnimation.transform.localScale = new Vector3(0.5f, 0.5f, 0.2f);
			
			kittySkinnedMeshRenderer = boneAnimation.GetComponent<SkinnedMeshRenderer>();
			kittySkinnedMeshRenderer.sortingLayerName = kittySortingLayerName;
			kittySkinnedMeshRenderer.sortingOrder = kittySortingOrder;

			if(KittySkinManager.IsComingSoon(displayKitty))
			{
				animationPlacement.gameObject.SetActive(false);
				comingSoonImage.SetActive(true);
			}
			else
			{
				animationPlacement.gameObject.SetActive(true);
				comingSoonImage.SetActive(false);

				boneAnimation.RestoreOriginalMaterials();
				boneAnimation.SwapMaterial(boneAnimation.mMaterials[0], KittySkinManager.GetSkinMaterial(displayKitty));
				
				boneAnimation.Play(idleMiddleNormalClipName);
			}
		}

		/// <summary>
		/// The list must be refreshed before ShowCurrentKitty searches it. Resetting the attributes
		/// here means the event logged on close reports only this visit.
		/// </summary>
		protected override void OnIntroStart()
		{
			base.OnIntroStart();

			UpdateAvailableKitties();
			ShowCurrentKitty();
			FTAnalytics.newChallengeEventKittyRewardHistoryFlag = false;
			FTAnalytics.ResetEvent("Kitty Skin Store");
			FTAnalytics.SetEventAttribute("Kitty Skin Store", "Redeemed Skin", "No");
			FTAnalytics.SetEventAttribute("Kitty Skin Store", "Changed Skin", "None");
			FTAnalytics.SetEventAttribute("Kitty Skin Store", "Purchased Skin", "No");

			Localization.UpdateChildren(gameObject);
		}

		/// <summary>
		/// Stops the timer coroutine so it no longer writes to the timer text after the popup has
		/// closed.
		/// </summary>
		protected override void OnOutroEnd()
		{
			base.OnOutroEnd();

			if(updateChallengeTimerTask != null)
			{
				StopCoroutine(updateChallengeTimerTask);
				updateChallengeTimerTask = null;
			}
		}
		
		/// <summary>
		/// Each rule overrides the previous one: equipped kitty, then first pending kitty, then
		/// first store kitty, then previouslyViewedKitty (cleared after use), then "default" if
		/// still empty. With a non-empty store list, the store's first kitty wins unless
		/// previouslyViewedKitty is set.
		/// </summary>
		private void ShowCurrentKitty()
		{
			string currentKitty = FTAnalytics.GetCurrentKitty();
			if(FTAnalytics.GetPendingKitties().Length > 0) currentKitty = FTAnalytics.GetPendingKitties()[0];
			if(KittySkinManager.GetStoreKitties().Length > 0) currentKitty = KittySkinManager.GetStoreKitties()[0];
			if(!String.IsNullOrEmpty(previouslyViewedKitty))
			{
				currentKitty = previouslyViewedKitty;
				previouslyViewedKitty = null;
			}
			if(string.IsNullOrEmpty(currentKitty)) currentKitty = "default";
			
			// When the chosen id is not in availableKitties, displayKitty and displayKittyIndex
			// keep their previous values.
			for(int k = 0; k < availableKitties.Count; k++)
			{
				if(availableKitties[k].Equals(currentKitty))
				{
					displayKitty = currentKitty;
					displayKittyIndex = k;
					break;
				}
			}
			
			UpdateDisplayedKitty();
		}
		
		/// <summary>
		/// Wraps at both ends: with 4 kitties, index 3 plus 1 becomes 0, and index 0 minus 1
		/// becomes 3. Any overshoot past the end resets to 0 rather than wrapping by the remainder.
		/// </summary>
		private void SlideKitty(int offset)
		{
			displayKittyIndex += offset;
			if(displayKittyIndex >= availableKitties.Count)
			{
				displayKittyIndex = 0;
			}
			else if(displayKittyIndex < 0)
			{
				displayKittyIndex = availableKitties.Count - 1;
			}
			
			displayKitty = availableKitties[displayKittyIndex];
			UpdateDisplayedKitty();
		}
		
		private void UpdateDisplayedKitty()
		{
			Localization.SetText(kittyName, KittySkinManager.GetSkinTitle(displayKitty));
			Localization.SetText(kittyNameGold, KittySkinManager.GetSkinTitle(displayKitty));
			Localization.SetText(kittyDescription, KittySkinManager.GetSkinDescription(displayKitty));
			
			int price = KittySkinManager.GetSkinPrice(displayKitty);
			priceText.text = price.ToString();
			// A negative price means a money amount in hundredths: -199 becomes 1.99 and shows
			// "$1.99", while -100 shows "$1". Non-negative prices are shown as plain numbers.
			if(price < 0)
			{
				float roundedPrice = (price * -1) / 100f;
				priceText.text = "$" + roundedPrice.ToString();
			}
			
			UpdateKittyAnimation();
			UpdateButtons();
			
			KittySkinManager.RecordViewedKitty(displayKitty);
		}
		
		/// <summary>
		/// Hides every group and resets button scales, then enables only the controls for one
		/// state. "default" is always free and shows select or selected. A kitty that is neither
		/// unlocked nor pending shows the challenge timer if it is an event prize, otherwise the
		/// buy group. An unlocked kitty shows select or selected, and a pending kitty shows redeem.
		/// </summary>
		private void UpdateButtons()
		{
			string currentKitty = FTAnalytics.GetCurrentKitty();
			if(string.IsNullOrEmpty(currentKitty)) currentKitty = "default";
			
			selectButton.gameObject.SetActive(false);
			selectButton.gameObject.transform.localScale = Vector3.one;
			buyGroup.SetActive(false);
			buyButton.gameObject.transform.localScale = Vector3.one;
			redeemGroup.SetActive(false);
			redeemButton.gameObject.SetActive(false);
			redeemButton.gameObject.transform.localScale = Vector3.one;
			selectedGroup.SetActive(false);
			kittyName.gameObject.SetActive(false);
			kittyNameGold.gameObject.SetActive(false);
			kittyDescription.gameObject.SetActive(true);	
			specialEventGroup.SetActive(false);
			
			// Any running timer is stopped before the state is decided, so at most one runs. It
			// restarts only when the shown kitty is a challenge prize.
			if(updateChallengeTimerTask != null)
			{
				StopCoroutine(updateChallengeTimerTask);
				updateChallengeTimerTask = null;
			}
			
			// A kitty found in both lists takes the unlocked branch, since that branch is checked
			// before the pending one.
			string[] unlockedKitties = FTAnalytics.GetUnlockedKitties();
			string[] pendingKitties = FTAnalytics.GetPendingKitties();
			bool isUnlocked = false;
			bool isPending = false;
			
			for(int u = 0; u < unlockedKitties.Length; u++)
			{
				if(unlockedKitties[u].Equals(displayKitty))
				{
					isUnlocked = true;
					break;
				}
			}
			for(int p = 0; p < pendingKitties.Length; p++)
			{
				if(pendingKitties[p].Equals(displayKitty))
				{
					isPending = true;
					break;
				}
			}
			
			// FREE KITTY
			if(displayKitty.Equals("default"))
			{
				selectButton.gameObject.SetActive(!displayKitty.Equals(currentKitty));
				selectedGroup.SetActive(displayKitty.Equals(currentKitty));
				kittyName.gameObject.SetActive(!displayKitty.Equals(currentKitty));
				kittyNameGold.gameObject.SetActive(displayKitty.Equals(currentKitty));
			}
			else
			{
				// NOT UNLOCKED YET
				if(!isUnlocked && !isPending)
				{
					if(KittySkinManager.IsChallengeEventPrize(displayKitty))
					{
						specialEventGroup.SetActive(true);
						kittyDescription.gameObject.SetActive(false);
						updateChallengeTimerTask = StartCoroutine(UpdateTimerTask());
					}
					else
					{
						buyGroup.SetActive(!KittySkinManager.IsComingSoon(displayKitty));
						moneyPriceText.gameObject.SetActive(false);
						virtualCurrencyIcon.SetActive(true);
						virtualPriceText.gameObject.SetActive(true);
						
						// A non-empty product id marks a money purchase, so the money price
						// replaces the virtual-currency price.
						if(!string.IsNullOrEmpty(KittySkinManager.GetSkinProductId(displayKitty)))
						{
							moneyPriceText.gameObject.SetActive(true);
							virtualCurrencyIcon.SetActive(false);
							virtualPriceText.gameObject.SetActive(false);
						}
					}
				}
				// UNLOCKED
				else if(isUnlocked)
				{
					selectButton.gameObject.SetActive(!displayKitty.Equals(currentKitty));
					selectedGroup.SetActive(displayKitty.Equals(currentKitty));
				}
				// PENDING REWARD
				else if(isPending)
				{
					redeemGroup.SetActive(true);
					redeemButton.gameObject.SetActive(true);
				}
				// The gold name is shown only for the kitty that is currently equipped.
				kittyName.gameObject.SetActive(!displayKitty.Equals(currentKitty));
				kittyNameGold.gameObject.SetActive(displayKitty.Equals(currentKitty));
			}
			// Keeps the dressing room button's preview in step after select or redeem changes the
			// equipped kitty.
			dressingRoomButton.UpdateKittyAnimation();
		}
		
		private IEnumerator UpdateTimerTask()
		{
			while(true)
			{
				string timeRemaining = FTAnalytics.GetChallengeEventRemainingTime();
				Localization.SetText(specialEventTimerText, timeRemaining);
				yield return new WaitForSeconds(0.5f);
			}
		}
		
		#region Subscribe to events
		/// <summary>
		/// Listeners are added here and removed in OnDisable, so each enable leaves one
		/// registration per button.
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable();
			closeButton.onClick.AddListener(OnCloseClicked);
			buyButton.onClick.AddListener(OnBuyClicked);
			leftButton.onClick.AddListener(OnLeftClicked);
			rightButton.onClick.AddListener(OnRightClicked);
			redeemButton.onClick.AddListener(OnRedeemClicked);
			selectButton.onClick.AddListener(OnSelectClicked);
			playButton.onClick.AddListener(OnPlayClicked);
		}
		protected override void OnDisable()
		{
			// Unity's overloaded null checks skip Button references that are unassigned or already
			// destroyed, for example when the popup is torn down.
			if(closeButton)
			{
				closeButton.onClick.RemoveListener(OnCloseClicked);
			}
			if(buyButton)
			{
				buyButton.onClick.RemoveListener(OnBuyClicked);
			}
			if(leftButton != null)
			{
				leftButton.onClick.RemoveListener(OnLeftClicked);
			}
			if(rightButton != null)
			{
				rightButton.onClick.RemoveListener(OnRightClicked);
			}
			if(redeemButton != null)
			{
				redeemButton.onClick.RemoveListener(OnRedeemClicked);
			}
			if(selectButton != null)
			{
				selectButton.onClick.RemoveListener(OnSelectClicked);
			}
			if(playButton != null)
			{
				playButton.onClick.RemoveListener(OnPlayClicked);
			}
			base.OnDisable();
		}
		
		private void OnLeftClicked()
		{
			SlideKitty(-1);
		}
		private void OnRightClicked()
		{
			SlideKitty(1);
		}
		
		/// <summary>
		/// UpdateButtons rereads the equipped kitty, so the shown kitty switches to the selected
		/// state right away.
		/// </summary>
		private void OnSelectClicked()
		{
			FTAnalytics.SetEventAttribute("Kitty Skin Store", "Changed Skin", displayKitty);
			FTAnalytics.SetCurrentKitty(displayKitty);
			UpdateButtons();
		}

		/// <summary>
		/// Claims and equips the kitty in one step. UpdateButtons afterwards rereads the unlocked
		/// and pending lists.
		/// </summary>
		private void OnRedeemClicked()
		{
			FTAnalytics.SetEventAttribute("Kitty Skin Store", "Redeemed Skin", "Yes");
			FTAnalytics.SetEventAttribute("Kitty Skin Store", "Changed Skin", displayKitty);
			FTAnalytics.RedeemKitty(displayKitty);
			FTAnalytics.SetCurrentKitty(displayKitty);
			UpdateButtons();
		}
		
		private void OnPlayClicked()
		{
			if(PlayChallengeEvent != null)
			{
				PlayChallengeEvent();
			}
		}

		/// <summary>
		/// Logs the store event with the attributes gathered during this visit, then notifies
		/// listeners. It is virtual so subclasses can change what closing does.
		/// </summary>
		protected virtual void OnCloseClicked()
		{
			FTAnalytics.LogEvent("Kitty Skin Store");
			if(CancelEvent != null)
			{ 
				CancelEvent(); 
			}
		}

		private void OnBuyClicked()
		{
			// previouslyViewedKitty is set only when a listener exists. The price is passed as
			// stored, so a negative value signals a money price, as in UpdateDisplayedKitty.
			if(RequestEvent != null)
			{ 
				previouslyViewedKitty = displayKitty;
				RequestEvent(displayKitty, KittySkinManager.GetSkinPrice(displayKitty)); 
			}
			UpdateButtons();
		}
		#endregion
	}
}
