/*
 * Spends a full super charge on a fireball. Activate, wired to the button only while enabled,
 * starts Animate if activation is allowed, the charge is full, nothing is animating and the queue
 * has a current bubble; Animate empties the charge, fires the super trigger, waits for the
 * animator state to change, then swaps a pooled fireball into the queue.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// Charges the super with popped bubbles up to the level's superBubbleCount1; its button then
    /// plays the super animation, after which the launcher's bubble is a fireball.
    /// </summary>
    public class SuperManager : MonoBehaviour
    {
        [SerializeField]
        KittyPawp kittyPawp;
        [SerializeField]
        BubbleDatabase bubbleDatabase;
        [SerializeField]
        Button superButton;
        [SerializeField]
        Animator animator;

        public bool isActivatable { get; set; }
        public bool isAnimating { get; private set; }
        public int charge { get; private set; }

        public bool isCharged
        {
            get { return charge >= kittyPawp.levelSettings.superBubbleCount1; }
        }

        void OnEnable()
        {
            superButton.onClick.AddListener(Activate);
        }

        void OnDisable()
        {
            superButton.onClick.RemoveListener(Activate);
        }

        public void AddCharge(int bubbles)
        {
            // With a cap of 30, a charge of 25 plus 10 bubbles gives 30.
            charge = Mathf.Min(charge + bubbles, kittyPawp.levelSettings.superBubbleCount1);
        }

        public void Activate()
        {
            if (isActivatable && isCharged && !isAnimating && kittyPawp.bubbleQueue.currentBubble != null)
            {
                StartCoroutine(Animate());
            }
        }

        IEnumerator Animate()
        {
            isAnimating = true;
            charge = 0;
            animator.SetTrigger("super");
            // Waits frame by frame until layer 0 leaves the state it was in at the trigger; during
            // a blended transition that comes only once the transition ends.
            int playing = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
            while (animator.GetCurrentAnimatorStateInfo(0).fullPathHash == playing)
            {
                yield return null;
            }
            IBubble fireball = PoolManager.GetInstance(bubbleDatabase.GetBubblePrefab(BubbleType.fireball)).GetComponent<IBubble>();
            kittyPawp.bubbleQueue.ReplaceCurrentBubble(fireball);
            isAnimating = false;
        }
    }
}
