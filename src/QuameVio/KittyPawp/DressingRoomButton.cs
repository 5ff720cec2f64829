/*
 * Shows the player's currently equipped kitty as a small animated preview inside a UI button, and
 * toggles a marker while new kitties are waiting. Start builds the preview once and launches a
 * polling coroutine that runs for the component's lifetime. UpdateKittyAnimation destroys any
 * earlier instance before creating a new one, so it can be called repeatedly; the dressing room
 * popup calls it whenever its buttons refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace QuameVio.KittyPawp
{
	public class DressingRoomButton : MonoBehaviour
	{
		public GameObject newKittyObject;
		[SerializeField] private SmoothMoves.BoneAnimation boneAnimationPrefab;
		[SerializeField] private Transform animationPlacement;
		[SerializeField] private SmoothMoves.BoneAnimation garfieldBoneAnimationPrefab;
		[SerializeField] private string idleMiddleNormalClipName = "Center_Idle";
		public string kittySortingLayerName = "Default";
		public int kittySortingOrder = 2;
		private SmoothMoves.BoneAnimation boneAnimation;
		private SkinnedMeshRenderer kittySkinnedMeshRenderer;
		public UnityEngine.UI.Image backgroundImage;
		public Sprite regularBackgroundSprite;
		public Sprite garfieldBackgroundSprite;
		
		void Start ()
		{
			UpdateKittyAnimation();
			StartCoroutine(CheckPendingKitties());
		}
		
		/// <summary>
		/// Polls instead of reacting to changes, so the marker can lag by up to two seconds. The
		/// loop never exits on its own and ends only when the coroutine is stopped along with this
		/// component.
		/// </summary>
		private IEnumerator CheckPendingKitties()
		{
			while(true)
			{
				if(KittySkinManager.HasNewKitties())
				{
					newKittyObject.SetActive(true);
				}
				else
				{
					newKittyObject.SetActive(false);
				}
				yield return new WaitForSeconds(2.0f);
			}
		}

		/// <summary>
		/// Rebuilds the preview from scratch: the old instance is destroyed, the prefab is chosen
		/// by the equipped kitty id, then the new instance is parented, sorted, reskinned and set
		/// to play the idle clip. The background sprite is picked by the same id check.
		/// </summary>
		public void UpdateKittyAnimation()
		{
			if(boneAnimation != null) 
			{
				GameObject.Destroy(boneAnimation.gameObject);
			}
			string currentKitty = FTAnalytics.GetCurrentKitty();
			
			SmoothMoves.BoneAnimation targetPrefab = boneAnimationPrefab;
			if(currentKitty.Equals("garfield"))
			{ targetPrefab = garfieldBoneAnimationPrefab; }
			else
			{ targetPrefab = boneAnimationPrefab; }
			
			boneAnimation = GameObject.Instantiate(targetPrefab);
			
			// Setting transform.parent keeps the world position, which is why the local position,
			// rotation and scale are assigned immediately afterwards.
			boneAnimation.transform.parent = animationPlacement;
			
			boneAnimation.transform.localPosition = new Vector3(24f, -70f, -2f);
			boneAnimation.transform.localRotation = Quaternion.identity;
			boneAnimation.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			
			kittySkinnedMeshRenderer = boneAnimation.GetComponent<SkinnedMeshRenderer>();
			// The layer and order set where the kitty mesh draws among other renderers. This
			// preview defaults to order 2, while the popup's larger preview uses 5.
			kittySkinnedMeshRenderer.sortingLayerName = kittySortingLayerName;
			kittySkinnedMeshRenderer.sortingOrder = kittySortingOrder;
			// Restoring first means the swap at index 0 starts from the prefab's own materials.
			boneAnimation.RestoreOriginalMaterials();
			boneAnimation.SwapMaterial(boneAnimation.mMaterials[0], KittySkinManager.GetSkinMaterial(currentKitty));
			
			boneAnimation.Play(idleMiddleNormalClipName);

			if(currentKitty.Equals("garfield"))
			{
				backgroundImage.sprite = garfieldBackgroundSprite;
				boneAnimation.transform.localPosition = new Vector3(24f, -70f, -2f);
				boneAnimation.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			}
			else
			{
				backgroundImage.sprite = regularBackgroundSprite;
				boneAnimation.transform.localPosition = new Vector3(24f, -70f, -2f);
				boneAnimation.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			}
		}
	}
}
