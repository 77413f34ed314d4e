/*
 * Runs a 10 by 10 tile-popping board. It deals or restores stars, finds groups of the same type by
 * flood fill over the four neighbours of each cell, removes a tapped group, drops the remaining
 * stars down and shifts emptied columns left, then checks whether any move is left. Each cell is
 * keyed by column * 10000 + row in a lookup that holds every cell, with null for an empty one,
 * while ListStars holds only the live stars, so the two must change together. After each removal
 * or shuffle, a delayed callback either saves and unpauses, or starts the bonus coroutine, which
 * clears the board and then advances, shows a screen or fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;
using SeldeNex;
using Random = UnityEngine.Random;

namespace MiniGamesStar
{
    /// <summary>
    /// 比赛管理器
    /// </summary>
    public class MatchMgr : SingletonMono<MatchMgr>
    {
        /// <summary>
        /// Live stars only, in no board order after a shuffle or removal; the hint and game-over
        /// scans walk this list, so its order only decides which group is found first.
        /// </summary>
        public List<StarItem> ListStars = new List<StarItem>(100);
        /// <summary>
        /// Lookup from point (column * 10000 + row) to star, with null for an empty cell; every
        /// cell of a dealt board has a key, and FindItemByPoint logs an error for a missing key.
        /// </summary>
        private Dictionary<int, StarItem> _dicStars = new Dictionary<int, StarItem>(100);
        /// <summary>
        /// Stars currently lit by the hint, kept so ClearHint can switch each one off again.
        /// </summary>
        private List<StarItem> _listSuggestStar = new List<StarItem>(20);
        /// <summary>
        /// Group picked for removal; RemoveSelectedStars consumes it and clears it at the end.
        /// </summary>
        public List<StarItem> Friends = new List<StarItem>(100);

        private SaveStarScene _saveFile;
        /// <summary>
        /// Save layout: index column * 10 + row holds the star type as an int, or -1 for an empty
        /// cell; after a load it is the very array the save object holds.
        /// </summary>
        private int[] ArrStarsType;

        private const string SaveDataName = "StarListData";

        public static Vector3 FlyScoreEndPoint { get; set; }

        /// <summary>
        /// Static, so other classes can read it; set by DoGameOver and cleared by ResetData, and it
        /// blocks touch, hints and tools.
        /// </summary>
        public static bool IsGameOver;
        /// <summary>
        /// Static pause flag raised while boards are dealt, groups removed or the bonus runs; it
        /// blocks touch, hints and tools until a delayed callback lowers it.
        /// </summary>
        public static bool IsPauseMatch;

        private bool _isShuffling;
        private bool _isSuggestedMatch;
        private bool _isChangingColor;
        private bool _isHammering;

        private ChangeColor _changeColor;
        private Hammer _hammer;

        public bool IsHammering
        {
            get { return _isHammering; }
        }

        public bool IsChangingColor
        {
            get { return _isChangingColor; }
        }

        private float _hintWaitTime;

        /// <summary>
        /// Seconds of idle time before a hint; OnUpdate counts it only while CanSuggest holds.
        /// </summary>
        private const float _timeBetweenMatchSuggestions = 5f; //提示间隔时间

        private Transform _cachedStarRootTrans;

        /// <summary>
        /// Finds the StarRoot child once and caches it; every star is parented under it, so hiding
        /// it hides the whole board.
        /// </summary>
        private Transform cachedStarRootTrans
        {
            get
            {
                if (_cachedStarRootTrans == null)
                {
                    _cachedStarRootTrans = transform.Find("StarRoot").transform;
                }

                return _cachedStarRootTrans;
            }
        }

        /// <summary>
        /// True while any of the three tools is in progress.
        /// </summary>
        public bool IsUsingItem
        {
            get { return _isShuffling || _isChangingColor || _isHammering; }
        }

        /// <summary>
        /// Same gate as CanTouch plus no hint already on screen, so the idle timer stops once a
        /// hint shows and restarts only after ClearHint.
        /// </summary>
        private bool CanSuggest
        {
            get
            {
                return !IsGameOver &&
                       !IsPauseMatch &&
                       TouchMgr.IsCanTouch &&
                       !_isSuggestedMatch && !_isShuffling;
            }
        }

        private bool CanTouch
        {
            get
            {
                return !IsGameOver &&
                       !IsPauseMatch &&
                       TouchMgr.IsCanTouch &&
                       !_isShuffling;
            }
        }

        /// <summary>
        /// CanShuffle, CanChangeColor and CanHammer each test exactly the same four conditions as
        /// CanTouch.
        /// </summary>
        public bool CanShuffle
        {
            get
            {
                return !IsGameOver &&
                       !IsPauseMatch &&
                       TouchMgr.IsCanTouch &&
                       !_isShuffling;
            }
        }

        public bool CanChangeColor
        {
            get
            {
                return !IsGameOver &&
                       !IsPauseMatch &&
                       TouchMgr.IsCanTouch &&
                       !_isShuffling;
            }
        }

        public bool CanHammer
        {
            get
            {
                return !IsGameOver &&
                       !IsPauseMatch &&
                       TouchMgr.IsCanTouch &&
                       !_isShuffling;
            }
        }

        /// <summary>
        /// Set when a loaded board was empty but its target was met, so CreateStars must discard it
        /// and deal a new one even though HasGame is true.
        /// </summary>
        private bool _needHasGameCreateStar;

        /// <summary>
        /// Star targeted by the recolour tool; ChangeStarColor acts on it, so it must be set first.
        /// </summary>
        private StarItem _starNeedChangeColor;

        /// <summary>
        /// Star targeted by the hammer; a second tap on this same star confirms the strike.
        /// </summary>
        private StarItem _starNeedHammer;

        #region 重载方法

        public override void Init()
        {
            // 100 slots, one per cell of the 10 by 10 board.
            ArrStarsType = new int[100];
        }

        protected override void OnStart()
        {
            // Attaches the tool behaviours to existing child objects and hides them until a tool
            // is used; ClearChangeColor and ClearHammer call into these components, so ResetData
            // needs this to have run.
            GameObject goChangeColor = transform.Find("StarRoot/ChangeColor").gameObject;
            _changeColor = goChangeColor.AddComponent<ChangeColor>();
            _changeColor.Init();
            goChangeColor.SetActive(false);

            GameObject goHammer = transform.Find("StarRoot/Hammer").gameObject;
            _hammer = goHammer.AddComponent<Hammer>();
            goHammer.SetActive(false);
        }

        protected override void OnClear()
        {
            // Only empties the collections; the star objects are not handed back here.
            ListStars.Clear();
            _dicStars.Clear();
            _listSuggestStar.Clear();
        }

        protected override void OnUpdate()
        {
            // Touch input is polled only through this update, so any condition that fails CanTouch
            // freezes input.
            if (TouchMgr.Instance != null && CanTouch)
            {
                TouchMgr.Instance.OnUpdate();
            }

            // The timer resets whenever a hint is not allowed, so five uninterrupted seconds are
            // needed; a removal, which pauses the match, restarts the count.
            if (CanSuggest)
            {
                _hintWaitTime += Time.deltaTime;
                if (_hintWaitTime >= _timeBetweenMatchSuggestions)
                {
                    _hintWaitTime = 0;
                    HighlightFirstMatch();
                }
            }
            else
            {
                _hintWaitTime = 0;
            }
        }

        #endregion

        #region 数据存储

        /// <summary>
        /// 保存存档
        /// </summary>
        public void SaveFile()
        {
            // Every slot is reset to -1 first, so cells emptied since the last save are stored as
            // empty; ClearFile also sets HasGame to false on the way.
            ClearFile();
            for (int i = 0; i < ListStars.Count; i++)
            {
                if (ListStars[i] != null)
                    ArrStarsType[ListStars[i].PointX * 10 + ListStars[i].PointY] = (int) ListStars[i].ItemType;
            }

            // The save object is created once and wraps ArrStarsType directly, so later saves
            // write the refilled array without reassigning it.
            if (_saveFile == null)
            {
                _saveFile = new SaveStarScene();
                _saveFile.ArrStarsType = ArrStarsType;
            }

            SaveMgr.SaveFile(E_SaveType.StarScece, _saveFile);
        }

        /// <summary>
        /// 清理存档
        /// </summary>
        public void ClearFile(bool isSaveFile = false)
        {
            // Marks all 100 cells empty in the shared array.
            for (int i = 0; i < 100; i++)
            {
                ArrStarsType[i] = -1;
            }

            ModuleStar.Instance.HasGame = false;

            // With isSaveFile true the all-empty board is written out, which a later LoadFromFile
            // reads as no game in progress.
            if (isSaveFile)
                SaveMgr.SaveFile(E_SaveType.StarScece, _saveFile);
        }

        /// <summary>
        /// 从存档读档
        /// </summary>
        public void LoadFromFile()
        {
            _needHasGameCreateStar = false;

            // Both collections are emptied before refilling because the lookup uses Add, which
            // throws on a key already present.
            ListStars.Clear();
            _dicStars.Clear();

            bool hasGame = false;

            try
            {
                _saveFile = SaveMgr.LoadFile<SaveStarScene>(E_SaveType.StarScece);

                // With no save or no array, nothing is loaded and hasGame stays false.
                if (_saveFile != null && _saveFile.ArrStarsType != null)
                {
                    ArrStarsType = _saveFile.ArrStarsType;

                    StarItem item = null;
                    int id = 0;
                    int point = 0;
                    for (int i = 0; i < 10; i++)
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            id = i * 10 + j;
                            // Converts the save index to a board point: index 37 (i = 3, j = 7)
                            // becomes 30007.
                            point = i * 10000 + j;
                            if (ArrStarsType[id] != -1)
                            {
                                item = ModuleStar.Instance.GetStarItem((E_StarType) ArrStarsType[id]);
                                item.transform.SetParent(cachedStarRootTrans);
                                item.Point = point;
                                ListStars.Add(item);
                                _dicStars.Add(item.Point, item);

                                hasGame = true;
                            }
                            else
                            {
                                // Empty cells still get a null key so neighbour lookups find them
                                // without logging an error.
                                _dicStars.Add(point, null);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception mid-load is logged and leaves the board partly built; HasGame is
                // then decided from whatever was read before it.
                DebugUtil.Error(e.ToString());
            }

            // An empty saved board with the target already reached means the level was cleared
            // before the save. Advance the level here and mark that a fresh board must be dealt on
            // the next CreateStars.
            if (!hasGame && ModuleStar.Instance.TargetScore <= ModuleStar.Instance.Score)
            {
                hasGame = true;

                _needHasGameCreateStar = true;
                ModuleStar.Instance.Level++;
                ModuleStar.Instance.LevelBeginScore = ModuleStar.Instance.Score;
            }

            ModuleStar.Instance.HasGame = hasGame;
        }

        /// <summary>
        /// 显示还是隐藏星星
        /// </summary>
        /// <param name="show"></param>
        public void ShowOrHideStar(bool show)
        {
            cachedStarRootTrans.gameObject.SetActive(show);
        }

        #endregion

        #region 创建和重置数据

        /// <summary>
        /// 重置比赛所需数据
        /// </summary> 
        private void ResetData()
        {
            // A board that will be reused keeps its stars; otherwise every star is handed back
            // through RemoveStarItem and both collections emptied so CreateNewStar can Add fresh
            // keys.
            if (!ModuleStar.Instance.HasGame || _needHasGameCreateStar)
            {
                for (int i = 0; i < ListStars.Count; i++)
                {
                    ModuleStar.Instance.RemoveStarItem(ListStars[i]);
                }

                ListStars.Clear();
                _dicStars.Clear();
            }

            // Hint and tool state is cleared on both paths, so no highlight or tool target
            // survives into the next board.
            ClearHint();
            ClearChangeColor();
            ClearHammer();

            _isShuffling = false;

            IsGameOver = false;
            ModuleStar.Instance.HasShowPassLevel = false;

            TouchMgr.Instance.Reset();
        }

        /// <summary>
        /// 清除提示
        /// </summary>
        public void ClearHint()
        {
            _isSuggestedMatch = false;
            _hintWaitTime = 0;

            if (_listSuggestStar.Count > 0)
            {
                for (int n = 0; n < _listSuggestStar.Count; n++)
                {
                    _listSuggestStar[n].ShowHint(false);
                }

                _listSuggestStar.Clear();
            }
        }

        /// <summary>
        /// 提示
        /// </summary>
        private void HighlightFirstMatch()
        {
            // The first star in ListStars order with at least one same-type neighbour seeds the
            // hint; if none qualifies nothing is shown and the timer just restarts.
            StarItem firstFindStar = null;
            //找到第一个有相同小猫的格子
            for (int i = 0; i < ListStars.Count; i++)
            {
                if (FindOneLength(ListStars[i]).Count > 0)
                {
                    firstFindStar = ListStars[i];
                    break;
                }
            }

            if (firstFindStar != null)
            {
                //显示第一个有相同小猫的格子
                ClearHint();

                // GetFriends collects the seed too, since the flood fill reaches it back from a
                // neighbour.
                GetFriends(firstFindStar, _listSuggestStar);

                _isSuggestedMatch = true;
                for (int n = 0; n < _listSuggestStar.Count; n++)
                {
                    _listSuggestStar[n].ShowHint(true);
                }
            }
        }


        /// <summary>
        /// 是否可以重排
        /// </summary>
        public bool IsCanShuffleStar()
        {
            if (!CanShuffle)
            {
                return false;
            }

            return true;
        }

        public void ShuffleStar()
        {
            if (!CanShuffle)
            {
                return;
            }

            // Set before anything moves so touch, hints and tools stay blocked until the callback
            // 0.3 s later clears it.
            _isShuffling = true;

            ModuleStar.Instance.ItemCntShuffle--;
            UIGame.Instance.ShowItemCnt();

            // Pairs stars off: ListStars[0] swaps with a random other star and both leave the
            // list. Integer Random.Range excludes its upper bound, so the partner index runs 1 to
            // i - 1 and is never the first star. With 5 stars, pairs swap at i = 5 and i = 3, then
            // i = 1 ends the loop and one star keeps its cell.
            int i = ListStars.Count;
            while (i > 1)
            {
                StarItem item = ListStars[0];
                int point = item.Point;
                Vector3 pos = item.transform.localPosition;

                int randomIndex = Random.Range(1, i);
                StarItem swapStar = ListStars[randomIndex];
                int swapStarPoint = swapStar.Point;
                Vector3 posSwap = swapStar.transform.localPosition;

                // The lookup is swapped at once so the rebuild below sees the new arrangement;
                // each star is then handed its partner's point and position to move to.
                _dicStars[point] = swapStar;
                _dicStars[swapStarPoint] = item;

                ListStars.Remove(item);
                ListStars.Remove(swapStar);
                i -= 2;

                item.MoveToPos(swapStarPoint, posSwap);
                swapStar.MoveToPos(point, pos);
            }

            // The loop left at most one unpaired star in the list, so it is rebuilt from the
            // lookup to hold every live star once.
            ListStars.Clear();

            foreach (var pair in _dicStars)
            {
                if (pair.Value != null)
                {
                    ListStars.Add(pair.Value);
                }
            }

            // A shuffle can itself leave no group; the level then ends with no removal time left
            // to wait off, hence BonusScore(0).
            DOTween.Sequence()
                .AppendInterval(0.3f)
                .AppendCallback(() =>
                {
                    _isShuffling = false;

                    if (DoGameOver())
                    {
                        StartCoroutine(BonusScore(0));

                        Instance.ClearFile(true);
                    }
                    else
                    {
                        Instance.SaveFile();
                        IsPauseMatch = false;
                    }
                });
        }

        /// <summary>
        /// 清除换色
        /// </summary>
        private void ClearChangeColor()
        {
            // The target's animation is reset before it is dropped, and Show(null) hides the
            // colour menu.
            if (_starNeedChangeColor != null)
            {
                _starNeedChangeColor.ResetChangeColorAnim();
            }

            _changeColor.Show(null);
            _isChangingColor = false;
            _starNeedChangeColor = null;
        }

        /// <summary>
        /// Returns true only when the menu is shown. Picking another star while the menu is open
        /// moves it there, resetting the old target's animation first; with no star given, a random
        /// live star is chosen.
        /// </summary>
        public bool ShowChangeColor(bool show, StarItem selectItem = null)
        {
            if (show)
            {
                if (!CanChangeColor)
                {
                    return false;
                }

                if (_starNeedChangeColor != null)
                {
                    _starNeedChangeColor.ResetChangeColorAnim();
                }

                if (selectItem == null)
                {
                    selectItem = ListStars[Random.Range(0, ListStars.Count)];
                }

                _changeColor.Show(selectItem);
                _starNeedChangeColor = selectItem;
                _starNeedChangeColor.PlayChangeColorAnim();
                _isChangingColor = true;

                return true;
            }
            else
            {
                ClearChangeColor();
            }

            return false;
        }

        public int IsTouchOnChangeColorMenu(Vector3 position)
        {
            // Passes on whatever index the colour menu reports for this position.
            return _changeColor.IsTouchOnItem(position);
        }

        /// <summary>
        /// 改变星星的颜色
        /// </summary>
        /// <param name="starType"></param>
        public void ChangeStarColor(E_StarType starType)
        {
            // The counter is never taken below zero here, but the colour is changed even when it
            // was already zero.
            if (ModuleStar.Instance.ItemCntChangeColor > 0)
            {
                ModuleStar.Instance.ItemCntChangeColor--;
            }

            UIGame.Instance.ShowItemCnt();

            // The enum value indexes the default sprite list, so that list's order must follow
            // E_StarType.
            _starNeedChangeColor.SetSprite(ModuleStar.Instance.ListSpriteDefault[(int) starType]);
            _starNeedChangeColor.ItemType = starType;
            // The lit group may no longer match after the colour change, so the hint is dropped
            // and the idle timer restarts.
            ClearHint();
        }

        /// <summary>
        /// A first tap marks a target and returns true; tapping a different star moves the target
        /// there.
        /// </summary>
        public bool ShowHammer(bool isShow, StarItem selectItem = null)
        {
            if (isShow)
            {
                if (!CanHammer)
                {
                    return false;
                }

                //判断是否连续点击锤子方块
                if (selectItem != null && _starNeedHammer == selectItem)
                {
                    // Confirming removes just this one star through the normal removal path, so it
                    // scores as a group of one and the board collapses as usual; touch is disabled
                    // here and restored by the delayed callback in RepairColumn. Returns false
                    // because the hammer is no longer shown.
                    ModuleStar.Instance.ItemCntHammer--;
                    UIGame.Instance.ShowItemCnt();

                    Friends.Clear();
                    Friends.Add(_starNeedHammer);
                    // Position is taken before ClearHammer so the score label appears where the
                    // struck star was.
                    Vector3 touchPos = _starNeedHammer.transform.position;
                    ClearHammer();

                    TouchMgr.IsCanTouch = false;
                    RemoveSelectedStars(touchPos);
                    UIGame.Instance.StopHammerAnim();
                    return false;
                }

                if (_starNeedHammer != null)
                {
                    _starNeedHammer.ResetHammerAnim();
                }

                if (selectItem == null)
                {
                    // With no star given, a random live star becomes the target.
                    selectItem = ListStars[Random.Range(0, ListStars.Count)];
                }

                _hammer.Show(selectItem);
                _starNeedHammer = selectItem;
                _starNeedHammer.PlayHammerAnim();
                _isHammering = true;

                return true;
            }
            else
            {
                ClearHammer();
            }

            return false;
        }

        private void ClearHammer()
        {
            // Resets the target's animation, hides the hammer and forgets the target, so the next
            // tap starts a fresh selection.
            if (_starNeedHammer != null)
            {
                _starNeedHammer.ResetHammerAnim();
            }

            _hammer.Show(null);
            _isHammering = false;
            _starNeedHammer = null;
        }

        /// <summary>
        /// 创建星星
        /// </summary>
        public void CreateStars()
        {
            // Paused first so no input reaches the board while it is reset; the restore branch
            // unpauses at once, the new-board branch leaves it paused.
            IsPauseMatch = true;
            ShowOrHideStar(true);
            ResetData();

            if (ModuleStar.Instance.HasGame && !_needHasGameCreateStar)
            {
                for (int i = 0; i < ListStars.Count; i++)
                {
                    ListStars[i].gameObject.SetActive(true);
                }

                IsPauseMatch = false;
                // Refreshes the score display from the current score for the restored board.
                ModuleStar.Instance.SetScore(ModuleStar.Instance.Score, true);
            }
            else
            {
                // The flag is consumed here so the forced fresh board happens only once.
                _needHasGameCreateStar = false;

                UIGame.Instance.ShowLevelAnim();
            }
        }

        /// <summary>
        /// 创建新的星星
        /// </summary>
        public void CreateNewStar()
        {
            // Expects an empty lookup, as ResetData leaves it on the fresh-board path, since each
            // cell is added with Add.
            int randomType;
            StarItem item;
            for (int i = 0; i < 10; i++) //列
            {
                for (int j = 0; j < 10; j++) //行
                {
                    // Integer Random.Range excludes 5, so only the first five star types, 0 to 4,
                    // are dealt.
                    randomType = Random.Range(0, 5);
                    item = ModuleStar.Instance.GetStarItem((E_StarType) randomType);
                    item.transform.SetParent(cachedStarRootTrans);
                    item.Point = i * 10000 + j;
                    ListStars.Add(item);
                    _dicStars.Add(item.Point, item);
                }
            }

            float maxTime = 0;

            // Within a column each star's Drop receives the summed times returned for the rows
            // below it, so rows fall in order from 0 up; the slowest column decides when play
            // unpauses, plus 0.3 s.
            for (int x = 0; x < 10; x++)
            {
                float dropTimeList = 0;
                for (int y = 0; y < 10; y++)
                {
                    float time = _dicStars[x * 10000 + y].Drop(dropTimeList);
                    dropTimeList += time;
                }

                if (maxTime < dropTimeList)
                {
                    maxTime = dropTimeList;
                }
            }


            DOTween.Sequence()
                .AppendInterval(maxTime + 0.3f)
                .AppendCallback(() =>
                {
                    IsPauseMatch = false;
                    ModuleStar.Instance.SetScore(ModuleStar.Instance.Score, true);
                });

            // The new board is saved at once, before its drop animation ends.
            SaveFile();
        }

        #endregion

        #region 查找相邻数据

        /// <summary>
        /// 获取相邻的相同类型的猫数组
        /// </summary>
        /// <param name="star"></param>
        /// <param name="listFriends"></param>
        /// <returns></returns>
        public void GetFriends(StarItem star, List<StarItem> listFriends)
        {
            // Depth-first flood fill over same-type neighbours, appending to the caller's list;
            // the Contains check stops cells being visited twice. An isolated star leaves the list
            // empty, while a star with a neighbour ends up in its own group.
            List<StarItem> batchStars = FindOneLength(star);
            for (int i = 0; i < batchStars.Count; i++)
            {
                if (star.ItemType == batchStars[i].ItemType && !listFriends.Contains(batchStars[i]))
                {
                    listFriends.Add(batchStars[i]);
                    GetFriends(batchStars[i], listFriends);
                }
            }
        }

        /// <summary>
        /// 获取一格距离范围的的猫数组
        /// </summary>
        public List<StarItem> FindOneLength(StarItem star)
        {
            // Checks left, right, up and down; off-board or empty neighbours come back null and
            // are skipped.
            List<StarItem> batchStars = new List<StarItem>(4);

            int point = star.Point;

            StarItem itemLeft = LeftItem(point);
            if (itemLeft != null && itemLeft.ItemType == star.ItemType)
            {
                batchStars.Add(itemLeft);
            }

            StarItem itemRight = RightItem(point);
            if (itemRight != null && itemRight.ItemType == star.ItemType)
            {
                batchStars.Add(itemRight);
            }

            StarItem itemTop = UpItem(point);
            if (itemTop != null && itemTop.ItemType == star.ItemType)
            {
                batchStars.Add(itemTop);
            }

            StarItem itemBottom = DownItem(point);
            if (itemBottom != null && itemBottom.ItemType == star.ItemType)
            {
                batchStars.Add(itemBottom);
            }

            return batchStars;
        }

        #endregion

        #region 更新星星

        /// <summary>
        /// 清空选中的小猫
        /// </summary>
        /// <param name="touchPos">长按获取的位置</param>
        public void RemoveSelectedStars(Vector3 touchPos)
        {
            // Paused for the whole removal and collapse; the callback in RepairColumn unpauses
            // when moves remain.
            IsPauseMatch = true;
            ScoreMgr.Instance.Reset();

            float waitTimeMax = 0;
            float waitTimeMin = 0;
            int lastScore = 0;
            int sumScore = 0;
            int addScore = 0;

            for (int i = 0; i < Friends.Count; i++)
            {
                // ScoreWithStarNumber is cumulative, so each star's label shows the difference.
                // Example: if it returned 5, 20, 45 for 1, 2, 3 stars, the labels read 5, 15, 25
                // and sumScore ends at 45.
                sumScore = ModuleStar.Instance.ScoreWithStarNumber(i + 1);
                addScore = sumScore - lastScore;
                lastScore = sumScore;

                float time = ScoreMgr.Instance.AddScoreLb(addScore, Friends[i].transform.position);
                if (i == 0)
                {
                    waitTimeMin = time;
                }

                waitTimeMax = Mathf.Max(waitTimeMax, time);
            }

            //第一个加分大家再加
            ScoreMgr.Instance.ShowScoreLb(sumScore, touchPos);
            // The total is added through AddScoreOnly straight away, and AddScore runs once the
            // first label's time has passed, given the label time still remaining.
            ModuleStar.Instance.AddScoreOnly(sumScore);

            DOTween.Sequence()
                .AppendInterval(waitTimeMin)
                .AppendCallback(() => { ModuleStar.Instance.AddScore(waitTimeMax - waitTimeMin); });

            UIGame.Instance.ShowMatchTip(Instance.Friends.Count);

            int wordIndex = ModuleStar.NeedShowWord(Friends.Count);
            if (wordIndex > 0)
            {
                UIGame.Instance.ShowWord(wordIndex);
            }

            // Affected columns, recorded once each; only these are collapsed downward.
            List<int> listRow = new List<int>();
            //删除选中的小猫
            for (int i = 0; i < Friends.Count; i++)
            {
                StarItem item = Friends[i];

                ListStars.Remove(item);
                int point = item.Point;
                // The cell is emptied before collapsing so RepairRow counts it as a gap.
                _dicStars[point] = null;


                item.Remove();

                // Point / 10000 is the column.
                int x = item.Point / 10000;
                if (!listRow.Contains(x))
                {
                    listRow.Add(x);
                }
            }

            float maxTime = 0;
            // Each affected column collapses downward; the longest time among them is kept.
            for (int i = 0; i < listRow.Count; i++)
            {
                maxTime = Mathf.Max(maxTime, RepairRow(listRow[i]));
            }

            // Columns shift left only after every downward move has had its time; waitTimeMax -
            // maxTime hands on the score-label time still left.
            DOTween.Sequence()
                .AppendInterval(maxTime)
                .AppendCallback(() => { RepairColumn(waitTimeMax - maxTime); });

            Friends.Clear();
        }

        /// <summary>
        /// 修复一行
        /// </summary>
        public float RepairRow(int x)
        {
            // Collapses one column downward: walking rows 0 to 9 it counts the gaps so far, and a
            // star above n gaps moves down n rows. Example: rows 1 and 3 emptied, the star at row
            // 2 moves to row 1 and the one at row 4 to row 2. Only the vacated cell is nulled
            // here. Returns the longest move plus 0.3 s.
            float maxTime = 0;

            int needDownCnt = 0;
            for (int i = 0; i < 10; i++)
            {
                int point = x * 10000 + i;
                if (_dicStars[point] == null)
                {
                    needDownCnt++;
                }
                else
                {
                    if (needDownCnt > 0)
                    {
                        int realPoint = i - needDownCnt;
                        int pos = x * 10000 + realPoint;
                        StarItem item = _dicStars[point];
                        _dicStars[point] = null;

                        maxTime = Mathf.Max(item.RunY(pos), maxTime);
                    }
                }
            }

            return maxTime + 0.3f;
        }

        /// <summary>
        /// 修复一列
        /// </summary>
        public void RepairColumn(float waitTimeBonus)
        {
            // Shifts non-empty columns left over fully empty ones: with column 2 emptied, columns
            // 3 to 9 each move left by one. It reads the lookup as it stands when this delayed
            // call runs.
            float maxTime = 0;

            int needLeftCnt = 0;
            for (int i = 0; i < 10; i++)
            {
                bool columnEmpty = true;
                for (int j = 0; j < 10; j++)
                {
                    int point = i * 10000 + j;
                    if (_dicStars[point] != null)
                    {
                        columnEmpty = false;
                    }
                }

                if (columnEmpty)
                {
                    needLeftCnt++;
                }
                else
                {
                    if (needLeftCnt > 0)
                    {
                        for (int j = 0; j < 10; j++)
                        {
                            int point = i * 10000 + j;
                            StarItem item = _dicStars[point];
                            _dicStars[point] = null;

                            if (item != null)
                            {
                                int realPoint = (i - needLeftCnt) * 10000 + j;

                                maxTime = Mathf.Max(maxTime, item.RunX(realPoint));
                            }
                        }
                    }
                }
            }

            // Label time still left after the shift; e.g. waitTimeMax 2.0 s, collapse 0.8 s and
            // shift 0.5 s leave 0.7 s for BonusScore to wait off.
            float bonusWaitTime = waitTimeBonus - maxTime;

            DOTween.Sequence()
                .AppendInterval(maxTime)
                .AppendCallback(() =>
                {
                    if (DoGameOver())
                    {
                        StartCoroutine(BonusScore(bonusWaitTime));

                        // The empty board is stored so a reload does not restore a finished level.
                        Instance.ClearFile(true);
                    }
                    else
                    {
                        Instance.SaveFile();
                        IsPauseMatch = false;
                    }

                    // Touch is re-enabled on both branches. The hammer path disables it before
                    // calling RemoveSelectedStars.
                    TouchMgr.IsCanTouch = true;
                });
        }

        /// <summary>
        /// The game is over when no live star has a same-type neighbour, and an empty board counts;
        /// it sets the static IsGameOver as it returns true.
        /// </summary>
        private bool DoGameOver()
        {
            for (int i = 0; i < ListStars.Count; i++)
            {
                if (FindOneLength(ListStars[i]).Count > 0)
                {
                    return false;
                }
            }

            IsGameOver = true;
            return true;
        }

        /// <summary>
        /// 游戏结束
        /// </summary>
        private IEnumerator BonusScore(float waitTime = 0)
        {
            IsPauseMatch = true;

            // Count of stars left, taken before any are popped, for the bonus tip.
            int leftCnt = ListStars.Count;

            int score = ModuleStar.Instance.BonusScoreWithRetain(0);
            UIGame.Instance.ShowBonusTip(leftCnt, score, false);

            GameObject goRoot = cachedStarRootTrans.gameObject;
            // Flashes the board: hidden on i = 0, 2, 4 and shown on 1 and 3, five steps of 0.2 s,
            // one second in all, each taken off waitTime.
            for (int i = 0; i < 5; i++)
            {
                goRoot.SetActive(i % 2 == 0 ? false : true);
                yield return new WaitForSeconds(0.2f);

                waitTime -= 0.2f;
            }
            
            goRoot.SetActive(true);

            for (int i = 0; i < ListStars.Count; i++)
            {
                // Recomputed after each pop, so after the loop score holds the value for all
                // leftCnt stars removed; with no stars left it keeps the value for zero.
                score = ModuleStar.Instance.BonusScoreWithRetain(i + 1);
                ListStars[i].Remove();

                SoundMgr.PlaySoundByID(SoundDefine.Star_PopStar);

                UIGame.Instance.ShowBonusTip(leftCnt, score, true);

                //如果加分大于0才显示效果
                if (score != 0)
                {
                    // The pause happens only while the bonus is non-zero, so later pops run back
                    // to back.
                    yield return new WaitForSeconds(0.3f);

                    waitTime -= 0.3f;
                }
            }

            // Only a positive bonus is added to the score.
            if (score > 0)
            {
                ModuleStar.Instance.AddScoreOnly(score);
            }

            // Clearing the lookup here leaves no keys at all, so the next board must be dealt
            // through CreateStars and CreateNewStar rather than reused.
            ListStars.Clear();
            _dicStars.Clear();

            // If the removal's score labels outlast the flashes and pops, the rest is waited off
            // here.
            if (waitTime > 0)
            {
                yield return new WaitForSeconds(waitTime);
            }

            if (score > 0)
            {
                UIGame.Instance.MoveBonusTip();
                yield return new WaitForSeconds(2);
            }
            else
            {
                yield return new WaitForSeconds(1);

                UIGame.Instance.UnShowBonusTip();
            }

            // A level reached or beaten waits a second, then ShowJiaYou for the level decides
            // between that screen and going straight to the next level; otherwise the fail screen
            // shows.
            if (ModuleStar.Instance.Score >= ModuleStar.Instance.TargetScore)
            {
                yield return new WaitForSeconds(1);

                if (ModuleStar.ShowJiaYou(ModuleStar.Instance.Level))
                {
                    UIMgr.Instance.ShowUI(E_UIType.Star_JiaYou);
                }
                else
                {
                    NextLevel();
                }
            }
            else
            {
                UIMgr.Instance.ShowUI(E_UIType.Star_Fail);
            }

            //开关插屏
            SDKManager.Instance.ShowInters();
            Debug.Log("BonusScore");
        }

        public void NextLevel()
        {
            // The score at level start is recorded before advancing. When reached from BonusScore
            // the lookup is empty and ClearFile has set HasGame false, so CreateStars deals a
            // fresh board.
            ModuleStar.Instance.LevelBeginScore = ModuleStar.Instance.Score;
            ModuleStar.Instance.Level++;
            CreateStars();
        }

        /// <summary>
        /// 更新星星的位置
        /// </summary>
        /// <param name="star"></param>
        public void UpdatePoint(StarItem star)
        {
            // Overwrites whatever the cell held; the star's previous cell is not cleared here.
            _dicStars[star.Point] = star;
        }

        /// <summary>
        /// 选中后的旋转动画
        /// </summary>
        public void Selected()
        {
            for (int i = 0; i < Friends.Count; i++)
            {
                // Plays Swap on each star of the selected group.
                Friends[i].Swap();
            }
        }

        #endregion

        #region Private Methods

        private int LeftPoint(int x, int y)
        {
            // Neighbour points: left and right step the column (x) by 10000, up and down step the
            // row (y) by 1; -1 marks a step outside 0 to 9.
            if (x - 1 < 0)
            {
                return -1;
            }

            return (x - 1) * 10000 + y;
        }

        private int RightPoint(int x, int y)
        {
            if (x + 1 >= 10)
            {
                return -1;
            }

            return (x + 1) * 10000 + y;
        }

        private int UpPoint(int x, int y)
        {
            if (y + 1 >= 10)
            {
                return -1;
            }

            return x * 10000 + y + 1;
        }

        private int DownPoint(int x, int y)
        {
            if (y - 1 < 0)
            {
                return -1;
            }

            return x * 10000 + y - 1;
        }

        private StarItem FindItemByPoint(int point)
        {
            // Off-board steps return null without touching the lookup.
            if (point < 0)
            {
                return null;
            }
            
            StarItem item = null;
            // A missing key is logged and returns null, as on a lookup emptied by BonusScore.
            if (!_dicStars.TryGetValue(point, out item))
            {
                DebugUtil.Error("没有找到point, point = " + point);
            }

            return item;
        }

        private StarItem LeftItem(int point)
        {
            // Decodes the point: 30007 gives x = 3 and y = 7, so the left neighbour is 20007.
            int x = point / 10000;
            int y = point % 10000;

            int realPoint = LeftPoint(x, y);
            return FindItemByPoint(realPoint);
        }

        private StarItem RightItem(int point)
        {
            int x = point / 10000;
            int y = point % 10000;

            int realPoint = RightPoint(x, y);
            return FindItemByPoint(realPoint);
        }

        private StarItem UpItem(int point)
        {
            int x = point / 10000;
            int y = point % 10000;

            int realPoint = UpPoint(x, y);
            return FindItemByPoint(realPoint);
        }

        private StarItem DownItem(int point)
        {
            int x = point / 10000;
            int y = point % 10000;

            int realPoint = DownPoint(x, y);
            return FindItemByPoint(realPoint);
        }

        #endregion
    }
}
