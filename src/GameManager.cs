/*
 * Runs the arena game loop for the scene. Start spawns the AI players and 25 splitters, and
 * schedules a mass and size refresh every 0.5 s. StartGame and StartTimeGame build the local
 * PlayerController, apply boosts, add it to allPlayers and switch gameState to InGame. Each Update
 * runs input, the collision passes, AI updates, the active mission check, removal of dead parts
 * and players, AI replacement and the timed countdown. FixedUpdate moves every player and eases
 * the camera. PlayerDie then branches into a respawn wait, the end of a timed round or the end of
 * a classic round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MainMenu is used outside a round, InGame while the local player is active, and WaitingForRespawn
/// in timed mode after the player died with time still left.
/// </summary>
public enum GameState
{
    MainMenu,
    InGame,
    WaitingForRespawn
}

/// <summary>
/// Standart is the classic round, which ends when the player dies; Time is the 300-second round
/// that allows respawns.
/// </summary>
public enum GameMode
{
    Standart,
    Time
}

public class GameManager : MonoBehaviour
{

    /// <summary>
    /// Assigned in Start and read by other components such as HourlyBonus to reach guiManager.
    /// </summary>
    public static GameManager instance;

    [HideInInspector]

    public Camera myCamera;

    public GameObject playerTransform;

    public Player myPlayer;

    /// <summary>
    /// Number of AI players spawned in Start; Update spawns one AI for each AI it removes, so the
    /// AI count holds at this value.
    /// </summary>
    public static int enemyCount = 30;

    public GameObject splitter4prefab;
    public GameObject splitter8prefab;
    public GameObject aiPrefab;

    /// <summary>
    /// Holds every AI and, during a round, the local player; the collision passes, the leaderboard
    /// end panel and GetPlayerWithID all read it.
    /// </summary>
    public List<Player> allPlayers;
    public List<Splitter> allSplitters;

    public GameState gameState;

    public SkinManager skinManager;
    public GUImanager guiManager;
    public XpManager xpManager;
    MissionControl missionController;
    public HourlyBonus hourlyBonus;

    LeaderboardManager leaderboardManager;
    nameScript nickNames;

    /// <summary>
    /// Base gameplay modu
    /// </summary>
    public GameMode mode;

    /// <summary>
    /// Seconds left in a timed round: set to 300 when the round starts, decreased in Update, also
    /// while waiting for respawn, and read by PlayerDie to pick its branch.
    /// </summary>
    float remainingTime;

    /// <summary>
    /// Progress check chosen by SetupMission and invoked every frame while InGame; each check nulls
    /// it on success, so a mission completes only once per round.
    /// </summary>
    System.Action dailyMission;

    /// <summary>
    /// SmoothDamp velocity state, carried between FixedUpdate calls so the camera follow stays
    /// continuous.
    /// </summary>
    private Vector3 camVelocity = Vector3.zero;

    private float scaleTest = 1f;
    private float guiscale = 1f;

    /// <summary>
    /// Drives the four-second countdown of the classic-mode boost offer; waitTimeForClassicMode
    /// holds the Time.time when the offer opened.
    /// </summary>
    bool runClassicModeTimer;
    float waitTimeForClassicMode;

    void Start()
    {
        Application.targetFrameRate = 60;
        Time.timeScale = 1f;
        scaleTest = 1;
        // The component lookups must finish before the spawn loop, because SpawnAI uses nickNames
        // and skinManager.
        instance = this;
        allSplitters = new List<Splitter>();
        allPlayers = new List<Player>();

        skinManager = GetComponent<SkinManager>();
        guiManager = GetComponent<GUImanager>();
        xpManager = GetComponent<XpManager>();
        missionController = GetComponent<MissionControl>();
        hourlyBonus = GetComponent<HourlyBonus>();
        leaderboardManager = GetComponent<LeaderboardManager>();
        nickNames = GetComponent<nameScript>();

        // Runs before any round, so gameState still holds its default MainMenu and myPlayer is
        // unset; the top spawn bracket therefore adds no mass here.
        for (int i = 0; i < enemyCount; i++)
        {
            SpawnAI();
        }

        for (int i = 0; i < 15; i++)
        {
            // The int overload of Random.Range excludes the upper bound, so splitters land on
            // whole coordinates from 5 to 144.
            Vector2 pos = new Vector2(Random.Range(5, 145), Random.Range(5, 145));
            GameObject go = Instantiate(splitter4prefab, pos, Quaternion.identity);
            Splitter s = new Splitter();
            s.type = SplitterType.splitter4;
            s.transform = go.transform;
            s.position = pos;
            allSplitters.Add(s);
        }
        for (int i = 0; i < 10; i++)
        {
            Vector2 pos = new Vector2(Random.Range(5, 145), Random.Range(5, 145));
            GameObject go = Instantiate(splitter8prefab, pos, Quaternion.identity);
            Splitter s = new Splitter();
            s.type = SplitterType.splitter8;
            s.transform = go.transform;
            s.position = pos;
            allSplitters.Add(s);
        }
        // Invoked by name as a string, so renaming the method stops the refresh without a compile
        // error.
        InvokeRepeating("RepeatUpdateAllPlayersMassAndSize",0.5f, 0.5f);
        // Makes the freshly spawned AI bodies ignore each other's colliders.
        SetAllIgnoreCollision();
    }

    /// <summary>
    /// Starts a timed round after a random 3–5 second wait; the coroutine builds the player and
    /// closes the rush start screen only when that wait ends.
    /// </summary>
    public void StartTimeGame()
    {
        AnalyticLogManager.RushModeStartCount();
        missionCompletedOnThisGame = false;
        nickNames.setPlayerName();
        mode = GameMode.Time;
        StartCoroutine(StartGame(UnityEngine.Random.Range(3f, 5f)));
    }

    IEnumerator StartGame(float time)
    {
        yield return new WaitForSeconds(time);
        guiManager.SetMenuUI();
        guiManager.uiInTimeMode.SetActive(true);
        myPlayer = new PlayerController();
        myPlayer.Name = nickNames.getPlayerName();
        myPlayer.id = 0;
        // Spawned off at (-100, -100), the same spot used for AI; MyStart takes over the transform
        // from here.
        playerTransform = Instantiate(skinManager.selectedSkinPrefab, new Vector3(-100, -100), Quaternion.identity);
        myPlayer.skinColor = skinManager.selectedSkinColor;
        myPlayer.MyStart(playerTransform.transform);
        xpManager.ResetValuesForStart();

        // Resets every AI before the local player is added, so only opponents are reset.
        foreach (Player item in allPlayers)
        {
            item.ResetForTimeMode();
        }

        // Passing false applies only the one-time more-mass boosts, not double mass or XP.
        CheckForBoosts(false);


        allPlayers.Add(myPlayer);

        // A Null type leaves dailyMission null, so timed rounds run no per-frame mission check;
        // LeaderboardOnFinish is judged in PlayerDie instead.
        SetupMission(MissionTypes.Null, 0);

        // 300 seconds shows as 5:00 through SetTimerText.
        remainingTime = 300;
        guiManager.CloseRushModeStart();
        gameState = GameState.InGame;
    }

    /// <summary>
    /// The boost offer appears only when a rewarded ad is available and no double-mass or double-XP
    /// boost is active. Random.Range(0, 100) yields 0–99, so `&lt;= 30` starts directly in 31 of
    /// 100 cases; otherwise the panel opens and Update runs its four-second countdown.
    /// </summary>
    public void StartClassicGameWithBoostCheck()
    {
        if (adController.instance.isIncentivizedAvailable() && !BoostControl.instance.IsDoubleMassWithVideo()&& !BoostControl.instance.IsDoubleMassWithBoost() && !BoostControl.instance.IsDoubleXPWithVideo() && !BoostControl.instance.IsDoubleXPWithBoost())
        {
            int random = UnityEngine.Random.Range(0, 100);
            if (random <= 30 )
            {
                StartGame();
            }
            else
            {
                waitTimeForClassicMode = Time.time;
                runClassicModeTimer = true;
                guiManager.startClassicModeTimerImage.fillAmount = 1;
                guiManager.startClassicWithBoostPanel.SetActive(true);
            }
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Also called by Update just before StartGame when the countdown runs out, so the panel never
    /// stays open into a round.
    /// </summary>
    public void CloseClassicModeBoostTimer()
    {
        runClassicModeTimer = false;
        guiManager.startClassicWithBoostPanel.SetActive(false);
    }

    public void StartGame()
    {
        guiManager.SetMenuUI();
        AnalyticLogManager.ClassicModeStartCount();
        missionCompletedOnThisGame = false;
        nickNames.setPlayerName();
        mode = GameMode.Standart;
        myPlayer = new PlayerController();

        myPlayer.Name = nickNames.getPlayerName();
        myPlayer.id = 0;
        // Instantiated at the prefab's own position, unlike the timed-mode spawn.
        playerTransform = Instantiate(skinManager.selectedSkinPrefab);
        myPlayer.skinColor = skinManager.selectedSkinColor;
        myPlayer.MyStart(playerTransform.transform);

        // Passing true applies double mass and double XP for classic mode.
        CheckForBoosts(true);


        allPlayers.Add(myPlayer);

        guiManager.uiInClassicMode.SetActive(true);

        gameState = GameState.InGame;

        xpManager.ResetValuesForStart();

        // The mission type is passed only when set; LeaderboardOnFinish still falls to
        // SetupMission's null branch.
        if(missionController.currentMissionType != MissionTypes.Null) {
            SetupMission(missionController.currentMissionType, missionController.missionTargetValue);
        }

        // Run again so the new player's parts ignore the colliders of all AI with a different id.
        SetAllIgnoreCollision();
        // Starts the view at 7.02; FixedUpdate then lerps it toward a size based on mass.
        myCamera.orthographicSize = 5.36f + 1.66f;
    }

    /// <summary>
    /// In classic mode a video-granted boost is checked first and marked one-shot through
    /// BoostControl, so the video and boost variants never both apply. In timed mode each more-mass
    /// flag is cleared before use, so each applies once; both together add 20 and then 50.
    /// </summary>
    private void CheckForBoosts(bool forClassicMode = true) {
        if (forClassicMode) {
            if (BoostControl.instance.IsDoubleMassWithVideo()) {
                Debug.Log(BoostControl.instance.IsDoubleMassWithVideo());
                myPlayer.SetDoubleMass();
                BoostControl.instance.SetMassOneShot(true);
            } else if (BoostControl.instance.IsDoubleMassWithBoost()) {
                Debug.Log(BoostControl.instance.IsDoubleMassWithBoost());
                myPlayer.SetDoubleMass();
            }

            if (BoostControl.instance.IsDoubleXPWithVideo()) {
                myPlayer.SetDoubleXP();
                BoostControl.instance.SetXpOneShot(true);
            } else if (BoostControl.instance.IsDoubleXPWithBoost()) {
                myPlayer.SetDoubleXP();
            }
        } else {
            if (BoostControl.instance.canUseMoreMass1) {
                BoostControl.instance.canUseMoreMass1 = false;
                myPlayer.SetMoreMass(20);
            }
            if (BoostControl.instance.canUseMoreMass2) {
                BoostControl.instance.canUseMoreMass2 = false;
                myPlayer.SetMoreMass(50);
            }
        }
    }

    /// <summary>
    /// Mass brackets come from random 0–99: below 20 adds 20 (20%), up to 49 adds 20–49 (30%), up
    /// to 79 adds 50–99 (30%), up to 89 adds 100–199 (10%), up to 94 adds 200–399 (5%), up to 97
    /// adds 400–749 (3%). The last 2% apply only during a round.
    /// </summary>
    private void SpawnAI()
    {
        Player ai = new EnemyController();
        ai.Name = nickNames.getRandomName(false);

        Skin skinGO = skinManager.GetRandomEnemySkin();
        GameObject go = Instantiate(skinGO.go, new Vector3(-100, -100), Quaternion.identity);

        ai.skinColor = skinGO.color;
        ai.MyStart(go.transform);

        int random = Random.Range(0, 100);
        if(random < 20)
        {
            ai.AddMass(ai.bodyParts[0], 20);
        }else if(random < 50)
        {
            ai.AddMass(ai.bodyParts[0], Random.Range(20, 50));
        }
        else if (random < 80)
        {
            ai.AddMass(ai.bodyParts[0], Random.Range(50, 100));
        }else if (random < 90)
        {
            ai.AddMass(ai.bodyParts[0], Random.Range(100, 200));
        }else if (random < 95)
        {
            ai.AddMass(ai.bodyParts[0], Random.Range(200, 400));
        }else if (random < 98)
        {
            ai.AddMass(ai.bodyParts[0], Random.Range(400, 750));
        }
        else if (gameState == GameState.InGame) {
            // Sizes the AI a little below the local player: mass 80 gives 70, 300 gives 250 and
            // 800 gives 725.
            ai.AddMass(ai.bodyParts[0], myPlayer.bodyMass - (myPlayer.bodyMass < 100 ? 10 : (myPlayer.bodyMass < 500 ? 50 : 75)));
        }

        // AI ids are drawn from 1 to 9999; the local player uses 0.
        ai.id = Random.Range(1,10000);
        // The skin prefab must carry an EnemyDebugger component, or this call throws.
        go.GetComponent<EnemyDebugger>().id = ai.id;
        allPlayers.Add(ai);
    }

    /// <summary>
    /// Linear scan that returns the first player with a matching id, or null if none matches.
    /// </summary>
    public Player GetPlayerWithID(int id)
    {
        foreach (Player p in allPlayers)
        {
            if(p.id == id)
            {
                return p;
            }
        }
        return null;
    }

    private void Update()
    {
        if (runClassicModeTimer) {
            // This local shadows the remainingTime field. Fill runs from 1 to 0 over four seconds,
            // and the 0.03 threshold fires about 0.12 s before the full four seconds pass.
            var remainingTime = (waitTimeForClassicMode + 4) - Time.time;
            guiManager.startClassicModeTimerImage.fillAmount = (remainingTime / 4f);
            if (guiManager.startClassicModeTimerImage.fillAmount < 0.03f) {
                CloseClassicModeBoostTimer();
                StartGame();
            }
        }
        // The local player is updated only here; the AI loop below skips it through IsPlayer.
        if (gameState == GameState.InGame)
        {
            myPlayer.MyUpdate();
        }

        if (gameState == GameState.InGame && Input.GetKeyDown(KeyCode.E))
        {
            myPlayer.SplitBody();
        }

        // Collisions are resolved before the AI update and before dead parts are removed later in
        // this frame.
        CollisionSystem.instance.PlayerToSplitterCollision(allPlayers, allSplitters);

        for (int i = 0; i < allPlayers.Count; i++)
        {
            if (!allPlayers[i].isDead)
            {
                CollisionSystem.instance.PlayerBodyPartCollision(allPlayers[i].bodyParts);
            }
        }
        
        CollisionSystem.instance.PlayerCollision(allPlayers);

        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player p = allPlayers[i];
            if (!p.IsPlayer())
            {
                p.MyUpdate();
            }
        }

        if (gameState == GameState.InGame && dailyMission != null)
        {
            dailyMission();
        }

        
        // j-- re-checks the index that RemoveAt just refilled. In timed mode the local player's
        // last part is kept, and the player is only flagged dead, so RespawnOnTimeMode can reuse
        // that part.
        for (int i = 0; i < allPlayers.Count; i++)
        {
            if (!allPlayers[i].isDead)
            {
                for (int j = 0; j < allPlayers[i].bodyParts.Count; j++)
                {
                    BodyPart bp = allPlayers[i].bodyParts[j];
                    if (bp.isDead)
                    {
                        if(mode == GameMode.Time && allPlayers[i].IsPlayer() && allPlayers[i].bodyParts.Count == 1)
                        {
                            allPlayers[i].isDead = true;
                        }
                        else
                        {
                            Destroy(bp.transform.gameObject);
                            allPlayers[i].bodyParts.RemoveAt(j);
                            if (allPlayers[i].bodyParts.Count <= 0)
                            {
                                allPlayers[i].isDead = true;
                            }
                            j--;
                        }
                    }
                }
            }
        }

        // i-- offsets the removal. SpawnAI appends to the list, so the new AI is reached later in
        // this same loop but is not dead.
        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player p = allPlayers[i];
            if (p.isDead)
            {
                allPlayers.RemoveAt(i);
                i--;
                if (p.IsPlayer())
                {
                    PlayerDie();
                }
                else
                {
                    SpawnAI();

                }
            }
        }


        leaderboardManager.MyUpdate();
        if(gameState == GameState.InGame || gameState == GameState.WaitingForRespawn)
        {
            // The countdown keeps running while waiting for respawn. At zero, PlayerDie moves the
            // game to MainMenu, so this block stops on the next frame.
            if (mode == GameMode.Time)
            {
                remainingTime -= Time.deltaTime;
                SetTimerText();
                if (remainingTime <= 0)
                {
                    guiManager.uiInTimeMode.SetActive(false);
                    guiManager.rankTxtOnEndOfRushMode.text = leaderboardManager.playerRank.ToString();
                    guiManager.SetRushModeEndPanel(allPlayers);
                    PlayerDie();
                    
                }
            }
        }
    }
    
    private void FixedUpdate()
    {
        if (gameState == GameState.InGame)
        {
            myPlayer.MyFixedUpdate();
        }

        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player p = allPlayers[i];
            if (!p.IsPlayer())
            {
                p.MyFixedUpdate();
            }
        }

        if (gameState == GameState.InGame)
        {
            // Moves the camera toward the average position of the player's parts, taking about 0.1
            // s to catch up.
            myCamera.transform.position = Vector3.SmoothDamp(
                myCamera.transform.position,
                GetCameraPos(),
                ref camVelocity,
                0.10f,
                Mathf.Infinity,
                Time.deltaTime
            );
            // The target size is (sqrt(mass/3.14)*1.5+2)^0.55*4.4; mass 100 gives about 16.
            // Lerping by deltaTime covers only a small fraction of the gap each step.
            instance.myCamera.orthographicSize = Mathf.Lerp(instance.myCamera.orthographicSize, Mathf.Pow(Mathf.Sqrt(myPlayer.bodyMass / 3.14f) * 1.5f + 2f, 0.55f) * 4.4f, Time.deltaTime);
        }
    }

    public Vector3 GetCameraPos()
    {
        Vector2 avaragePos = Vector2.zero;
        for (int i = 0; i < myPlayer.bodyParts.Count; i++)
        {
            avaragePos += myPlayer.bodyParts[i].position;
        }
        // The sum is divided by the part count to get the average; z = -10 keeps the camera in
        // front of the 2D scene.
        return new Vector3(avaragePos.x / myPlayer.bodyParts.Count, avaragePos.y / myPlayer.bodyParts.Count, -10);
    }

    /// <summary>
    /// Loops over the count captured at the start and re-checks the live count, so indexing stays
    /// in range if the list shrinks during the pass.
    /// </summary>
    public void RepeatUpdateAllPlayersMassAndSize()
    {
        int counter = allPlayers.Count;
        for (int i = 0; i < counter; i++)
        {
            if (i < allPlayers.Count)
            {
                allPlayers[i].UpdateMassAndSize();
            }
        }
    }

    private void SetTimerText()
    {
        // The remaining time is truncated to whole seconds; for example 125.7 shows as 2:05.
        int minute = (int)remainingTime / 60;
        int second = (int)remainingTime % 60;
        guiManager.timeText.text = minute.ToString() + ":" + (second > 9 ? second.ToString() : "0" + second.ToString());
    }


    private void PlayerDie()
    {
        // In timed mode with time left, the player waits for respawn and the more-mass pop-up
        // opens.
        if(remainingTime > 0 && mode == GameMode.Time)
        {
            gameState = GameState.WaitingForRespawn;
            BoostControl.instance.OpenMoreMassInGamePopUp(true);
        }
        else if(remainingTime <= 0 && mode == GameMode.Time)
        {
            gameState = GameState.MainMenu;
            BoostControl.instance.OpenMoreMassInGamePopUp(false);
            guiManager.SetMenuUI(true, false);
            guiManager.statisticsPopUp.SetActive(false);
            allPlayers.Remove(myPlayer);
            // The player's parts, with the last one kept alive for respawn in timed mode, are
            // destroyed only here, once the round is over.
            foreach (BodyPart bp in myPlayer.bodyParts)
            {
                Destroy(bp.transform.gameObject);
            }
            // A LeaderboardOnFinish mission succeeds when the final rank is at or below the
            // target; with target 3, rank 2 succeeds.
            if (missionController.currentMissionType == MissionTypes.LeaderboardOnFinish 
                && leaderboardManager.playerRank <= missionController.missionTargetValue) {
                dailyMission = null;
                missionController.MissionCompleted();
                missionCompletedOnThisGame = true;
                ShowRewardPanel();
            }
            OpenController.instance.GameOver();
            adController.instance.ShowAd();
        }
        else
        {
            // Ends a classic round, and also any death outside timed mode. XP is granted and the
            // highest mass is shown as the score; a completed mission shows the reward panel
            // instead of GameOver.
            gameState = GameState.MainMenu;
            guiManager.SetMenuUI(true, false);
            guiManager.uiInClassicMode.SetActive(false);
            xpManager.CalculateXPtoAdd(myPlayer.isDoubleXP);
            guiManager.yourScore.text = myPlayer.highestMass.ToString();
            AnalyticLogManager.ClassicScore(myPlayer.highestMass);

            allPlayers.Remove(myPlayer);
            if (missionCompletedOnThisGame) {
                ShowRewardPanel();
            } else {
                OpenController.instance.GameOver();
            }
            adController.instance.ShowAd();
        }
    }

    private void ShowRewardPanel() {
        guiManager.SetMissionRewardPanel();
    }

    /// <summary>
    /// Reuses the first remaining body part, which Update kept alive; Unity's overloaded null check
    /// returns early if that object was destroyed.
    /// </summary>
    public void RespawnOnTimeMode()
    {
        if(myPlayer.bodyParts[0].transform == null)
        {
            return;
        }
        myPlayer.MyStart(myPlayer.bodyParts[0].transform);
        myPlayer.ResetForTimeMode();
        CheckForBoosts(false);
        allPlayers.Add(myPlayer);
        gameState = GameState.InGame;
    }

    /// <summary>
    /// Keeps at most one collider coroutine per part: any running one is stopped before the new one
    /// is stored and started.
    /// </summary>
    public void SetBodyPartCollider(BodyPart bp, bool open, float time)
    {
        if(bp.colliderCoroutine != null)
        {
            StopCoroutine(bp.colliderCoroutine);
        }
        bp.colliderCoroutine = bp.SetCollider(open, time);
        StartCoroutine(bp.colliderCoroutine);
    }

    /// <summary>
    /// Makes one collider ignore every part of every other player (different id), which lets parts
    /// of different players overlap physically.
    /// </summary>
    public void SetIgnoreCollisions(CircleCollider2D bodyCollider, Player bpPlayer)
    {
        if (allPlayers == null || allPlayers.Count <= 0)
            return;

        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player item = allPlayers[i];
            if(item.id == bpPlayer.id || item.bodyParts.Count <= 0)
            {
                continue;
            }
            for (int j = 0; j < item.bodyParts.Count; j++)
            {
                if(item.bodyParts[j].bodyCollider != null)
                Physics2D.IgnoreCollision(bodyCollider, item.bodyParts[j].bodyCollider);
            }
        }
    }

    /// <summary>
    /// Visits each pair of players once (j starts after i) and ignores collisions between all their
    /// part colliders.
    /// </summary>
    private void SetAllIgnoreCollision()
    {
        for (int i = 0; i < allPlayers.Count; i++)
        {
            Player item = allPlayers[i];
            for (int j = i + 1; j < allPlayers.Count; j++)
            {
                Player item2 = allPlayers[j];
                if (item.id == item2.id || item.bodyParts.Count <= 0 || item2.bodyParts.Count <= 0)
                {
                    continue;
                }
                for (int k = 0; k < item.bodyParts.Count; k++)
                {
                    for (int l = 0; l < item2.bodyParts.Count; l++)
                    {
                        if (item.bodyParts[k].bodyCollider != null && item2.bodyParts[l].bodyCollider != null)
                            Physics2D.IgnoreCollision(item.bodyParts[k].bodyCollider, item2.bodyParts[l].bodyCollider);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each mission check compares progress to the target stored by SetupMission; on success it
    /// clears dailyMission and sets the flag PlayerDie reads.
    /// </summary>
    private void MissionEatableCount() {
        if (xpManager.EatableCount >= _missionEatableCount) {
            dailyMission = null;
            missionCompletedOnThisGame = true;
            missionController.MissionCompleted();
        }
    }

    private void MissionKilledEnemyCount() {
        if (xpManager.KillCount >= _missionKilledEnemyCount) {
            Debug.Log("MissionKilledEnemyCount gorev tamam");
            dailyMission = null;
            missionCompletedOnThisGame = true;
            missionController.MissionCompleted();
        }
    }

    private void MissionLifeTime() {
        if (myPlayer.lifeTime >= _missionLifeTime) {
            Debug.Log("MissionLifeTime gorev tamam");
            dailyMission = null;
            missionCompletedOnThisGame = true;
            missionController.MissionCompleted();
        }
    }

    private void MissionScore() {
        if (myPlayer.bodyMass >= _missionScore) {
            Debug.Log("MissionScore gorev tamam");
            dailyMission = null;
            missionCompletedOnThisGame = true;
            missionController.MissionCompleted();
        }
    }

    /// <summary>
    /// A lower rank is better, so the mission succeeds once the rank reaches the target or goes
    /// below it.
    /// </summary>
    private void MissionLeaderboard() {
        if (leaderboardManager.playerRank <= _missionLeaderboard) {
            Debug.Log("MissionLeaderboard gorev tamam");
            dailyMission = null;
            missionCompletedOnThisGame = true;
            missionController.MissionCompleted();
        }
    }


    /// <summary>
    /// Mission targets, written only by SetupMission for the selected type.
    /// </summary>
    private int _missionEatableCount;
    private int _missionKilledEnemyCount;

    private float _missionLifeTime;

    private int _missionScore;

    private int _missionLeaderboard;
    /// <summary>
    /// Reset at each round start; in classic mode it decides between the reward panel and GameOver.
    /// </summary>
    private bool missionCompletedOnThisGame;

    /// <summary>
    /// Maps a mission type to its target field and check delegate; any other type, Null included,
    /// clears the delegate.
    /// </summary>
    private void SetupMission(MissionTypes type, int targetValue) {
        if (type == MissionTypes.EatableCount) {
            _missionEatableCount = targetValue;
            dailyMission = MissionEatableCount;
        } else if (type == MissionTypes.Score) {
            _missionScore = targetValue;
            dailyMission = MissionScore;
        } else if (type == MissionTypes.KillEnemy) {
            _missionKilledEnemyCount = targetValue;
            dailyMission = MissionKilledEnemyCount;
        } else if (type == MissionTypes.Lifetime) {
            _missionLifeTime = targetValue;
            dailyMission = MissionLifeTime;
        } else if (type == MissionTypes.LeaderboardInGame) {
            _missionLeaderboard = targetValue;
            dailyMission = MissionLeaderboard;
        } else {
            dailyMission = null;
        }
    }
}
