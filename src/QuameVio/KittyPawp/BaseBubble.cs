/*
 * Base for every bubble. It tracks the bubble's cell on the board, its pooled art, its pop and
 * drop sequences, lock count and JSON save form. OnSpawn resets all per-use state, including a
 * fresh id, and Awake runs it, while OnDespawn stops coroutines and clears the board and event
 * listeners. Pop and Drop each take the bubble off the board, raise their event, run a coroutine
 * and finish by handing the bubble to PoolManager. Saving and loading use reflection over a
 * key-to-property-name map that subclasses can extend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// What every bubble shares: its place on the board, its art, the pop and drop sequences, the
    /// locks that keep it from popping, and its save string.
    /// </summary>
    public abstract class BaseBubble : MonoBehaviour, IBubble, IPoolable
    {
        /// <summary>
        /// Shared by all bubbles. Every spawn takes the next id, so an id marks one use of a pooled
        /// object, not the object itself.
        /// </summary>
        static int s_nextId;

        public event Action<IBubble> PopEvent;
        public event Action<IBubble> PopScheduledEvent;
        public event Action<IBubble> PopEndEvent;
        public event Action<IBubble> DropEvent;
        public event Action<IBubble> DropEndEvent;

        [SerializeField]
        Transform m_artPlacement;
        [SerializeField]
        GameObject m_popEffectPrefab;
        [SerializeField]
        int m_popScore = 10;
        [SerializeField]
        float dropTime = 0.6f;

        protected BubbleColorMask m_bubbleColorMask;
        /// <summary>
        /// Set by subclasses. HideArt disables the art's animator only when this is true, and
        /// OnSpawn turns the animator back on either way.
        /// </summary>
        protected bool disableAnimatorOnHide;
        /// <summary>
        /// The number of locks held. The bubble can pop only when this is zero.
        /// </summary>
        int m_lockCount;

        public int id { get; private set; }
        public Board board { get; set; }
        public GameObject prefab { get; set; }
        public bool isAnchor { get; set; }
        public bool isScheduledToPop { get; private set; }
        public bool isPopped { get; private set; }
        public bool isDropped { get; private set; }
        public int col { get; set; }
        public int row { get; set; }
        public GameObject bubbleArt { get; private set; }

        public abstract BubbleType bubbleType { get; }

        public virtual BubbleColorMask bubbleColorMask
        {
            get { return m_bubbleColorMask; }
            set { m_bubbleColorMask = value; }
        }

        /// <summary>
        /// Layer 0 by default. LeaveBoard uses this value to find the bubble's own cell.
        /// </summary>
        public virtual int layer
        {
            get { return 0; }
        }

        public Collider2D collider2d
        {
            // Looks the collider up again on every access.
            get { return GetComponent<Collider2D>(); }
        }

        /// <summary>
        /// A bubble holding a lock (such as the steel bubble resting on it) cannot pop.
        /// </summary>
        public bool isPoppable
        {
            get { return m_lockCount == 0; }
        }

        public int popScore
        {
            get { return m_popScore; }
        }

        public Transform artPlacement
        {
            get { return m_artPlacement; }
        }

        public GameObject popEffectPrefab
        {
            get { return m_popEffectPrefab; }
        }

        protected virtual void Awake()
        {
            // Running OnSpawn from Awake gives a new bubble the same reset state as one reused
            // from the pool.
            OnSpawn();
        }

        /// <summary>
        /// Replaces the art with a pooled copy of artPrefab under placement (or the bubble itself);
        /// a null prefab leaves the bubble without art.
        /// </summary>
        protected virtual void SetArt(GameObject artPrefab, Transform artPlacement)
        {
            if (bubbleArt != null)
            {
                // The old art goes back to the pool first, so a null prefab leaves the bubble with
                // none.
                PoolManager.PoolObject(bubbleArt);
                bubbleArt = null;
            }
            if (artPrefab == null)
            {
                return;
            }
            bubbleArt = PoolManager.GetInstance(artPrefab);
            // SetParent with false keeps local values, so the position is then zeroed to put the
            // art exactly on its placement.
            bubbleArt.transform.SetParent(artPlacement != null ? artPlacement : transform, false);
            bubbleArt.transform.localPosition = Vector3.zero;
        }

        public void SchedulePop(float delay, bool activateUponPop = false)
        {
            // A bubble is scheduled only once, and never after it has popped.
            if (isScheduledToPop || isPopped)
            {
                return;
            }
            isScheduledToPop = true;
            if (PopScheduledEvent != null)
            {
                PopScheduledEvent(this);
            }
            // PopScheduledEvent fires at once, before the delay starts.
            StartCoroutine(PopAfter(delay, activateUponPop));
        }

        IEnumerator PopAfter(float delay, bool activateUponPop)
        {
            yield return new WaitForSeconds(delay);
            // Activate runs before Pop; the base version does nothing.
            if (activateUponPop)
            {
                Activate();
            }
            Pop();
        }

        public virtual void Activate()
        {
        }

        /// <summary>
        /// Leaves the board (keeping col and row), plays the pop sequence and goes back to the pool.
        /// </summary>
        public virtual void Pop()
        {
            // Pop runs only once. If it is called directly while a pop is scheduled, the delayed
            // Pop later returns here.
            if (isPopped)
            {
                return;
            }
            isPopped = true;
            // The bubble leaves the board before PopEvent, so listeners see its cell already
            // cleared.
            LeaveBoard();
            if (PopEvent != null)
            {
                PopEvent(this);
            }
            StartCoroutine(PopSequence());
        }

        IEnumerator PopSequence()
        {
            yield return PopAnimationSequence();
            if (PopEndEvent != null)
            {
                PopEndEvent(this);
            }
            // PopEndEvent listeners run before the bubble is handed back to the pool.
            PoolManager.PoolObject(this);
        }

        /// <summary>
        /// Plays the pop effect where the bubble is and hides the art until the effect ends.
        /// </summary>
        protected virtual IEnumerator PopAnimationSequence()
        {
            HideArt();
            // Without an effect the sequence still waits one frame before ending.
            if (popEffectPrefab == null)
            {
                yield return null;
                yield break;
            }
            GameObject popEffect = PoolManager.GetInstance(popEffectPrefab);
            // The effect is parented to the board's container, or the bubble's parent, not to the
            // bubble, and placed at the bubble's world position.
            popEffect.transform.SetParent(board != null ? board.bubbleContainer : transform.parent, false);
            popEffect.transform.position = transform.position;
            ParticleSystem effect = popEffect.GetComponentInChildren<ParticleSystem>();
            if (effect != null)
            {
                effect.Play();
                while (effect.isPlaying)
                {
                    yield return null;
                }
            }
            PoolManager.PoolObject(popEffect);
        }

        /// <summary>
        /// Leaves the board, falls for dropTime and goes back to the pool.
        /// </summary>
        public virtual void Drop()
        {
            if (isDropped)
            {
                return;
            }
            // Dropping runs only once. The collider is turned off so the falling bubble no longer
            // collides.
            isDropped = true;
            LeaveBoard();
            if (collider2d != null)
            {
                collider2d.enabled = false;
            }
            if (DropEvent != null)
            {
                DropEvent(this);
            }
            StartCoroutine(DropSequence());
        }

        IEnumerator DropSequence()
        {
            float speed = 0f;
            // The bubble speeds up by 20 units per second each second, over dropTime. With the
            // default 0.6 seconds it reaches about 12 units per second and falls about 3.6 units.
            // The yield comes first, so each step uses that frame's deltaTime.
            for (float time = 0f; time < dropTime; time += Time.deltaTime)
            {
                yield return null;
                speed += 20f * Time.deltaTime;
                transform.position += Vector3.down * speed * Time.deltaTime;
            }
            if (DropEndEvent != null)
            {
                DropEndEvent(this);
            }
            PoolManager.PoolObject(this);
        }

        void LeaveBoard()
        {
            // The cell is removed only if it still holds this bubble, so a bubble that has since
            // taken the cell is left in place.
            if (board != null && board.GetCell(col, row, layer) == (IBubble)this)
            {
                board.RemoveCell(col, row, layer);
            }
        }

        void HideArt()
        {
            if (collider2d != null)
            {
                collider2d.enabled = false;
            }
            if (bubbleArt == null)
            {
                return;
            }
            Animator animator = bubbleArt.GetComponentInChildren<Animator>();
            // The animator is disabled only when the subclass asked for it.
            if (disableAnimatorOnHide && animator != null)
            {
                animator.enabled = false;
            }
            bubbleArt.SetActive(false);
        }

        public void AddLock()
        {
            m_lockCount++;
        }

        public void RemoveLock()
        {
            // Extra removals stop at zero, so a later AddLock always locks the bubble again.
            m_lockCount = Mathf.Max(0, m_lockCount - 1);
        }

        /// <summary>
        /// Save-string keys and the properties they stand for.
        /// </summary>
        protected virtual Dictionary<string, string> KeyAndPropertyNameMapping()
        {
            // An override that adds keys must include these base entries to keep saving col, row
            // and isAnchor.
            var dict = new Dictionary<string, string>();
            dict.Add("col", PropertyHelper<BaseBubble>.GetProperty(x => x.col).Name);
            dict.Add("row", PropertyHelper<BaseBubble>.GetProperty(x => x.row).Name);
            dict.Add("isAnchor", PropertyHelper<BaseBubble>.GetProperty(x => x.isAnchor).Name);
            return dict;
        }

        /// <summary>
        /// A JSON object of the mapped keys; enums are written as numbers.
        /// </summary>
        public string ToSaveString()
        {
            var values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, string> pair in KeyAndPropertyNameMapping())
            {
                // GetType() is the runtime type, so subclass properties resolve. Each mapped name
                // must be a public readable property of that type.
                object value = GetType().GetProperty(pair.Value).GetValue(this, null);
                // Enums are stored as long values, so an enum member whose value is 3 is saved as
                // 3.
                values[pair.Key] = value is Enum ? Convert.ToInt64(value) : value;
            }
            // For example {"col":2,"row":5,"isAnchor":false}.
            return Json.Serialize(values);
        }

        public void Load(string saveString)
        {
            // Input that does not parse to a JSON object leaves every property as it was.
            var values = Json.Deserialize(saveString) as Dictionary<string, object>;
            if (values == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> pair in KeyAndPropertyNameMapping())
            {
                object value;
                // Missing or null keys are skipped, so those properties keep their current values.
                if (!values.TryGetValue(pair.Key, out value) || value == null)
                {
                    continue;
                }
                var property = GetType().GetProperty(pair.Value);
                Type type = property.PropertyType;
                // MiniJSON returns whole numbers as long. Convert.ChangeType turns a long 5 into
                // an int 5 for col, and Enum.ToObject turns a number back into its enum member.
                property.SetValue(this, type.IsEnum ? Enum.ToObject(type, Convert.ToInt64(value)) : Convert.ChangeType(value, type), null);
            }
        }

        #region PoolLib

        /// <summary>
        /// Ready for a new use: off the board, not popped, dropped or locked, art shown.
        /// </summary>
        public virtual void OnSpawn()
        {
            // A col and row of -1 mean the bubble is not on the board.
            id = ++s_nextId;
            col = -1;
            row = -1;
            isAnchor = false;
            isScheduledToPop = false;
            isPopped = false;
            isDropped = false;
            m_lockCount = 0;
            if (collider2d != null)
            {
                collider2d.enabled = true;
            }
            // Shows the art again and turns its animator back on, undoing HideArt.
            if (bubbleArt != null)
            {
                bubbleArt.SetActive(true);
                Animator animator = bubbleArt.GetComponentInChildren<Animator>();
                if (animator != null)
                {
                    animator.enabled = true;
                }
            }
        }

        /// <summary>
        /// Back in the pool: listeners and board are let go.
        /// </summary>
        public virtual void OnDespawn()
        {
            // Stops any pending pop or drop, and clears listeners so they are not called when the
            // bubble is reused.
            StopAllCoroutines();
            board = null;
            PopEvent = null;
            PopScheduledEvent = null;
            PopEndEvent = null;
            DropEvent = null;
            DropEndEvent = null;
        }

        #endregion
    }
}
