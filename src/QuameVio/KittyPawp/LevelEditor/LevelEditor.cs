/*
 * Runs an in-scene editor for bubble levels: it builds a board and its grid drawer, turns mouse
 * input into calls on up to two paint tools, and writes or reads level files through a
 * LocalLevelLoader. Awake must build the board before Start loads anything, because loading
 * clears, resizes and refills that board. Level settings and the colour randomizer array are
 * long-lived objects that Load overwrites field by field, so anything holding them sees the new
 * values. Saving and loading both set the current file name, which also derives the level index.
 * Listeners learn of loads through LoadEvent and of paint tool changes through the two change
 * events.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace QuameVio.KittyPawp.LevelEditor
{
    public class LevelEditor : MonoBehaviour
    {
        /// <summary>
        /// Extension that Save() appends to the stored base name before calling Save(string).
        /// </summary>
        private const string fileExt = "txt";
        /// <summary>
        /// Static so it outlives the scene reload started by GoToSceneAndLoadLevel; the new editor
        /// instance reads it in Start.
        /// </summary>
        private static string s_levelFileNameWithoutExt;

        public BubbleDatabase bubbleDatabase;

        [SerializeField]
        private Board boardPrefab;
        [SerializeField]
        private BoardGridDrawer boardGridDrawerPrefab;
        [SerializeField]
        private Camera m_backgroundCamera;

        private LocalLevelLoader levelLoader;
        private IPaintable m_activePaint1;
        private IPaintable m_activePaint2;
        private string m_fileNameWithoutExt;

        private string m_lastLoadedLevel;

        /// <summary>
        /// One randomizer for each RandomType from r1 to r15, all built with the same arguments;
        /// Load overwrites them in place, by position, from the file. NonSerialized keeps Unity
        /// serialization from replacing this initializer.
        /// </summary>
        [NonSerialized]
        public ColorRandomizer[] colorRandomizers = {

                        new ColorRandomizer(RandomType.r1, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r2, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r3, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r4, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r5, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r6, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r7, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r8, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r9, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r10, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),

                        new ColorRandomizer(RandomType.r11, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r12, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r13, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r14, RandomMethod.each, 1 , 1, 1 , 1, 0, 0),
                        new ColorRandomizer(RandomType.r15, RandomMethod.each, 1 , 1, 1 , 1, 0, 0)
        };

        public event Action LoadEvent;
        public event Action SaveEvent;
        public event Action<IPaintable> ActivePaint1Changed;
        public event Action<IPaintable> ActivePaint2Changed;

        public string fileNameWithoutExt
        {
            get
            {
                return m_fileNameWithoutExt;
            }
            // Derives levelIndex from the part after the first underscore, counted from one:
            // "level_7" gives 6. A name with no underscore keeps the default 1 and gives 0. A
            // second part that is not a number makes int.TryParse write 0, giving -1.
            private set
            {
                m_fileNameWithoutExt = value;
                string[] parts = m_fileNameWithoutExt.Split('_');
                int levelNumber = 1;
                if (parts.Length >= 2 )
                {
                    int.TryParse(parts[1], out levelNumber);
                }
                this.levelIndex = levelNumber - 1;
            }
        }
        
        public int levelIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// The tool that was active at the end of the last Update in which activePaint1 was set;
        /// Update compares against it to send a hover exit to a tool that was just replaced.
        /// </summary>
        public IPaintable previousActivePaint1
        {
            get;
            private set;
        }

        public Board board
        {
            get;
            set;
        }

        public BoardGridDrawer boardGridDrawer
        {
            get;
            set;
        }

        public Camera backgroundCamera
        {
            get
            {
                return m_backgroundCamera;
            }
        }

        public LevelSettings levelSettings
        {
            get;
            private set;
        }

        public IPaintable activePaint1
        {
            get
            {
                return m_activePaint1;
            }
            // Raises ActivePaint1Changed only when the reference really changes and there are
            // subscribers; setting the same tool again raises nothing.
            set
            {
                var prevValue = m_activePaint1;

                m_activePaint1 = value;
                    
                if (prevValue != m_activePaint1 && this.ActivePaint1Changed != null)
                {
                    this.ActivePaint1Changed(m_activePaint1);
                }
            }
        }

        public IPaintable activePaint2
        {
            get
            {
                return m_activePaint2;
            }
            // Same rule as activePaint1: the event fires only on a changed reference.
            set
            {
                var prevValue = m_activePaint2;

                m_activePaint2 = value;

                if (prevValue != m_activePaint2 && this.ActivePaint2Changed != null)
                {
                    this.ActivePaint2Changed(m_activePaint2);
                }
            }
        }

        /// <summary>
        /// Persisted in PlayerPrefs under "lastLoadedLevelKey" so the editor can reopen the same
        /// level in a later session. The getter reads PlayerPrefs only while the cached field is
        /// null or empty.
        /// </summary>
        private string lastLoadedLevel
        {
            get
            {
                if (string.IsNullOrEmpty(m_lastLoadedLevel))
                {
                    m_lastLoadedLevel = PlayerPrefs.GetString("lastLoadedLevelKey", null);
                }

                return m_lastLoadedLevel;
            }
            set
            {
                m_lastLoadedLevel = value;
                PlayerPrefs.SetString("lastLoadedLevelKey", m_lastLoadedLevel);
            }
        }

        /// <summary>
        /// Order matters: the grid drawer needs its board assigned before Init, and Start depends
        /// on board, levelSettings and levelLoader all existing. Both objects are parented to this
        /// editor and placed at its local origin.
        /// </summary>
        private void Awake()
        {
            this.levelSettings = new LevelSettings();
            this.board = Instantiate(this.boardPrefab);
            this.board.transform.parent = this.transform;
            this.board.transform.localPosition = Vector3.zero;
            this.board.Init();

            this.boardGridDrawer = Instantiate(this.boardGridDrawerPrefab);
            this.boardGridDrawer.transform.parent = this.transform;
            this.boardGridDrawer.transform.localPosition = Vector3.zero;
            this.boardGridDrawer.board = this.board;
            this.boardGridDrawer.Init();

            this.levelLoader = new LocalLevelLoader();
        }

        /// <summary>
        /// Defaults are applied first so that a loaded level overrides them and a failed or skipped
        /// load still leaves usable settings. A level requested through GoToSceneAndLoadLevel takes
        /// priority over the one remembered in PlayerPrefs. Bottom then scrolls the bubble
        /// container whether or not a level loaded.
        /// </summary>
        private void Start()
        {
            SetDefaultLevelSettings();

            if (!string.IsNullOrEmpty(s_levelFileNameWithoutExt))
            {
                this.Load(s_levelFileNameWithoutExt);
            }
            else if (!string.IsNullOrEmpty(this.lastLoadedLevel))
            {
                this.Load(this.lastLoadedLevel);
            }

            this.Bottom();
        }

        private void SetDefaultLevelSettings()
        {
            this.levelSettings.gameMode = GameMode.regular;

            foreach (ColorWeightPair colorWeight in this.levelSettings.colorWeights)
            {
                colorWeight.weight = 1.0f;
            }
           
            this.levelSettings.starScore1 = 3000;
            this.levelSettings.starScore2 = 6000;
            this.levelSettings.starScore3 = 10000;
            this.levelSettings.superBubbleCount1 = 10;
            this.levelSettings.superBubbleCount2 = 20;
            this.levelSettings.superBubbleCount3 = 30;
            // Writes indices 0 to 2, so startingBubbles must already hold at least three entries.
            for (int i = 0; i < 3; i++)
            {
                this.levelSettings.startingBubbles[i] = (BubbleColorMask)0;
            }
            this.levelSettings.bubbleCount = 30;
            this.levelSettings.time = 120;
            this.levelSettings.catTrapSettings.delayTime = 5.0f;
        }

        private void Update()
        {
            // detect hovering
            Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The hovered cell is computed every frame even with no tool active, because the
            // validity check below decides between hover and exit.
            GridPosition gridPosition = this.board.GetIndexFromWorldPoint(mouseWorldPosition);
            bool isGridPositionValid = this.board.IsValidGridPosition(gridPosition);
            // When the tool was switched while the old one was still hovering, the old tool gets
            // its exit here, before the new tool gets any hover call.
            if (this.previousActivePaint1 != null && this.previousActivePaint1 != this.activePaint1 && previousActivePaint1.isHovering)
            {
                this.OnPaintableHoverExit(this.previousActivePaint1);
            }
            if (this.activePaint1 != null)
            {
                if (isGridPositionValid)
                {
                    // Holding the left button paints every frame unless the tool is click-only; a
                    // fresh press always paints. The right-button tool is checked only in frames
                    // where the left tool did not fire.
                    if (Input.GetMouseButton(0) && !this.activePaint1.clickOnly ||
                        Input.GetMouseButtonDown(0))
                    {
                        this.OnPaintableClicked(this.activePaint1, gridPosition);
                    }
                    else if (this.activePaint2 != null)
                    {
                        if (Input.GetMouseButton(1) && !this.activePaint2.clickOnly ||
                            Input.GetMouseButtonDown(1))
                        {
                            this.OnPaintableClicked(this.activePaint2, gridPosition);
                        }
                    }
                    // A tool that is not yet hovering gets an enter, then a stay on later frames
                    // while the cursor remains on a valid cell.
                    if (!this.activePaint1.isHovering)
                    {
                        this.OnPaintableHoverEnter(this.activePaint1, gridPosition);
                    }
                    else
                    {
                        this.OnPaintableHoverStay(this.activePaint1, gridPosition);
                    }
                }
                else
                {
                    // Moving off the grid sends an exit only if the tool had entered, so no exit
                    // arrives without a matching enter.
                    if (this.activePaint1.isHovering)
                    {
                        this.OnPaintableHoverExit(this.activePaint1);
                    }
                }
                // Recorded only when a tool is active, so clearing activePaint1 leaves the last
                // tool stored here.
                this.previousActivePaint1 = this.activePaint1;
            }
        }

        private void OnPaintableClicked(IPaintable paintable, GridPosition gridPosition)
        {
            paintable.OnClick(this, gridPosition);
        }

        private void OnPaintableHoverEnter(IPaintable paintable, GridPosition gridPosition)
        {
            paintable.OnHoverEnter(this, gridPosition);
        }

        private void OnPaintableHoverStay(IPaintable paintable, GridPosition gridPosition)
        {
            paintable.OnHoverStay(this, gridPosition);
        }

        private void OnPaintableHoverExit(IPaintable paintable)
        {
            paintable.OnHoverExit(this);
        }

        public bool SaveAs()
        {
            return false;
        }

        /// <summary>
        /// fileName includes its extension and is resolved under
        /// Assets/DynamicAssets/Resources/LevelData. Any existing file at that path is deleted
        /// before the loader writes the new data, and the method returns true once the loader's
        /// Save returns.
        /// </summary>
        public bool Save(string fileName)
        {
            string filePath = Application.dataPath + "/DynamicAssets/Resources/LevelData/" + fileName;
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            LevelData levelData = new LevelData();
            // Counts rows from the first to the last occupied one: rows 2 to 9 give 8.
            levelData.rowCount = this.board.lastOccupiedRow - this.board.firstOccupiedRow + 1;
            levelData.levelSettings = this.levelSettings;
            levelData.bubbles = new List<BubbleTypeBubbleDataPair>();

            // Columns are the outer loop and rows the inner. Each cell holds an array of bubbles,
            // one slot per layer, and empty slots are skipped; each bubble stores its type and its
            // own save string.
            for (int i = 0; i < this.board.colCount; i++)
            {
                for (int j = 0; j < this.board.rowCount; j++)
                {
                    IBubble[] bubbles = this.board.GetCells(i, j);
                    foreach (IBubble bubble in bubbles)
                    {
                        if (bubble != null)
                        {
                            BubbleTypeBubbleDataPair bubbleSpec = new BubbleTypeBubbleDataPair();
                            bubbleSpec.bubbleType = bubble.bubbleType;
                            bubbleSpec.bubbleData = bubble.ToSaveString();
                            levelData.bubbles.Add(bubbleSpec);
                        }
                    }
                }
            }

            // Assigns the editor's array itself, so the saved data refers to the same randomizer
            // objects the editor keeps editing.
            levelData.colorRandomizers = this.colorRandomizers;

            // Setting the name here also updates levelIndex from the saved file name.
            this.fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);

            this.levelLoader.Save(fileName, levelData);

            return true;
        }

        /// <summary>
        /// Trims empty rows first so the saved row range matches the occupied rows. An editor with
        /// no file name yet goes through SaveAs instead of writing a file.
        /// </summary>
        public bool Save()
        {
            this.Trim();
            if (string.IsNullOrEmpty(this.fileNameWithoutExt))
            {
                return this.SaveAs();
            }

            return this.Save(this.fileNameWithoutExt + "."+ fileExt);
        }

        public void Load()
        {
            
        }

        /// <summary>
        /// Takes a resource name without extension. When the loader returns null it returns false
        /// before touching any state. Otherwise settings are copied into the existing objects
        /// rather than replaced; each list copies only as many entries as both sides have, so extra
        /// loaded entries are dropped and extra local entries keep their values.
        /// </summary>
        public bool Load(string fileNameWithoutExt)
        {
            LevelData levelData = this.levelLoader.LoadFromResources(fileNameWithoutExt);
            if (levelData == null)
            {
                return false;
            }

            this.fileNameWithoutExt = fileNameWithoutExt;

            this.levelSettings.gameMode = levelData.levelSettings.gameMode;

            this.levelSettings.starScore1 = levelData.levelSettings.starScore1;
            this.levelSettings.starScore2 = levelData.levelSettings.starScore2;
            this.levelSettings.starScore3 = levelData.levelSettings.starScore3;

            this.levelSettings.superBubbleCount1 = levelData.levelSettings.superBubbleCount1;
            this.levelSettings.superBubbleCount2 = levelData.levelSettings.superBubbleCount2;
            this.levelSettings.superBubbleCount3 = levelData.levelSettings.superBubbleCount3;

            this.levelSettings.bubbleCount = levelData.levelSettings.bubbleCount;
            this.levelSettings.time = levelData.levelSettings.time;

            if (levelData.levelSettings.startingBubbles != null)
            {
                for (int i = 0; i < this.levelSettings.startingBubbles.Count && i < levelData.levelSettings.startingBubbles.Count; i++)
                {
                    this.levelSettings.startingBubbles[i] = levelData.levelSettings.startingBubbles[i];
                }
            }

            if (levelData.levelSettings.prizes != null)
            {
                for (int i = 0; i < this.levelSettings.prizes.Count && i < levelData.levelSettings.prizes.Count; i++)
                {
                    this.levelSettings.prizes[i].itemType = levelData.levelSettings.prizes[i].itemType;
                    this.levelSettings.prizes[i].quantity = levelData.levelSettings.prizes[i].quantity;
                }
            }

            if (levelData.levelSettings.colorWeights != null)
            {
                for (int i = 0; i < this.levelSettings.colorWeights.Count && i < levelData.levelSettings.colorWeights.Count; i++)
                {
                    this.levelSettings.colorWeights[i].color = levelData.levelSettings.colorWeights[i].color;
                    this.levelSettings.colorWeights[i].weight = levelData.levelSettings.colorWeights[i].weight;
                }
            }

            // Maps each loaded randomType to the editor's own randomizer object, so bubbles below
            // share the instances that the editor edits and saves. Dictionary.Add throws if two
            // loaded randomizers have the same randomType.
            Dictionary<RandomType, ColorRandomizer> randomizers = new Dictionary<RandomType, ColorRandomizer>();

            if (levelData.colorRandomizers != null)
            {
                for (int i = 0; i < this.colorRandomizers.Length && i < levelData.colorRandomizers.Length; i++)
                {
                    this.colorRandomizers[i].randomType = levelData.colorRandomizers[i].randomType;
                    this.colorRandomizers[i].randomMethod = levelData.colorRandomizers[i].randomMethod;
                    this.colorRandomizers[i].blueRandomWeight = levelData.colorRandomizers[i].blueRandomWeight;
                    this.colorRandomizers[i].redRandomWeight = levelData.colorRandomizers[i].redRandomWeight;
                    this.colorRandomizers[i].greenRandomWeight = levelData.colorRandomizers[i].greenRandomWeight;
                    this.colorRandomizers[i].yellowRandomWeight = levelData.colorRandomizers[i].yellowRandomWeight;
                    this.colorRandomizers[i].purpleRandomWeight = levelData.colorRandomizers[i].purpleRandomWeight;
                    this.colorRandomizers[i].tealRandomWeight = levelData.colorRandomizers[i].tealRandomWeight;

                    randomizers.Add(this.colorRandomizers[i].randomType, this.colorRandomizers[i]);
                }
            }

            this.levelSettings.catTrapSettings.delayTime = levelData.levelSettings.catTrapSettings.delayTime;

            // Clear bubble
            IBubble[] existingBubbles = this.board.cells;
            
            this.board.Clear();
            foreach (IBubble existingBubble in existingBubbles)
            {
                UnityEngine.Object.Destroy(existingBubble.gameObject);
            }

            // set new rows
            this.board.Resize(this.board.colCount, 1);

            // Each bubble is created from the prefab for its type and then restores its own state,
            // including column, row and layer, from its saved string before it is placed.
            foreach (BubbleTypeBubbleDataPair bubbleSpec in levelData.bubbles)
            {
                BubbleType bubbleType = bubbleSpec.bubbleType;

                GameObject bubblePrefab = this.bubbleDatabase.GetBubblePrefab(bubbleType);

                GameObject gameObject = Instantiate(bubblePrefab);
                IBubble bubble = gameObject.GetComponent<IBubble>();
                bubble.Load(bubbleSpec.bubbleData);

                ColoredBubble coloredBubble = bubble as ColoredBubble;
                if (coloredBubble != null)
                {
                    // A randomizable bubble whose randomType has no loaded randomizer is turned
                    // into a fixed-colour bubble; one with a match is bound to the shared
                    // randomizer and then normalized.
                    if (coloredBubble.isRandomizable && !randomizers.ContainsKey(coloredBubble.randomType))
                    {
                        coloredBubble.isRandomizable = false;
                    }
                    if (coloredBubble.isRandomizable && randomizers.ContainsKey(coloredBubble.randomType))
                    {
                        coloredBubble.colorRandomizer = randomizers[coloredBubble.randomType];

                        coloredBubble.Normalize();
                    }
                }

                this.board.SetCell(bubble.col, bubble.row, bubble, bubble.layer);
            }

            // Remembered only after a successful load, so the next editor session reopens this
            // level.
            this.lastLoadedLevel = fileNameWithoutExt;

            if (this.LoadEvent != null)
            {
                this.LoadEvent();
            }

            return true;
        }

        /// <summary>
        /// Moves the bubble container to the board's maxY, keeping its x and z.
        /// </summary>
        public void Top()
        {
            Vector3 pos = this.board.bubbleContainer.position;
            pos.y = this.board.maxY;
            this.board.bubbleContainer.position = pos;
        }

        public void Bottom()
        {
            // Shifts the container upward by the board's scroll amount for the given arguments;
            // Start calls this after loading.
            this.board.bubbleContainer.position += Vector3.up * this.board.GetScrollAmount(10, false);
        }

        /// <summary>
        /// Removes empty rows at both ends of the board; Save() calls it before writing. A board
        /// with one row or fewer is left alone.
        /// </summary>
        public void Trim()
        {
            if (this.board.rowCount <= 1)
            {
                return;
            }
            //Remove unused rows
            int trimTopRow = this.board.firstOccupiedRow;

            // Top rows are removed only when at least two are empty, and the count is rounded down
            // to even: a first occupied row of 5 removes rows 0 to 3, so the level then starts at
            // row 1.
            if (trimTopRow >= 2)
            {
                // align even rows so that bubbles don't need to jump up or down
                if (trimTopRow % 2 != 0)
                {
                    --trimTopRow;
                }
                UnityEngine.Debug.Log("Trim Top: " + trimTopRow);

                this.board.RemoveRows(0, trimTopRow);
            }

            // Read after the top trim, so it uses the new row count and last occupied row: 20 rows
            // with row 14 as the last occupied removes 5 rows starting at 15.
            int trimBottomRow = this.board.rowCount - 1 - this.board.lastOccupiedRow;
            this.board.RemoveRows(this.board.lastOccupiedRow + 1, trimBottomRow);
        }

        /// <summary>
        /// Stores the name in the static field and then loads the scene named "LevelEditor"; the
        /// new editor's Start picks the name up and loads that level in place of the remembered
        /// one.
        /// </summary>
        public static void GoToSceneAndLoadLevel(string levelFileNameWithoutExt)
        {
            s_levelFileNameWithoutExt = levelFileNameWithoutExt;
            Application.LoadLevel("LevelEditor");
        }
    }
}
