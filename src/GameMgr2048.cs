/*
 * Runs a 2048 game on a boardSize by boardSize grid, driven by a state machine stepped once per
 * Update. A drag in WAITING sets currentDir and fires MOVE; MOVING slides and merges tiles,
 * MERGING clears the per-move merge flags, CHECKING rescores the board after a short delay and
 * chooses win, loss or spawn, and SPAWNING adds a tile before returning to WAITING. Board state
 * lives in two structures that must stay in step: tilePositions maps each cell to a tile ID or -1,
 * and spawnedTiles maps each ID to its tile object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ValriTec;

public class GameMgr2048 : MonoBehaviour, IDragHandler {
	public Transform tipUI;
    /// <summary>
    /// Seconds spent in WAITING only, since only OnWaiting adds to it; it drives the clock label
    /// and the tutorial hide.
    /// </summary>
    public float currentGameTime;
    public GameObject tilePrefab;
    public float tileWidth;
    public float tileHeight;

    public static GameMgr2048 instance;

    public int boardSize = 4;
    public int dragGap = 50;
    
    /// <summary>
    /// Counted up in Start to boardSize squared, 16 for a 4 by 4 board; compared with
    /// spawnedTiles.Count to tell whether free cells remain.
    /// </summary>
    public int totalCells = 0;

    private float totalScore = 0;
    private bool removedTutorial = false;

    private MoveDir currentDir = MoveDir.NONE;
    private int currentTileID = 1;
    /// <summary>
    /// Indexed [column, row]; -1 marks an empty cell and any positive value is a key into
    /// spawnedTiles, so the &gt; 0 tests below mean occupied.
    /// </summary>
    private int[,] tilePositions;
    private float biggestScore = 0;

    private Dictionary<int, GameObject> spawnedTiles;

    private ValriTec.StateMachine stateMachine;

    /// <summary>
    /// Shared delay in seconds, set to 0.15 by WAITING and MOVING and counted down by CHECKING and
    /// SPAWNING before they act.
    /// </summary>
    private float timer = 0;
    /// <summary>
    /// Number of tiles whose column or row changed in the last OnMoving; OnSpawning reads it.
    /// </summary>
    private int totalMoved;

    private Text _labelCurrentScore;
    private Text _labelBestScore;
    
    private Text _labelTime;

    public GameObject GameOverPanel;

    void Awake()
    {
        instance = this;
		tipUI.gameObject.SetActive(false);
        // Labels are found by object name, so objects with these names must exist when Awake runs.
        _labelCurrentScore = GameObject.Find("CurrentScoreLabel").GetComponent<UnityEngine.UI.Text>();
        _labelBestScore = GameObject.Find("BestScoreLabel").GetComponent<UnityEngine.UI.Text>();
        _labelTime = GameObject.Find("TimeLabel").GetComponent<Text>();
        
    }

    void Start() {
        currentTileID = 1;
        tilePositions = new int[boardSize, boardSize];
        spawnedTiles = new Dictionary<int, GameObject>();
        for (int i = 0; i < tilePositions.GetLength(0); i++) {
            for (int j = 0; j < tilePositions.GetLength(1); j++) {
                tilePositions[i, j] = -1;
                totalCells++;
            }
        }

        // state machine
        stateMachine = new ValriTec.StateMachine();
        // The WIN and LOSE transitions also carry OnWinIn and OnGameOverIn as callbacks; every
        // other transition has only its trigger.
        stateMachine.CreateState(GameManagerState.STARTING, OnStarting);
        stateMachine.CreateState(GameManagerState.WAITING, OnWaiting);
        stateMachine.CreateState(GameManagerState.MOVING, OnMoving);
        stateMachine.CreateState(GameManagerState.MERGING, OnMerging);
        stateMachine.CreateState(GameManagerState.SPAWNING, OnSpawning);
        stateMachine.CreateState(GameManagerState.CHECKING, OnChecking);
        stateMachine.CreateState(GameManagerState.WIN, OnWin);
        stateMachine.CreateState(GameManagerState.GAMEOVER, OnGameOver);

        stateMachine.CreateTransition(GameManagerState.STARTING, GameManagerState.WAITING, GameManagerStateTran.DONE);
        stateMachine.CreateTransition(GameManagerState.WAITING, GameManagerState.MOVING, GameManagerStateTran.MOVE);
        stateMachine.CreateTransition(GameManagerState.MOVING, GameManagerState.MERGING, GameManagerStateTran.DONE);
        stateMachine.CreateTransition(GameManagerState.MERGING, GameManagerState.CHECKING, GameManagerStateTran.DONE);
        stateMachine.CreateTransition(GameManagerState.CHECKING, GameManagerState.SPAWNING, GameManagerStateTran.SPAWN);
        stateMachine.CreateTransition(GameManagerState.CHECKING, GameManagerState.WIN, GameManagerStateTran.WIN, OnWinIn);
        stateMachine.CreateTransition(GameManagerState.CHECKING, GameManagerState.GAMEOVER, GameManagerStateTran.LOSE, OnGameOverIn);
        stateMachine.CreateTransition(GameManagerState.SPAWNING, GameManagerState.WAITING, GameManagerStateTran.DONE);

        stateMachine.SetCurrentState(GameManagerState.STARTING);

        PlayerState.Instance.AddScore(0, 0);
        if (PlayerState.Instance.data.scores.Count > 0)
        {
            _labelBestScore.text = PlayerState.Instance.data.scores[0].amount.ToString();
        }
        // On a relive the score starts from the saved ReliveData value instead of 0.
        if(ReliveData.isGame2048Relive)
        {
            totalScore = ReliveData.game2048Score;
            _labelCurrentScore.text = totalScore.ToString();
        }
	}

    public int GetNewID() {
        // Post-increment, so IDs start at 1 and never collide with the -1 empty marker.
        return currentTileID++;
    }
    //创造一个新的点
    public GameObject CreateNewTile() {
        // Roll under 0.01 gives 8 (1%), from 0.01 to 0.15 gives 4 (14%), otherwise 2 (85%).
        int newAmount = 2;
        float roll = UnityEngine.Random.value;
        if (roll < 0.01f) {
            newAmount = 8;
        } else if (roll < 0.15f) {
            newAmount = 4;
        }

        int tilePosX = -1;
        int tilePosY = -1;
        // A full board returns null before any cell is scanned.
        if (totalCells - spawnedTiles.Count <= 0) {
            return null;
        }
        // is the random x,y free?
        int newSpawnSlot = UnityEngine.Random.Range(0, totalCells - spawnedTiles.Count);
        for (int i = 0; i < tilePositions.GetLength(0); i++) {
            for (int j = 0; j < tilePositions.GetLength(1); j++) {
                if (tilePositions[i, j] == -1) {
                    newSpawnSlot--;
                    if (newSpawnSlot < 0) {
                        tilePosX = j;
                        tilePosY = i;
                        break;
                    }
                }
            }
            if (tilePosX >= 0 && tilePosY >= 0) {
                break;
            }
        }

        // we have a new position
        //克隆一个新点
        GameObject tileInstance = Instantiate(tilePrefab, new Vector3(tilePosY * tileWidth, 0, tilePosX * tileWidth), Quaternion.identity);
        int newID = GetNewID();
        tilePositions[tilePosY, tilePosX] = newID; // it's finally here!
        spawnedTiles.Add(newID, tileInstance);

        TileBehavior tileInstBehavior = tileInstance.GetComponent<TileBehavior>();
        tileInstBehavior.currentCol = tilePosY;
        tileInstBehavior.tileID = newID;
        tileInstBehavior.currentRow = tilePosX;
        tileInstBehavior.tileAmount = newAmount;
        return tileInstance;
    }

    void Update() {
        stateMachine.Update();
        UpdateGUI();
		// W and L call the win and game-over handlers directly, without passing through CHECKING.
		if(Input.GetKeyDown(KeyCode.W))
		{
            OnWinIn();
        }else if(Input.GetKeyDown(KeyCode.L))
		{
            OnGameOverIn();
        }
    }
    public void SaveTotalScore() 
    {
        ReliveData.game2048Score = totalScore;
    }
    void UpdateGUI() {
        // score
		_labelCurrentScore.text = totalScore.ToString();

        //tutorial
        if (currentGameTime >= 8 && !removedTutorial)
        {
            GameObject.Find("Tutorial").GetComponent<ValriTec.UIScreenDisplay>().Hide();
            removedTutorial = true;
        }

        // 125.7 seconds shows as 02:05.
        _labelTime.text = string.Format("{0:00}:{1:00}", Mathf.Floor(currentGameTime / 60), Mathf.Floor(currentGameTime % 60));
    }

    #region events
    void OnLeft() {
        currentDir = MoveDir.LEFT;
        this.stateMachine.ProcessTriggerEvent( GameManagerStateTran.MOVE);
    }
    void OnRight() {
        currentDir = MoveDir.RIGHT;
        this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.MOVE);
    }
    void OnUp() {
        currentDir = MoveDir.UP;
        this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.MOVE);
    }
    void OnDown() {
        currentDir = MoveDir.DOWN;
        this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.MOVE);
    }

	public void OnDrag(PointerEventData eventData) 
	{
        // Input counts only in WAITING, so drags during a move are dropped. delta is this event's
        // pointer movement, so a swipe must exceed dragGap within one drag event; if both axes
        // pass it, each matching handler runs and the last one sets currentDir.
        if (stateMachine.CurrentState.name == GameManagerState.WAITING.ToString())
        {
			if (eventData.delta.x < -dragGap) {
				OnLeft();
			}
			if (eventData.delta.y < -dragGap) {
				OnDown();
			}
			if (eventData.delta.x > dragGap) {
				OnRight();
			}
			if (eventData.delta.y > dragGap) {
				OnUp();
			}
		}
	}
    #endregion
    TileBehavior GetTile(int col, int row) {
        // An empty cell would look up key -1, which the dictionary indexer rejects with an
        // exception, so callers pass only occupied cells.
        return spawnedTiles[tilePositions[col, row]].GetComponent<TileBehavior>();
    }

    #region state machine
    void OnStarting()
    {
        //游戏初始化
        //创建随机出现的点
        SDKConroller.Instance.RecordEventCnt(DefineSdkEvent.PassLevel_PuzzleNum);
		// Two starting tiles, then DONE moves to WAITING.
		CreateNewTile ();
		CreateNewTile ();
        this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.DONE);
    }
    void OnWaiting(){
        timer = 0.15f;
        currentGameTime += Time.deltaTime;
    }
    void OnSpawning() {
        timer -= Time.deltaTime;
        if (timer < 0) {
            // If nothing moved, no tile spawns. CHECKING routes a full board here only after a move
            // that moved nothing, so CreateNewTile should not return null here.
            if (totalMoved > 0) {
                // After a move, DONE fires only once CreateNewTile succeeds, and timer is re-armed
                // for the next cycle.
                if (CreateNewTile() != null) {
                    timer = 0.15f;
                    this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.DONE);
                }
            }
            else
            {
                this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.DONE);
            }
        }
    }
    void UpdateAchievements(float value)
    {
        // Keeps the largest tile value seen so far in biggestScore.
        if (value > biggestScore) {
            biggestScore = value;
        }
    }

    void OnChecking(){
        timer -= Time.deltaTime;
        if (timer < 0) {
			// totalScore is rebuilt on each check from the relive base or 0 plus every tile's
			// value: a base of 100 with tiles 4, 2 and 2 gives 108.
			if (ReliveData.isGame2048Relive) 
			{
				totalScore = ReliveData.game2048Score;
			}else
			{
				totalScore = 0;
			}
            foreach (GameObject go in spawnedTiles.Values) {
                totalScore += go.GetComponent<TileBehavior>().tileAmount;
                UpdateAchievements(go.GetComponent<TileBehavior>().tileAmount);
                // Any tile reaching 2048 wins at once, before the full-board test.
                if (go.GetComponent<TileBehavior>().tileAmount >= 2048) {
                    this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.WIN);
                    return;
                }
            }
            // A full board ends the game only when no two neighbouring tiles can merge.
            if (spawnedTiles.Count < totalCells || CanMerge()) {
                this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.SPAWN);
            }
            else {
                this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.LOSE);
            }
        }
		
        // Runs on every CHECKING frame, the delay frames included, clearing the direction of the
        // last move.
        currentDir = MoveDir.NONE;
    }
    /// <summary>
    /// Compares each cell with its neighbour in the next column and next row, which covers every
    /// adjacent pair once.
    /// </summary>
    bool CanMerge() {
        for (int i = 0; i < tilePositions.GetLength(0); i++) {
            for (int j = 0; j < tilePositions.GetLength(1); j++) {
                if (i + 1 < tilePositions.GetLength(0) && GetTile(i, j).tileAmount == GetTile(i + 1, j).tileAmount) {
                    return true;
                }
                if (j + 1 < tilePositions.GetLength(1) && GetTile(i, j).tileAmount == GetTile(i, j + 1).tileAmount) {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Transition callback for CHECKING to WIN: records totalScore, shows the win panel and
    /// requests a banner and an interstitial.
    /// </summary>
    void OnWinIn()
    {
        //显示获胜面板
		PlayerState.Instance.AddScore(0, totalScore);
		GameObject.Find("WinPanel").GetComponent<ValriTec.UIScreenDisplay>().Show();
        Debug.Log("游戏胜利");
        SDKManager.Instance.ShowBanner("0");
        SDKManager.Instance.ShowInters();
    }
    void OnWin(){
    }
    /// <summary>
    /// Transition callback for CHECKING to GAMEOVER; same score recording and ad requests as a win.
    /// </summary>
    void OnGameOverIn()
    {
        Debug.Log("游戏结束");
		PlayerState.Instance.AddScore(0, totalScore);
        GameOverPanel.GetComponent<ValriTec.UIScreenDisplay>().Show();

        SDKManager.Instance.ShowBanner("0");
        SDKManager.Instance.ShowInters();
    }
    void OnGameOver(){
        
    }
    /// <summary>
    /// aid is the stationary tile and bid the moving one. The moving tile survives, is marked
    /// hasMerged and upgraded; the stationary one leaves spawnedTiles at once and is destroyed 0.1
    /// s later, and OnMoving then writes bid's ID into the cell aid held.
    /// </summary>
    void MergeTile(int aid, int bid) {
        GameObject a = spawnedTiles[aid];
        GameObject b = spawnedTiles[bid];
        if (!a.GetComponent<TileBehavior>().hasMerged) {
            b.GetComponent<TileBehavior>().hasMerged = true;
            b.GetComponent<TileBehavior>().UpgradeTile();
            spawnedTiles.Remove(aid);
            Destroy(a.gameObject, 0.1f);
        }
    }
    /// <summary>
    /// Merging itself happens in OnMoving; this state only clears hasMerged on every tile so they
    /// can merge again on the next move.
    /// </summary>
    void OnMerging(){
        
        for(int j = 0; j < tilePositions.GetLength(1); j++) {
            for (int i = 0; i < tilePositions.GetLength(0); i++) {
                if (tilePositions[i, j] > 0) {
                    GetTile(i, j).hasMerged = false;
                }
            }
        }
        this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.DONE);
    }
    /// <summary>
    /// Each direction scans the cells nearest the target edge first, so a tile slides only after
    /// those ahead of it have settled. For each tile, k walks toward the edge while last tracks the
    /// farthest reachable cell. A blocking tile of another value, or one merged this move, stops it
    /// one cell short; an equal unmerged tile is merged and its cell taken. Moving left on 2 2 4 -,
    /// the second 2 merges into column 0, then the 4 stops at column 1 because that tile has
    /// hasMerged set.
    /// </summary>
    void OnMoving(){
        totalMoved = 0;
        if (currentDir == MoveDir.LEFT) {
            for(int j = 0; j < tilePositions.GetLength(1); j++) {
				for (int i = 0; i < tilePositions.GetLength(0); i++) {
                    if (tilePositions[i, j] > 0) {
						int last = i;
                        for (int k = i - 1; k >= 0; k--)
                        {
                            last = k;
                            if (tilePositions[k, j] > 0) {
                                // The else branch always merges: the condition has already ruled
                                // out a merged target, so MergeTile's own hasMerged check passes.
                                if (GetTile(k, j).tileAmount!=GetTile(i, j).tileAmount || GetTile(k,j).hasMerged) {
                                    last = k + 1;
                                    break;
                                }
                                else {
                                    MergeTile(GetTile(k, j).tileID, GetTile(i, j).tileID);
                                    break;
                                }
                            }
                        }
						int newID = tilePositions[i, j];
                        tilePositions[i, j] = -1;
						tilePositions[last, j] = newID;
						// Compared before currentCol is updated, so a tile counts as moved only
						// when its column changed; a merge always counts because the target cell
						// differs.
						if (spawnedTiles[tilePositions[last, j]].GetComponent<TileBehavior>().currentCol != last) {
							totalMoved++;
						}
                        spawnedTiles[tilePositions[last, j]].GetComponent<TileBehavior>().currentCol = last;
						spawnedTiles[tilePositions[last, j]].GetComponent<TileBehavior>().MoveTo(
							last * tileWidth, j * tileWidth);
                    }
                }
            }
        }
        // Mirror of LEFT: tiles move toward the last column, so the scan starts there and a
        // blocked tile stops at k - 1.
        if (currentDir == MoveDir.RIGHT) {
            for(int j = 0; j < tilePositions.GetLength(1); j++) {
				for (int i = tilePositions.GetLength(0) - 1; i >= 0; i--) {
                    if (tilePositions[i, j] > 0) {
                        int last = i;
                        for (int k = i + 1; k < tilePositions.GetLength(0); k++)
                        {
                            last = k;
                            if (tilePositions[k, j] > 0) {
                                if (GetTile(k, j).tileAmount != GetTile(i, j).tileAmount || GetTile(k, j).hasMerged) {
									last = k - 1;
									break;
								}else {
									MergeTile(GetTile(k, j).tileID,GetTile(i, j).tileID);
									break;
								}
                            }
                        }
						int newID = tilePositions[i, j];
                        tilePositions[i, j] = -1;
						tilePositions[last, j] = newID;
						if (spawnedTiles[tilePositions[last, j]].GetComponent<TileBehavior>().currentCol != last) {
							totalMoved++;
						}
                        spawnedTiles[tilePositions[last, j]].GetComponent<TileBehavior>().currentCol = last;
						spawnedTiles[tilePositions[last, j]].GetComponent<TileBehavior>().MoveTo(
							last * tileWidth, j * tileWidth);
                    }
                }
            }
        }
		// Vertical moves index as [j, i], with j the column and i the row; DOWN slides toward row
		// 0 and tracks currentRow instead of currentCol.
		if (currentDir == MoveDir.DOWN) {
			for(int j = 0; j < tilePositions.GetLength(0); j++) {
                for (int i = 0; i < tilePositions.GetLength(1); i++) {
                    if (tilePositions[j, i] > 0) {
                        int last = i;
                        for (int k = i - 1; k >= 0; k--)
                        {
                            last = k;
                            if (tilePositions[j, k] > 0) {
                                if (GetTile(j, k).tileAmount != GetTile(j, i).tileAmount || GetTile(j, k).hasMerged) {
                                    last = k + 1;
                                    break;
                                }else {
                                    MergeTile(GetTile(j, k).tileID, GetTile(j,i).tileID);
                                    break;
                                }
                            }
                        }
						int newID = tilePositions[j, i];
                        tilePositions[j, i] = -1;
                        tilePositions[j, last] = newID;
						if (spawnedTiles[tilePositions[j, last]].GetComponent<TileBehavior>().currentRow != last) {
							totalMoved++;
						}
						spawnedTiles[tilePositions[j, last]].GetComponent<TileBehavior>().currentRow = last;
						spawnedTiles[tilePositions[j, last]].GetComponent<TileBehavior>().MoveTo(
							j * tileWidth, last * tileWidth);
                    }
                }
            }
        }
        // Slides toward the last row, scanning from that row downward so the tiles nearest it
        // settle first.
        if (currentDir == MoveDir.UP) {
            for(int j = 0; j < tilePositions.GetLength(0); j++) {
				for (int i =  tilePositions.GetLength(1) - 1; i >= 0; i--) {
                    if (tilePositions[j, i] > 0) {
                        int last = i;
						for (int k = i + 1; k < tilePositions.GetLength(1); k++)
                        {
                            last = k;
                            if (tilePositions[j, k] > 0) {
                                if (GetTile(j, k).tileAmount != GetTile(j, i).tileAmount || GetTile(j, k).hasMerged) {
                                    last = k - 1;
                                    break;
                                }else {
                                    MergeTile((GetTile(j, k).tileID), GetTile(j, i).tileID);
                                    break;
                                }
                            }
                        }
						int newID = tilePositions[j, i];
                        tilePositions[j, i] = -1; 
                        tilePositions[j, last] = newID;
						if (spawnedTiles[tilePositions[j, last]].GetComponent<TileBehavior>().currentRow != last) {
							totalMoved++;
						}
						spawnedTiles[tilePositions[j, last]].GetComponent<TileBehavior>().currentRow = last;
						spawnedTiles[tilePositions[j, last]].GetComponent<TileBehavior>().MoveTo(
							j * tileWidth, last * tileWidth);
                    }
                }
            }
        }
        // Arms the 0.15 s delay that CHECKING counts down before it scores the board.
        timer = 0.15f;
        this.stateMachine.ProcessTriggerEvent(GameManagerStateTran.DONE);
        
    }
    #endregion

    void PrintBoard() {
    }

    public void OnBackHomeBtnClick() 
    {
        // Clears the relive score and flag so the next game starts from 0, then loads the Hall
        // scene.
        ReliveData.game2048Score = 0;
        ReliveData.isGame2048Relive = false;
        SceneMgr.Instance.LoadSceneAsync(E_SceneType.Hall, true);
        Debug.Log("OnBackHomeBtnClick");
        SDKManager.Instance.ShowBanner("0");
        SDKManager.Instance.ShowInters();
    }
}
