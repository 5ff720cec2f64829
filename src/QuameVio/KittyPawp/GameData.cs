/*
 * Holds the editable settings of one level: game mode, three star scores, three super bubble
 * counts, bubble count, time, prizes, starting bubbles, color weights and a cat trap delay. Each
 * scalar property keeps a private backing field and raises its own change event after assignment,
 * and only when the new value differs from the old one, so listeners can react to edits without
 * polling. The constructor seeds default colors, starting slots and prizes. The small pair classes
 * use the same change-event pattern for their own fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace QuameVio.KittyPawp
{
	[Serializable]
	public class LevelSettings
	{
		GameMode m_gameMode;
		public event Action<GameMode> GameModeChangedEvent;
		public GameMode gameMode {
			get { return m_gameMode; }
			set { 
				// The old value is kept so the event fires only on a real change, and assigning
				// the same mode twice raises it once. The field is written before the event, so a
				// handler that reads gameMode sees the new value.
				var temp = m_gameMode;
				m_gameMode = value;
				if (temp != m_gameMode) {
					if (GameModeChangedEvent != null) 
						GameModeChangedEvent(m_gameMode);
				}
			}
		}
		/// <summary>
		/// A plain field: assigning another CatTrapSettings raises no event, and handlers attached
		/// to the old instance's DelayTimeChangedEvent stay on that old instance.
		/// </summary>
		public CatTrapSettings catTrapSettings;


		int m_starScore1;
		public event Action<int> StarScore1ChangedEvent;
		/// <summary>
		/// Same change-only pattern as gameMode. For example, going 0 -&gt; 500 -&gt; 500 raises
		/// StarScore1ChangedEvent once, with 500.
		/// </summary>
		public int starScore1 {
			get { return m_starScore1; }
			set {
				var temp = m_starScore1;
				m_starScore1 = value;
				if (temp != m_starScore1) {
					if (StarScore1ChangedEvent != null) 
						StarScore1ChangedEvent(m_starScore1);
				}
			}
		}


		int m_starScore2;
		public event Action<int> StarScore2ChangedEvent;
		public int starScore2 {
			get { return m_starScore2; }
			set {
				var temp = m_starScore2;
				m_starScore2 = value;
				if (temp != m_starScore2) {
					if (StarScore2ChangedEvent != null) 
						StarScore2ChangedEvent(m_starScore2);
				}
			}
		}


		int m_starScore3;
		public event Action<int> StarScore3ChangedEvent;
		public int starScore3 {
			get { return m_starScore3; }
			set {
				var temp = m_starScore3;
				m_starScore3 = value;
				if (temp != m_starScore3) {
					if (StarScore3ChangedEvent != null) 
						StarScore3ChangedEvent(m_starScore3);
				}
			}
		}


		int m_superBubbleCount1;
		public event Action<int> SuperBubbleCount1ChangedEvent;
		public int superBubbleCount1 {
			get { return m_superBubbleCount1; }
			set {
				var temp = m_superBubbleCount1;
				m_superBubbleCount1 = value;
				if (temp != m_superBubbleCount1) {
					if (SuperBubbleCount1ChangedEvent != null) 
						SuperBubbleCount1ChangedEvent(m_superBubbleCount1);
				}
			}
		}


		int m_superBubbleCount2;
		public event Action<int> SuperBubbleCount2ChangedEvent;
		public int superBubbleCount2 {
			get { return m_superBubbleCount2; }
			set {
				var temp = m_superBubbleCount2;
				m_superBubbleCount2 = value;
				if (temp != m_superBubbleCount2) {
					if (SuperBubbleCount2ChangedEvent != null) 
						SuperBubbleCount2ChangedEvent(m_superBubbleCount2);
				}
			}
		}


		int m_superBubbleCount3;
		public event Action<int> SuperBubbleCount3ChangedEvent;
		public int superBubbleCount3 {
			get { return m_superBubbleCount3; }
			set {
				var temp = m_superBubbleCount3;
				m_superBubbleCount3 = value;
				if (temp != m_superBubbleCount3) {
					if (SuperBubbleCount3ChangedEvent != null) 
						SuperBubbleCount3ChangedEvent(m_superBubbleCount3);
				}
			}
		}


		int m_bubbleCount;
		public event Action<int> BubbleCountChangedEvent;
		public int bubbleCount {
			get { return m_bubbleCount; }
			set {
				var temp = m_bubbleCount;
				m_bubbleCount = value;
				if (temp != m_bubbleCount) {
					if (BubbleCountChangedEvent != null) 
						BubbleCountChangedEvent(m_bubbleCount);
				}
			}
		}


		int m_time;
		public event Action<int> TimeChangedEvent;
		public int time {
			get { return m_time; }
			set {
				var temp = m_time;
				m_time = value;
				if (temp != m_time) {
					if (TimeChangedEvent != null) 
						TimeChangedEvent(m_time);
				}
			}
		}


		/// <summary>
		/// These are plain fields, so replacing a list or adding and removing its items raises none
		/// of this class's events.
		/// </summary>
		public List<ItemTypeQuantityPair> prizes;
		public ObservedList<BubbleColorMask> startingBubbles;
		public List<ColorWeightPair> colorWeights;

		/// <summary>
		/// Sets defaults for the lists only; the scalar properties keep their type defaults and no
		/// change events are raised here.
		/// </summary>
		public LevelSettings () {
			colorWeights = new List<ColorWeightPair>();
			// Enum.GetValues returns every declared value, so BubbleColorMask.none also gets a
			// weight of 1, and each value added to the enum gets its own entry here.
			foreach (BubbleColorMask colorMask in Enum.GetValues(typeof(BubbleColorMask))) {
				ColorWeightPair weightPair = new ColorWeightPair(colorMask, 1f);
				colorWeights.Add(weightPair);
			}
			startingBubbles = new ObservedList<BubbleColorMask>();
			// Three starting slots, each set to BubbleColorMask.none.
			for (int i = 0; i < 3; i++) {
				startingBubbles.Add(BubbleColorMask.none);
			}
			// Default prizes in order: 1 life, 2 coins and 1 rainbow bubble.
			prizes = new List<ItemTypeQuantityPair>();
			prizes.Add(new ItemTypeQuantityPair(ItemType.life, 1));
			prizes.Add(new ItemTypeQuantityPair(ItemType.coin, 2));
			prizes.Add(new ItemTypeQuantityPair(ItemType.rainbowBubble, 1));
			catTrapSettings = new CatTrapSettings();
		}
	}


	[Serializable]
	public class CatTrapSettings
	{
		float m_delayTime;
		public event Action<float> DelayTimeChangedEvent;
		public float delayTime {
			get { return m_delayTime; }
			set {
				// Float comparison: assigning a value equal to the current one raises nothing, but
				// NaN never equals itself, so assigning NaN raises DelayTimeChangedEvent every
				// time.
				var temp = m_delayTime;
				m_delayTime = value;
				if (temp != m_delayTime) {
					if (DelayTimeChangedEvent != null) 
						DelayTimeChangedEvent(m_delayTime);
				}
			}
		}
	}
		
	[Serializable]
	public class ItemTypeQuantityPair
	{
		ItemType m_itemType;
		public event Action<ItemType> ItemTypeChangedEvent;
		public ItemType itemType {
			get { return m_itemType; }
			set { 
				var temp = m_itemType;
				m_itemType = value;
				if (temp != m_itemType) {
					if (ItemTypeChangedEvent != null) 
						ItemTypeChangedEvent(m_itemType);
				}
			}
		}


		int m_quantity;
		public event Action<int> QuantityChangedEvent;
		public int quantity {
			get { return m_quantity; }
			set { 
				var temp = m_quantity;
				m_quantity = value;
				if (temp != m_quantity) {
					if (QuantityChangedEvent != null) 
						QuantityChangedEvent(m_quantity);
				}
			}
		}

		/// <summary>
		/// Assigns through the properties, but a newly built object has no subscribers yet, so no
		/// change events reach anyone.
		/// </summary>
		public ItemTypeQuantityPair(ItemType itemType, int quantity) {
			this.itemType = itemType;
			this.quantity = quantity;
		}
	}

	[Serializable]
	public class ColorWeightPair
	{
		BubbleColorMask m_color;
		public event Action<BubbleColorMask> ColorChangedEvent;
		public BubbleColorMask color {
			get { return m_color; }
			set {
				var temp = m_color;
				m_color = value;
				if (temp != m_color) {
					if (ColorChangedEvent != null) 
						ColorChangedEvent(m_color);
				}
			}
		}

		float m_weight;
		public event Action<float> WeightChangedEvent;
		public float weight {
			get { return m_weight; }
			set {
				var temp = m_weight;
				m_weight = value;
				if (temp != m_weight) {
					if (WeightChangedEvent != null) 
						WeightChangedEvent(m_weight);
				}
			}
		}

		public ColorWeightPair(BubbleColorMask color, float weight) {
			this.color = color;
			this.weight = weight;
		}
	}


	/// <summary>
	/// Plain public fields with no change events, unlike the other classes here.
	/// </summary>
	[Serializable]
	public class BubbleTypeBubbleDataPair
	{
		public BubbleType bubbleType;
		public string bubbleData;
	}
}
