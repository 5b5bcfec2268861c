/*
 * Builds a scrolling three-lane level from the current location's segments and keeps spawning rows
 * as the run goes on. Awake collects obstacle and boost keys, fills the object pool's startup
 * entries, and then runs PostInit. Assets come from Resources when id is 1; for any other id they
 * are downloaded one at a time from a bundle, with DownloadBundle chaining each next request.
 * PostInit measures the cells, places the first backgrounds and the first segment.
 * SpawnMainSegment then adds up to three template blocks per call from a shuffled queue, and
 * templateIndex keeps its place between calls. Pause and resume raise static events, except during
 * the gate stage, when only the countdown animation is paused.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Garmerel.Constants;
using System.Linq;
using PFExtensions;
using Garmerel.Utils;
using ObjectPoolExtensions;
using Garmerel.Components.Animation;
using UnityEngine.UI;

public class LevelController : MonoBehaviour
{
    /// <summary>
    /// Static location index read in Awake. It picks the LocationLibrary item and the level
    /// behaviour, and it decides whether assets load from Resources (value 1) or from a downloaded
    /// bundle (any other value).
    /// </summary>
    public static int id = 0;
    public Text prestartText = null;
    /// <summary>
    /// Added to the y of every template block spawn. It also sets how many decor rows are drawn
    /// before the first segment: round(30 / cellHeight), so a cellHeight of 1.5 gives 20 rows.
    /// </summary>
    public const float firstObstacleOffsetY = 30;
    public const int cellsInLine = 3; // Quantity of cells in row
    public const int freeRow = 10;
    static public int[] buffsID;
    static public int[] availableBuffsID;
    static public int createdLines = 0; // Created rows
    /// <summary>
    /// Startup pool count given to every obstacle key collected in LoadCells.
    /// </summary>
    const int preloadDistance = 30;
    const int dirtFrequency = 7; // Dirt row appearance(every dirtFrequency row)
    /// <summary>
    /// Copied onto the player controller in PostInit together with speedUpDelta.
    /// </summary>
    public float speedUpAfter;
    public float speedUpDelta;
    public Transform tileCell;
    public Transform obstaclesRoot;
    public Transform spawnTrigger;

    public float cellWidth; // Main cell width depending on level
    public float cellHeight; // Main cell height depending on level
    public float leftCell; // X position for left cell
    public float middleCell; // X position for middle cell
    public float rightCell; // X position for right cell
    /// <summary>
    /// Y of the next background or decor row. DrawDecor advances it by cellHeight, and PostInit
    /// moves it to place the opening backgrounds.
    /// </summary>
    public float currentCellY;
    /// <summary>
    /// Y of the next obstacle row. SpawnTemplateBlock advances it once per row, and every spawn
    /// adds firstObstacleOffsetY on top of it.
    /// </summary>
    public float cellPosY;
    /// <summary>
    /// Stamina step derived from the current skin's fillBarAmount in Awake.
    /// </summary>
    public float staminaDelta = 0;
    public bool isEventStarted = false;
    public bool isUseFreeReincarnation = false;
    public int restartCount = 0;
    public int restartPrice;
    public bool isPause = false;

    [SerializeField]
    private GameObject[] skins;

    private ILevel levelBehaviour;
    private string[][] dataPairs;
    /// <summary>
    /// Extra y offset added to every decor spawn point in SpawnDecor.
    /// </summary>
    private float tempDistance;
    /// <summary>
    /// Filled by levelBehaviour.SetBackground. Index 0 is the main background key, 1 the dirt decor
    /// prefix and 2 the border prefix. specialBackgroundIDs uses the same layout for event
    /// segments.
    /// </summary>
    private int[] backgroundIDs;
    private int[] specialBackgroundIDs;
    /// <summary>
    /// Obstacle or decor key mapped to its pool count. The keys are unique, so each prefab is
    /// pooled once even when many templates use it.
    /// </summary>
    private Dictionary<int, int> listObjOnLevel = new Dictionary<int, int>();
    private Dictionary<int, int> listBoostOnLevel = new Dictionary<int, int>();
    /// <summary>
    /// Resource path mapped to its loaded prefab. Every spawn in this class looks its prefab up
    /// here, so a path must be cached before a row that uses it is drawn.
    /// </summary>
    private Dictionary<string, GameObject> cachedResources = new Dictionary<string, GameObject>();
    /// <summary>
    /// Maps ids to resource paths. It is filled by the level behaviour and used for obstacles and
    /// backgrounds.
    /// </summary>
    private Dictionary<int, string> keyPath = new Dictionary<int, string>();
    private List<TemplateLibItem> firstSegment = new List<TemplateLibItem>();
    private SegmentData firstSegmentData = null;
    private List<LevelSegment> mainSegments = new List<LevelSegment>();
    private List<LevelSegment> tmpMainSegments = new List<LevelSegment>();
    private bool isSegmentShuffled = false;
    /// <summary>
    /// Exclusive upper bounds for RandomCell variant numbers: [0] dirt, [1] event dirt, [2] border,
    /// [3] event border. They are filled by the level behaviour.
    /// </summary>
    private int[] decorCounts = new int[4];
    /// <summary>
    /// Set when the last block of a segment is spawned. The sixth row of that block clears it and
    /// draws its decor with isLast.
    /// </summary>
    private bool isEndOfSegment = false;
    /// <summary>
    /// Static position inside the current segment, kept between SpawnMainSegment calls. PostInit
    /// resets it because a static value outlives this instance.
    /// </summary>
    private static int templateIndex = 0;
    /// <summary>
    /// One-shot flag. The next middle-column cell spawned creates a spawnTrigger instance there and
    /// clears the flag.
    /// </summary>
    private bool canSpawnTrigger = false;

    /// <summary>
    /// Bundle asset paths still waiting to load, mapped to their pool counts. DownloadBundle
    /// removes each entry once it is pooled.
    /// </summary>
    private Dictionary<string, int> objList = new Dictionary<string, int>();
    private string bundleUrl;
    private uint crc;
    /// <summary>
    /// Next free slot in ObjectPool.instance.startupPools. Awake, DownloadBundle and LoadBoosts all
    /// write to it in turn, so the obstacle, gate and boost entries end up packed one after
    /// another.
    /// </summary>
    private int cellsIndex = 0;
    private LocationLibItem locationItem;
    private Vector3 startGatePos = new Vector3(-0.45f, 9, 0);
    private Vector3 vecZero = Vector3.zero;
    private Vector3 vecOne = Vector3.one;
    private Vector3 vecHalf = new Vector3(.5f, .5f, .5f);
    private Vector3 eventBorderScale = new Vector3(1.25f, 1.25f, 1.25f);
    private Vector3 eventFlippedBorderScale = new Vector3(1.25f, -1.25f, 1.25f);
    private Vector3 flippedBorderRotation = new Vector3(0, 0, -180);
    private Zoom zoomCom;
    private Shake shakeCom;
    /// <summary>
    /// True from the end of loading until the zoom animation finishes. While it is set, SetPause
    /// and ResumeGame act only on the zoom and shake components.
    /// </summary>
    private bool isGateStage;
    /// <summary>
    /// Makes sure the start gate is placed only by the first non-event AddBackground call.
    /// </summary>
    private bool isGateSpawned;
    private GameObject tileGO;

    public struct LevelSegment
    {
        public int id;
        public List<TemplateLibItem> templateItems;
    } 

    /// <summary>
    /// Count of DrawDecor calls, starting at -1 so the first call makes it 0.
    /// </summary>
    private int rows = -1;
    /// <summary>
    /// Count of decor rows drawn. Dirt is considered only when it is a multiple of dirtFrequency.
    /// </summary>
    private int passLines = 0;
    /// <summary>
    /// Y of the last dirt placement. It stops a second dirt check from firing at the same row
    /// height.
    /// </summary>
    private float prevDirtPosY = 0;

    public delegate void Pause ();
    public static event Pause OnPause;
    public delegate void Resume();
    public static event Resume OnResume;


    /// <summary>
    /// The order matters here. The player must exist before the controllers are looked up, and
    /// LoadCells must fill listObjOnLevel before the behaviour adds decor to it. poolSize is taken
    /// only after both dictionaries are complete, so the startup array has one slot per key.
    /// </summary>
    void Awake() {
        Levels levelID = (Levels)id;
        locationItem = LocationLibrary.instance.GetItem(id);
        QuestManager.instance.ReportLocationQuest(id);
        CreatePlayer();
        InitPlayerControllers();
        SkinLibItem currentSkin = SkinLibrary.instance.GetItem(UserData.instance.skins.GetCurrentSkin());
        staminaDelta = 1 / currentSkin.fillBarAmount;

        // Invulnerability duration is the skin's buffPower times the boost controller's power-up
        // multiplier.
        Player.Contollers.character.godDuration = currentSkin.buffPower * Player.Contollers.boost.GetPowerUpStateBoost();

        restartPrice = Controls.instance.firstRestartPrice.GetCount(PriceLibrary.CURRENCY[1]);

        // Assigns obstaclesRoot from the scene object named ActiveObjects and logs an error when
        // the result tests false.
        if (!(this.obstaclesRoot = GameObject.Find("ActiveObjects").transform)) {
            Debug.LogError("ActiveObjects nrt found in the scene");
        }
        Player.Data.stamina = 0;
        // The zoom and shake components on prestartText drive the pre-start countdown that ends
        // the gate stage.
        zoomCom = this.prestartText.gameObject.GetComponent<Zoom>();
        shakeCom = this.prestartText.gameObject.GetComponent<Shake>();

        LoadCells();
        levelBehaviour = LevelBehaviourFactory.Create(levelID);
        levelBehaviour.SetKeyPath(ref keyPath);
        levelBehaviour.SetDecorCount(ref decorCounts);
        levelBehaviour.AddDecor(ref listObjOnLevel);
        int poolSize = listObjOnLevel.Count + listBoostOnLevel.Count;
        ObjectPool.instance.startupPools = new ObjectPool.StartupPool[poolSize];
        // Bundle download
        if (id == 1) {
            foreach (KeyValuePair<int, int> d in listObjOnLevel) {
                if (d.Key != 0) {
                    string keyResourcePath;
                    keyPath.TryGetValue(d.Key, out keyResourcePath);
                    GameObject item = Resources.Load(keyResourcePath) as GameObject;
                    if (string.IsNullOrEmpty(keyResourcePath)) {
                        Debug.LogError("Obstacle with key " + d.Key + " not found in level dictionary");
                    }
                    if (!cachedResources.ContainsKey(keyResourcePath)) {
                        cachedResources.Add(keyResourcePath, item);
                    }
                    ObjectPool.instance.startupPools[this.cellsIndex] = new ObjectPool.StartupPool(d.Value, item);
                    this.cellsIndex++;
                }
            }
            // Boosts are pooled after the obstacles so their slots continue from cellsIndex.
            LoadBoosts();
            PostInit();
            ObjectPool.CreateStartupPools();
            SceneManager.instance.HideLoading();
            Player.Contollers.character.Initialize();
            SetPause(false);
            // Input stays locked during the gate stage. The zoom OnEnd handler releases it through
            // the Invoke extension, called with 1 and false.
            Player.Contollers.character.SetInputLock(true);
            this.isGateStage = true;
            // When the zoom ends, the gate stage closes, the text shakes, and the game resumes
            // without music and with the boost's main transition reset. The shake end then hides
            // the text.
            this.zoomCom.OnEnd += delegate
            {
                isGateStage = false;
                shakeCom.Execute();
                ResumeGame(false, false, true);
                this.Invoke(1, Player.Contollers.character.SetInputLock, false);
            };
            this.shakeCom.OnEnd += delegate
            {
                this.prestartText.gameObject.SetActive(false);
            };
            // Starts the countdown zoom through the Invoke extension, called with 2.
            this.Invoke(2, zoomCom.Execute);
        }
        else {
            // Bundle path: collects the resource paths to download. A repeated path makes Add
            // throw; the exception is caught and logged, and the first count is kept.
            foreach (KeyValuePair<int, int> d in listObjOnLevel) {
                if (d.Key != 0) {
                    string keyResourcePath;
                    keyPath.TryGetValue(d.Key, out keyResourcePath);
                    try {
                        objList.Add(keyResourcePath, d.Value);
                    }
                    catch {
                        Debug.Log(d.Key + "/" + keyResourcePath);
                    }
                    
                }
            }

            crc = Convert.ToUInt32(locationItem.bundle.crc);
            bundleUrl = string.Format("{0}{1}", Controls.instance.staticUrl, locationItem.bundle.url);
            // Requests only the first path. Each DownloadBundle callback then requests the next
            // one, so a single download is in flight at a time.
            StartCoroutine(DLCManager.DownloadAssetBundle(bundleUrl, 0, crc, objList.Keys.First(),
                                                  DownloadBundle));
        }
    }

    /// <summary>
    /// Callback for one bundle request. It takes the first objList key to be the asset just loaded,
    /// because every request is made for objList.Keys.First(). On success it pools the asset,
    /// removes the key, and either requests the next key or finishes the level setup exactly as the
    /// Resources path in Awake does.
    /// </summary>
    private void DownloadBundle(UnityEngine.Object obj)
    {
        if (obj != null)
        {
            string currentKey = objList.Keys.First();
            GameObject item = obj as GameObject;
            if (!cachedResources.ContainsKey(currentKey))
            {
                cachedResources.Add(currentKey, item);
            }
            ObjectPool.instance.startupPools[cellsIndex] = new ObjectPool.StartupPool(objList[currentKey], item);
            cellsIndex++;
            objList.Remove(currentKey);
            // Only the start door is brought independently and without separate downloading.
            if (objList.Count > 0 && objList.Keys.First().Contains("startGate"))
            {
                string gatePath = objList.Keys.First();
                GameObject gateItem = Resources.Load(gatePath) as GameObject;
                if (!cachedResources.ContainsKey(gatePath))
                {
                    cachedResources.Add(gatePath, gateItem);
                }
                ObjectPool.instance.startupPools[cellsIndex] = new ObjectPool.StartupPool(objList[gatePath], gateItem);
                cellsIndex++;
                objList.Remove(gatePath);
            }
            // Keeps the chain going until objList is empty. Only then do the boosts, the pools and
            // the start layout get built.
            if (objList.Count > 0)
            {
                StartCoroutine(DLCManager.DownloadAssetBundle(bundleUrl, 0, crc, objList.Keys.First(),
                                                      DownloadBundle));

            }
            else {
                Debug.Log("Level bundle loaded");
                LoadBoosts();
                PostInit();
                ObjectPool.CreateStartupPools();
                SceneManager.instance.HideLoading();
                Player.Contollers.character.Initialize();
                SetPause(false);
                this.isGateStage = true;
                this.zoomCom.OnEnd += delegate
                {
                    isGateStage = false;
                    shakeCom.Execute();
                    ResumeGame(false, false, true);
                };
                this.shakeCom.OnEnd += delegate
                {
                    this.prestartText.gameObject.SetActive(false);
                };
                this.Invoke(2, zoomCom.Execute);
            }
        }
        else
        {
            // On a null asset the chain stops: the alert is shown, no further request is made and
            // the loading screen stays up.
            WindowsDelegate.instance.ShowAlert(LocaleManager.instance.GetItem("alertLoadBundleErrorTitle"), LocaleManager.instance.GetItem("alertLoadBundleErrorText"));
            Debug.LogError("Downloaded obj is null");
        }
        
    }

    /// <summary>
    /// Pools every boost prefab found by LoadCells from Resources, using the paths in
    /// CELL.keyPathBst. The count of 150 was set in LoadCells, and key 0 is skipped.
    /// </summary>
    private void LoadBoosts()
    {
        foreach (KeyValuePair<int, int> pair in listBoostOnLevel)
        {
            if (pair.Key != 0)
            {
                string keyResourcePath;
                CELL.keyPathBst.TryGetValue(pair.Key, out keyResourcePath);
                GameObject item = Resources.Load(keyResourcePath) as GameObject;
                if (string.IsNullOrEmpty(keyResourcePath))
                {
                    Debug.LogError("Boost with key " + pair.Key + " not found in level dictionary");
                }
                if (!cachedResources.ContainsKey(keyResourcePath))
                {
                    cachedResources.Add(keyResourcePath, item);
                }
                ObjectPool.instance.startupPools[cellsIndex] = new ObjectPool.StartupPool(pair.Value, item);
                cellsIndex++;
            }
        }
    }

    /// <summary>
    /// Measures the cells from the tile sprite and positions the three lanes around the player's x.
    /// It then lays down the opening backgrounds, the start decor and every block of the first
    /// segment.
    /// </summary>
    void PostInit() {
        templateIndex = 0;

        // Cell dimensions
        SpriteRenderer bgSprite = tileCell.GetComponent<SpriteRenderer>();
        cellWidth = bgSprite.sprite.bounds.size.x;
        cellHeight = bgSprite.sprite.bounds.size.y;

        // X position of left cell
        leftCell = Player.Contollers.character.transform.position.x - Player.Contollers.level.cellWidth;

        // X position of middle cell
        middleCell = Player.Contollers.character.transform.position.x;

        // X position of right cell
        rightCell = Player.Contollers.character.transform.position.x + Player.Contollers.level.cellWidth;

        // Set camera scale
        Player.Contollers.camera.targetScaleX = Player.Contollers.camera.worldScreenWidth / (cellWidth * cellsInLine);
        Player.Contollers.camera.targetScaleY = Player.Contollers.camera.targetScaleX;

        // Run speed-up settings
        Player.Contollers.character.speedUpAfter = speedUpAfter;
        Player.Contollers.character.speedUpDelta = speedUpDelta;

        levelBehaviour.SetBackground(out backgroundIDs, out specialBackgroundIDs);
        // Two backgrounds are placed, at y 0 and at 6 × cellHeight (one six-row block higher), and
        // the first call also places the start gate. currentCellY then returns to 0 so the decor
        // rows start at the bottom.
        AddBackground(false);
        currentCellY = 6 * cellHeight;
        AddBackground(false);
        currentCellY = 0;
        int startDecorCount = Mathf.RoundToInt(firstObstacleOffsetY / cellHeight);
        for (int i = 0; i < startDecorCount; i++) {
            DrawDecor(false, false, false, i);
        }

        // Triggers are armed from the middle block onward. With 5 blocks, floor(5 / 2) = 2, so
        // blocks 2, 3 and 4 each get one trigger at their first middle cell.
        for (int i = 0; i < firstSegment.Count; i++) {
            if (i >= Mathf.FloorToInt(firstSegment.Count / 2)) {
                canSpawnTrigger = true;
            }
            SpawnTemplateBlock(firstSegment[i], firstSegmentData, firstObstacleOffsetY);
        }
    }

    /// <summary>
    /// Copies the location's speed range onto the player data; decreaseSpeedOn is fixed at 0.5.
    /// </summary>
    private void InitPlayerData(LocationLibItem location) {
        Player.Data.speed = location.minSpeed;
        Player.Data.startSpeed = location.minSpeed;
        Player.Data.maxSpeed = location.maxSpeed;
        Player.Data.decreaseSpeedOn = 0.5f;
    }

    /// <summary>
    /// Maps the current skin id to a prefab index: skin 1 uses index 1, skin 2 uses index 0, and
    /// any other id uses index 2. The follow camera then targets the new instance.
    /// </summary>
    void CreatePlayer() {
        int i = 2;
        switch (UserData.instance.skins.GetCurrentSkin()) {
            case 1: i = 1; break;
            case 2: i = 0; break;
        }
        GameObject playerSkin = Instantiate(skins[i]) as GameObject;
        Camera.main.GetComponent<FollowCamera>().target = playerSkin;
    }

    /// <summary>
    /// Runs after CreatePlayer so that the controllers on the instantiated skin can be found. It
    /// stores the first object of each type in the static Player.Contollers registry.
    /// </summary>
    void InitPlayerControllers() {
        Player.Contollers.character = FindObjectOfType<PlayerController>();
        Player.Contollers.state = FindObjectOfType<PlayerStateController>();
        Player.Contollers.boost = FindObjectOfType<BoostStateController>();
        Player.Contollers.camera = Camera.main.GetComponent<FollowCamera>();
        Player.Contollers.level = FindObjectOfType<LevelController>();
        Player.Contollers.ui = FindObjectOfType<LevelUI>();
    }

    /// <summary>
    /// Boost transitions are stopped unless a power-up is running. During the gate stage only the
    /// countdown pauses and isPause stays unchanged. Awake calls this with false before the gate
    /// stage starts, so the level begins paused with its music still playing until the zoom ends
    /// and ResumeGame runs.
    /// </summary>
    public void SetPause(bool isStopMusic = true) {
        if (Player.Contollers.boost.currentState != BoostState.PowerUp) {
            Player.Contollers.boost.StopCurrentTransitions();
        }
        if (isGateStage) {
            zoomCom.Pause();
            shakeCom.Pause();
            return;
        }
        isPause = true;
        if (OnPause != null) {
            OnPause();
        }
        if (isStopMusic) {
            AudioManager.instance.StopMusic();
        }
        AudioManager.instance.StopRun();
    }

    /// <summary>
    /// resetCounter restarts the countdown and returns before anything is unpaused. During the gate
    /// stage the countdown resumes instead. Otherwise isPause is cleared, OnResume is raised, and
    /// music and run audio play again.
    /// </summary>
    public void ResumeGame(bool isResumeMusic = true, bool resetCounter = false, bool resetTransition = false) {
          if (Player.Contollers.boost.currentState != BoostState.PowerUp && resetTransition) {
              Debug.Log("RESET TRANSITION");
           
              Player.Contollers.boost.ResetMainTransition();
          }

          if (resetCounter) {
            zoomCom.gameObject.SetActive(true);
            zoomCom.enabled = true;
            shakeCom.enabled = true;
            zoomCom.Reset();
            return;
        }
        if (isGateStage) {
            zoomCom.Resume();
            shakeCom.Resume();
            return;
        }
        isPause = false;
        if (OnResume != null) {
            OnResume();
        }
        if (isResumeMusic) {
            AudioManager.instance.PlayMusic();
        }
        AudioManager.instance.PlayRun();
    }

    /// <summary>
    /// Spawns the next three template blocks of the current segment from a queue. The queue is
    /// rebuilt and reshuffled whenever it runs empty.
    /// </summary>
    public void SpawnMainSegment() {
        if (!isSegmentShuffled) {
            tmpMainSegments = new List<LevelSegment>(mainSegments);
            tmpMainSegments.Shuffle();
            List<LevelSegment> eventSegments = new List<LevelSegment>();
            List<LevelSegment> defaultSegments = new List<LevelSegment>();
            List<LevelSegment> segmentsArray = new List<LevelSegment>(); 
            for (int i = 0; i < tmpMainSegments.Count; i++) {
                SegmentData data = locationItem.GetSegment(tmpMainSegments[i].id);
                if (data.isEvent) {
                    eventSegments.Add(tmpMainSegments[i]);
                }
                else {
                    defaultSegments.Add(tmpMainSegments[i]);
                }
            }
            // Сonstruct new segment array(insert event segment each 3-d cell)
            for (int i = 0; i < tmpMainSegments.Count; i++) {
                if (i % 3 == 0 && eventSegments.Count > 0) {
                    segmentsArray.Add(eventSegments[0]);
                    eventSegments.RemoveAt(0);
                }
                if (defaultSegments.Count > 0) {
                    segmentsArray.Add(defaultSegments[0]);
                    defaultSegments.RemoveAt(0);
                }
            }
            tmpMainSegments = segmentsArray;
            isSegmentShuffled = true;
        }
        if (tmpMainSegments.Count > 0) {
            LevelSegment currentSegment = tmpMainSegments[0];
            // A segment with no blocks is dropped. If none remain, the queue is rebuilt by a
            // recursive call.
            if (currentSegment.templateItems.Count == 0) {
                tmpMainSegments.RemoveAt(0);
                if (tmpMainSegments.Count > 0) {
                    currentSegment = tmpMainSegments[0];
                }
                else {
                    isSegmentShuffled = false;
                    SpawnMainSegment();
                    return;
                }
            }
            List<TemplateLibItem> tempArray = new List<TemplateLibItem>(currentSegment.templateItems);
            SegmentData segmentData = locationItem.GetSegment(currentSegment.id);
            // For example, with a five-block segment, the first call spawns blocks 0 to 2 and
            // leaves templateIndex at 3. The second call spawns block 3, then block 4: that block
            // marks the segment's end, resets templateIndex to 0 and breaks, so the segment leaves
            // the queue.
            int clippingCount = templateIndex; // restore template counter between calls
            for (int i = clippingCount; i < clippingCount + 3; i++) {
                // Only the first block of each call arms the trigger, so each call creates one
                // spawn trigger.
                if (i == clippingCount) {
                    canSpawnTrigger = true;
                }
                if (i >= tempArray.Count - 1) {
                    isEndOfSegment = true;
                    templateIndex = 0;
                }
                SpawnTemplateBlock(tempArray[i], segmentData, firstObstacleOffsetY);
                if (i >= tempArray.Count - 1 || isEndOfSegment) {
                    break;
                }
                templateIndex++;
            }
            if (templateIndex > tempArray.Count - 1) {
                templateIndex = 0;
            }
            if (templateIndex == 0) {
                tmpMainSegments.RemoveAt(0);
            }
            if (tmpMainSegments.Count <= 0) {
                isSegmentShuffled = false;
            }
        }
    }

    /// <summary>
    /// Walks every block of every segment in the location. It records each obstacle key (count 30)
    /// and each boost key (count 150) once. Blocks of segments marked isFirst go to firstSegment
    /// and all other segments to mainSegments. Obstacle value 19 and boost values 0 and 6 are not
    /// pooled here; 19 and 6 are the fallback keys used in SpawnTemplateBlock.
    /// </summary>
    void LoadCells() {
        List<TemplateLibItem> templateItems = new List<TemplateLibItem>();
        bool firstPassed = false;
        for (int i = 0; i < locationItem.segments.Count; i++) {
            for (int j = 0; j < locationItem.segments[i].blocks.Count; j++) {
                TemplateLibItem item = TemplateLibrary.instance.GetItem(locationItem.segments[i].blocks[j]);
                for (int k = 0; k < item.template.obstacles.Count; k++) {
                    if (item.template.obstacles[k].val == 19) continue;
                    if (!listObjOnLevel.ContainsKey(item.template.obstacles[k].val)) {
                        listObjOnLevel.Add(item.template.obstacles[k].val, preloadDistance);
                    }
                }
                for (int k = 0; k < item.template.boosts.Count; k++) {
                    if (item.template.boosts[k].val == 6) continue;
                    if (item.template.boosts[k].val == 0) continue;
                    if (!listBoostOnLevel.ContainsKey(item.template.boosts[k].val)) {
                        listBoostOnLevel.Add(item.template.boosts[k].val, 150);
                    }
                }
                if (locationItem.segments[i].isFirst) {
                    firstSegmentData = locationItem.segments[i];
                    firstSegment.Add(item);
                    firstPassed = true;
                    continue;
                }
                templateItems.Add(item);
            }
            // The firstPassed flag keeps the first segment out of mainSegments and is then cleared
            // for the next segment.
            if (firstPassed) {
                firstPassed = false;
            }
            else {
                LevelSegment segment = new LevelSegment();
                segment.id = locationItem.segments[i].id;
                // Copied because templateItems is cleared and reused for the next segment.
                segment.templateItems = new List<TemplateLibItem>(templateItems);
                mainSegments.Add(segment);
            }
            templateItems.Clear();
        }
        InitPlayerData(locationItem);
    }
    // Add one template block(3 cells in row)
    void SpawnTemplateBlock(TemplateLibItem templateItem, SegmentData segment, float offsetY = 0f, float targetY = 0f) {
        AddBackground(segment.isEvent);
        // Drow decor
        for (int i = 0; i < 6; i++) {
            // The sixth row of a segment's last block passes isLast to the decor.
            if (i == 5 && isEndOfSegment) {
                isEndOfSegment = false;
                DrawDecor(false, true, segment.isEvent, i, templateItem.id);
            }
            else {
                DrawDecor(false, false, segment.isEvent, i, templateItem.id);
            }
            for (int j = 0; j < cellsInLine; j++) { //цикл 3 раза
                string key;
                keyPath.TryGetValue(templateItem.template.obstaclesReverse[j, i], out key);
                if (string.IsNullOrEmpty(key))
                {
                    // An empty obstacle path falls back to key 19, and an empty boost path falls
                    // back to key 6.
                    keyPath.TryGetValue(19, out key);  //не должен вернуть пустую строку
                }
                string keyBst;
                CELL.keyPathBst.TryGetValue(templateItem.template.boostsReverse[j, i], out keyBst);
                if (string.IsNullOrEmpty(keyBst))
                {
                    CELL.keyPathBst.TryGetValue(6, out keyBst);  //не должен вернуть пустую строку
                }
                Vector3 spawnPos = new Vector3((Player.Contollers.level.cellWidth * (j - 1)), Player.Contollers.level.cellPosY + offsetY, 0);
                if (canSpawnTrigger && j == 1) {
                    Instantiate(spawnTrigger, spawnPos, Quaternion.identity);
                    canSpawnTrigger = false;
                }
                if (!string.IsNullOrEmpty(key))
                {
                    GameObject resourceObj = cachedResources[key];
                    GameObject gameObj = resourceObj.Spawn(obstaclesRoot.root, spawnPos);
                    // The sorting order is 0 for row 0 down to −5 for row 5, so lower rows draw
                    // over the rows above them.
                    gameObj.GetComponent<SpriteRenderer>().sortingOrder = (-1) * i;
                }
                if (!string.IsNullOrEmpty(keyBst))
                {
                    GameObject resourceObj = cachedResources[keyBst];
                    // Boosts sit half a unit above the obstacle in the same cell.
                    resourceObj.Spawn(obstaclesRoot.root, spawnPos + new Vector3(0, .5f, 0));
                }
            }
            cellPosY += cellHeight;
        }
    }
    // Add main background object
    void AddBackground(bool isEvent) {
		string key;
        if (!isEvent) {
            if (!isGateSpawned) {
                GameObject resource = cachedResources[CELL.keyPath[111]];
                resource.Spawn(obstaclesRoot, startGatePos);
                isGateSpawned = true;
            }
			key = keyPath[backgroundIDs[0]];
        }
		else {
			key = keyPath[specialBackgroundIDs[0]];
		}
        Vector3 position = new Vector3(0, currentCellY, 0);
		GameObject gameObj = cachedResources[key];
		gameObj.Spawn(obstaclesRoot, position);
    }

    // Add decor background in random rows, top and bottom border
    void DrawDecor(bool onlyBackground = false, bool isLast = false, bool isEvent = false, int row = 0, int templateID = 0) {
        List<CellUnit> cellUnits = new List<CellUnit>();
        int maxCol = 5;
        rows++;
        for (int i = 0; i < maxCol; i++) {
            Vector3 backgroundPos = new Vector3((Player.Contollers.level.cellWidth * (i - 2)), currentCellY, 0);
            if (isEvent) {
                levelBehaviour.CreateEventDecor(cellUnits, isLast, backgroundPos, i);
            }
            // Event decor is created for every column, but the first event row skips the dirt and
            // borders. isEventStarted is set after that row, unless the row is the segment's last.
            if (isEvent && !Player.Contollers.level.isEventStarted) {
                continue;
            }
            // When passLines is a multiple of 7 (rows 0, 7, 14 and so on), each column rolls 0 to
            // 4 and gets dirt when the roll equals its index. A row can therefore get no dirt, one
            // piece or several.
            if (prevDirtPosY != backgroundPos.y && passLines % dirtFrequency == 0 && !onlyBackground) {
                int random = UnityEngine.Random.Range(0, maxCol);
                if (random == i) {
                    // Unit transform layout is position, euler rotation, scale. A scale equal to
                    // vecOne leaves the prefab's own scale in place.
                    Vector3[] tArr = new Vector3[3];
                    tArr[0] = backgroundPos;
                    tArr[1] = vecZero;
                    tArr[2] = vecOne;
                    if (!isEvent) {
                        cellUnits.Add(new CellUnit(RandomCell(1, decorCounts[0], keyPath[backgroundIDs[1]]), tArr));
                    }
                    else {
                        cellUnits.Add(new CellUnit(RandomCell(1, decorCounts[1], keyPath[specialBackgroundIDs[1]]), tArr));
                    }
                    prevDirtPosY = backgroundPos.y;
                }
            }
            CreateForeground(cellUnits, isLast, isEvent, backgroundPos, i);
        }
        currentCellY += cellHeight;
        if (isEvent && !isLast) {
            Player.Contollers.level.isEventStarted = true;
        }
        SpawnDecor(cellUnits);
        passLines++;
    }
    // Add borders for background
    void CreateForeground(List<CellUnit> cellUnits, bool isLast, bool isEvent, Vector3 backgroundPos, int i) {
        Vector3 cellPos = backgroundPos;
        Vector3 scale = vecHalf;
        Vector3 rotation = new Vector3(0f, 0f, UnityEngine.Random.Range(0f, 360f));
        if (i == 0) {
            if (isEvent) {
                rotation = flippedBorderRotation;
                scale = Vector3.Scale(scale, eventFlippedBorderScale);
            }
            Vector3[] tArr = new Vector3[3];
            tArr[0] = cellPos;
            tArr[1] = rotation;
            tArr[2] = scale;
            if (!isEvent) {
                cellUnits.Add(new CellUnit(RandomCell(1, decorCounts[2], keyPath[backgroundIDs[2]]), tArr));
            }
            else {
                cellUnits.Add(new CellUnit(RandomCell(1, decorCounts[3], keyPath[specialBackgroundIDs[2]]), tArr));
            }
        }
        if (i == 4) {
            if (isEvent) {
                rotation = vecZero;
                scale = Vector3.Scale(scale, eventBorderScale);
            }
            Vector3[] tArr = new Vector3[3];
            tArr[0] = cellPos;
            tArr[1] = rotation;
            tArr[2] = scale;
            if (!isEvent) {
                cellUnits.Add(new CellUnit(RandomCell(1, decorCounts[2], keyPath[backgroundIDs[2]]), tArr));
            }
            else {
                cellUnits.Add(new CellUnit(RandomCell(1, decorCounts[3], keyPath[specialBackgroundIDs[2]]), tArr));
            }
        }
    }
    // Spawn decor background
    void SpawnDecor(List<CellUnit> cellUnits) {
        Vector3 spawnPoint = Vector3.zero;
        for (int i = 0; i < cellUnits.Count; i++)
        {
            GameObject resourceObj = cachedResources[cellUnits[i].resPath];
            spawnPoint.x = cellUnits[i].transform[0].x;
            spawnPoint.y = cellUnits[i].transform[0].y + tempDistance;
            spawnPoint.z = cellUnits[i].transform[0].z;
            GameObject temp = resourceObj.Spawn(obstaclesRoot, spawnPoint);
            Transform part = temp.transform;
            if (cellUnits[i].transform[2] != vecOne) {
                part.localScale = cellUnits[i].transform[2];
            }
            part.eulerAngles = cellUnits[i].transform[1];
        }
    }
    // Generate random mask based on cells texture
    string RandomCell(int from, int to, string cellKeyPath) {
        int cell = UnityEngine.Random.Range(from, to);
        return cellKeyPath + cell;
    }
}
