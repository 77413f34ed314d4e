/*
 * Holds the star-popping game's persisted state (level, scores, coins and the counts of three item
 * kinds) and its scoring and reward formulas, and pools the star blocks and their white selection
 * borders. Most setters write through to ObscuredPrefs (the touch mode uses PlayerPrefs), so Init
 * must run first: it publishes the instance, creates the sprite list that LoadStarItemSprites
 * fills and reloads the saved values. Score changes go through SetScore or AddScoreOnly, which
 * also keep HighScore current, while AddScore and SetScore may open the pass-level screen once per
 * HasShowPassLevel flag. The level-based static helpers give coin costs, coin rewards and bonus
 * items.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using SeldeNex;

namespace MiniGamesStar
{
    /// <summary>
    /// Logic
    /// </summary>
    public class ModuleStar
    {
        /// <summary>
        /// Set by Init, so it is null until Init has run.
        /// </summary>
        public static ModuleStar Instance { get; set; }

        public bool IsTouchTwiceMode;
        /// <summary>
        /// Upper bound that every item-count setter clamps to before storing.
        /// </summary>
        public readonly ObscuredUInt MaxItemCnt = 99;//最多99个道具
        /// <summary>
        /// Once set, ShowPassLevel does nothing until other code clears it.
        /// </summary>
        public bool HasShowPassLevel;//是否显示了过关界面
        
        private string _itemResFolder = string.Empty;
        private Queue<GameObject> _whiteBorderPool = new Queue<GameObject>();
        public bool HasGame;//暂时简单处理：游戏盘面是否服务过（初始化了小方块信息）
        /// <summary>
        /// Inactive stars waiting for reuse; any type can be in it, and GetStarItem searches it by
        /// type.
        /// </summary>
        List<StarItem> _starsPool = new List<StarItem>(500);
        public ObscuredUInt Level
        {
            get => _level;
            // Only a changed value is persisted and recomputes TargetScore, so TargetScore always
            // follows the level set through this property.
            set
            {
                if (_level != value)
                {
                    SetLevel(value);
                    TargetScore = GetTargetScoreByLevel(_level);
                }
            }
        }

        ObscuredUInt _level;//关卡
        public ObscuredUInt HighScore;
        public ObscuredUInt Score;
        public ObscuredUInt Coin;
        public ObscuredUInt TargetScore;
        /// <summary>
        /// Backing field for LevelBeginScore; setting the field directly skips saving.
        /// </summary>
        ObscuredUInt _levelBeginScore;//该关卡开始时总分

        public ObscuredUInt LevelBeginScore
        {
            get => _levelBeginScore;
            set
            {
                if (_levelBeginScore != value)
                {
                    _levelBeginScore = value;
                    ObscuredPrefs.SetUInt("LevelBeginScore", value);
                }
            }
        }
        /// <summary>
        /// Levels 1 to 6 come from a fixed table; above 6, with n = level - 6, the target is 15n² +
        /// 2015n + 11500, which continues from 11500 at level 6 (level 7 gives 13530, level 10
        /// gives 19800). Any other value, such as 0, falls back to 10000.
        /// </summary>
        public ObscuredUInt GetTargetScoreByLevel(ObscuredUInt level)
        {
            uint target = 10000;
            if (level > 6)
            {
                target = (uint) (15 * (level - 6) * (level - 6) + 2015 * (level - 6) + 11500);;
            }
            else if (level == 1)
                target = 1000;
            else if (level == 2)
                target = 2500;
            else if (level == 3)
                target = 4500;
            else if (level == 4)
                target = 7000;
            else if (level == 5)
                target = 9000;
            else if (level == 6)
                target = 11500;

            return target;
        }

        #region Item道具数量
        ObscuredUInt _itemCntChangeColor;
        /// <summary>
        /// Like the other item counts, the value is clamped to MaxItemCnt, so assigning 150 stores
        /// 99, and it is written to prefs only when it changes.
        /// </summary>
        public ObscuredUInt ItemCntChangeColor
        {
            get => _itemCntChangeColor;
            set
            {
                if (value > MaxItemCnt)
                    value = MaxItemCnt;
                if (_itemCntChangeColor != value)
                {
                    _itemCntChangeColor = value;
                    ObscuredPrefs.SetUInt("ItemCntChangeColor", value);
                }
            }
        }
        ObscuredUInt _itemCntShuffle;//洗牌道具
        public ObscuredUInt ItemCntShuffle
        {
            get => _itemCntShuffle;
            set
            {
                if (value > MaxItemCnt)
                    value = MaxItemCnt;
                if (_itemCntShuffle != value)
                {
                    _itemCntShuffle = value;
                    ObscuredPrefs.SetUInt("ItemCntShuffle", value);
                }
            }
        }
        ObscuredUInt _itemCntHammer;//锤子道具
        public ObscuredUInt ItemCntHammer
        {
            get => _itemCntHammer;
            set
            {
                if (value > MaxItemCnt)
                    value = MaxItemCnt;
                if (_itemCntHammer != value)
                {
                    _itemCntHammer = value;
                    ObscuredPrefs.SetUInt("ItemCntHammer", value);
                }
            }
        }
        #endregion

        /// <summary>
        /// 手机对应贴图文件夹名
        /// </summary>
        public string ItemResFolder
        {
            get => _itemResFolder;
            set
            {
                if (_itemResFolder != value)
                {
                    _itemResFolder = value;
                    // Reloading here needs the list that Init creates, so this setter must not be
                    // used before Init.
                    LoadStarItemSprites();
                }
            }
        }
        List<Sprite> _listSpriteDefault;//默认图片，小方块
        Sprite _spriteSelectedBorder;//白框
        public List<Sprite> ListSpriteDefault => _listSpriteDefault;
        
        public void Init()
        {
            Instance = this;
            // Sizes the list to the number of star types, one sprite per type.
            int len = System.Enum.GetNames(typeof(E_StarType)).Length;
            _listSpriteDefault = new List<Sprite>(len);
            // Must come after the list is created, because LoadStarItemSprites reads its Count.
            LoadStarItemSprites();
            LoadSaveSetting();
        }
        /// <summary>
        /// 加载本地保存的数据
        /// </summary>
        void LoadSaveSetting()
        {
            // A stored 1 means touch-twice mode; anything else, or no key, means single touch.
            IsTouchTwiceMode = PlayerPrefs.GetInt("TouchTwiceMode", 0) == 1 ? true : false;
            // Going through the property sets TargetScore too, since the saved value (default 1)
            // differs from the initial 0.
            Level = ObscuredPrefs.GetUInt("Level", 1);
            HighScore = ObscuredPrefs.GetUInt("HighScore", 0);
            Score = ObscuredPrefs.GetUInt("Score", 0);
            LevelBeginScore = ObscuredPrefs.GetUInt("LevelBeginScore", 0);
            Coin = ObscuredPrefs.GetUInt("Coin", 0);
            // The property setters clamp loaded counts to 99, and a first run writes the defaults
            // 2, 3 and 2 back to prefs because they differ from the initial zeros.
            ItemCntChangeColor = ObscuredPrefs.GetUInt("ItemCntChangeColor", 2);
            ItemCntShuffle = ObscuredPrefs.GetUInt("ItemCntShuffle", 3);
            ItemCntHammer = ObscuredPrefs.GetUInt("ItemCntHammer", 2);
        }
        /// <summary>
        /// 设置两次模式或者一次模式
        /// </summary>
        /// <param name="isTwiceClick"></param>
        public void SetTouchMode(bool isTwiceClick)
        {
            IsTouchTwiceMode = isTwiceClick;
            PlayerPrefs.SetInt("TouchTwiceMode", IsTouchTwiceMode ? 1 : 0);
        }
        /// <summary>
        /// 设置游戏音效开关
        /// </summary>
        /// <param name="isOpenAudio"></param>
        public void SetOpenAudio(bool isOpenAudio)
        {
            SoundMgr.Sound = isOpenAudio;
        }
        void SetLevel(ObscuredUInt level)
        {
            _level = level;
            ObscuredPrefs.SetUInt("Level", level);
        }
        public void SetHighScore(ObscuredUInt highScore)
        {
            HighScore = highScore;
            ObscuredPrefs.SetUInt("HighScore", highScore);
        }
        /// <summary>
        /// 一般切换场景时会调用
        /// </summary>
        /// <param name="score"></param>
        public void SetScore(ObscuredUInt score, bool ShowLevelPass = true)
        {
            // Saves first, then raises HighScore, so the high score only grows.
            Score = score;
            ObscuredPrefs.SetUInt("Score", score);
            if (score > HighScore)
                SetHighScore(score);
            // Passing false, as AddScoreOnly does, updates and saves the score without opening the
            // pass-level screen.
            if (ShowLevelPass && Score >= TargetScore && !HasShowPassLevel && UIGame.Instance != null)
            {
                ShowPassLevel();
            }
        }
        void ShowPassLevel()
        {
            // The checks repeat those in SetScore so that AddScore can call this directly; the
            // flag is set before the UI call, which stops a second screen.
            if (Score >= TargetScore && !HasShowPassLevel && UIGame.Instance != null)
            {
                HasShowPassLevel = true;
                UIGame.Instance.ShowPassLevel();
            }
        }
        
        /// <summary>
        /// 设置总金币
        /// </summary>
        /// <param name="coin"></param>
        public void SetCoin(ObscuredUInt coin)
        {
            Coin = coin;
            ObscuredPrefs.SetUInt("Coin", coin);
        }

        public void ResetVal()
        {
            // Afterwards, GetStarItem cannot create new stars until LoadStarItemSprites fills the
            // list again.
            _listSpriteDefault.Clear();
            _spriteSelectedBorder = null;
        }
        /// <summary>
        /// 加载小方块图片
        /// </summary>
        void LoadStarItemSprites()
        {
            if (_listSpriteDefault.Count > 0)
                _listSpriteDefault.Clear();
            //暂时简单写下，因为Item图片全部分散在各图片
            var sprites = Resources.LoadAll<Sprite>("Star/Sprites/AtlasItem");
            Debug.Log("AtlasItem：" + sprites.Length);
            var starTypes = System.Enum.GetValues(typeof(E_StarType));
            string spriteName = string.Empty;
            string typeName = string.Empty;
            // Enum values are walked in declaration order, and each sprite whose name equals the
            // type name is appended, so index i lines up with type i only when each type has
            // exactly one matching sprite. GetStarItem relies on that by indexing with (int)type.
            for (int i = 0; i < starTypes.Length; i++)
            {
                typeName = starTypes.GetValue(i).ToString();
                for (int j = 0; j < sprites.Length; j++)
                {
                    spriteName = sprites[j].name;
                    if (spriteName == typeName)
                    {
                        _listSpriteDefault.Add(sprites[j]);
                    }
                    // The border sprite is found while scanning for the star types; with no
                    // "block_select" sprite, new borders get no sprite.
                    if (spriteName == "block_select")
                    {
                        _spriteSelectedBorder = sprites[j];
                    }
                }
            }

        }

        #region 小方块的选中框map （池处理）
        /// <summary>
        /// 获取白色边框
        /// </summary>
        /// <returns></returns>
        public GameObject GetWhiteSelectedBorder()
        {
            GameObject tempGo = null;
            if (_whiteBorderPool.Count > 0)
            {
                // Pooled borders come back inactive, the state in which RemoveWhiteSelectedBorder
                // stored them; only newly made ones are active.
                return _whiteBorderPool.Dequeue();
            }
            tempGo = new GameObject("wBorder");
            tempGo.layer = LayerMask.NameToLayer("Game");
            var tempSr = tempGo.AddComponent<SpriteRenderer>();
            tempSr.sprite = _spriteSelectedBorder;
            tempSr.sortingOrder = 0;
            tempGo.transform.localPosition = Vector3.zero;
            // Slightly larger than the block so the outline shows around its edges.
            tempGo.transform.localScale = 1.02f * Vector3.one;
            return tempGo;
        }
        /// <summary>
        /// 回收白色边框
        /// </summary>
        /// <param name="selBorder"></param>
        public void RemoveWhiteSelectedBorder(GameObject selBorder)
        {
            selBorder.SetActive(false);
            // Detaching it means it no longer follows or goes away with the star it outlined.
            selBorder.transform.parent = null;
            _whiteBorderPool.Enqueue(selBorder);
        }

        #endregion
        #region 创建小方块池处理
        /// <summary>
        /// 获取方块
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public StarItem GetStarItem(E_StarType type)
        {
            StarItem tempStar;
            // Linear search for an idle star of the same type, which keeps its sprite, so only a
            // new star needs Init and SetSprite.
            for (int i = 0; i < _starsPool.Count; i++)
            {
                if (_starsPool[i].ItemType == type)
                {
                    tempStar = _starsPool[i];
                    _starsPool.Remove(tempStar);
                    tempStar.gameObject.SetActive(true);
                    return tempStar;
                }
            }
            tempStar = (new GameObject("Star_" + type.ToString())).AddComponent<StarItem>();
            tempStar.ItemType = type;
            tempStar.Init();
            tempStar.SetSprite(_listSpriteDefault[(int)type]);
            return tempStar;
        }
        /// <summary>
        /// 回收方块
        /// </summary>
        /// <param name="star"></param>
        public void RemoveStarItem(StarItem star)
        {
            // Deactivated stars stay in the pool until GetStarItem asks for their type; nothing
            // limits the pool's size.
            star.gameObject.SetActive(false);
            _starsPool.Add(star);
        }
        #endregion

        #region 游戏匹配、得分相关
        /// <summary>
        /// 剩余等级，等级越高得分越高，每移除一个小方块就加该得分，获取剩余等级得分（2000~0）
        /// </summary>
        /// <param name="leftCnt"></param>
        /// <returns></returns>
        public int BonusScoreWithRetain(int leftCnt)
        {
            // Quadratic falloff: 0 left gives 2000, 5 left gives 1500, and 10 or more give 0
            // because of the Max.
            return Mathf.Max(0, 2000 - leftCnt * leftCnt * 20);
        }
        /// <summary>
        /// 消除得分，5 * 消除个数 * 消除个数
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public int ScoreWithStarNumber(int number)
        {
            //每次消除得分，消除的个数越多，总得分越高
            return 5 * number * number;
        }
        /// <summary>
        /// Score is not changed here: the caller updates it first, then this checks for a pass and
        /// runs the UI score animation for animTime.
        /// </summary>
        public void AddScore(float animTime, bool showAddScoreAnim = true)
        {
            if (Score >= TargetScore && !HasShowPassLevel)
                ShowPassLevel();
            if (showAddScoreAnim)
                UIGame.Instance.AddScore(animTime);
        }
        public void AddScoreOnly(int score)
        {
            // Saves and raises the high score as usual but suppresses the pass-level screen, which
            // AddScore can show later.
            var curScore = Score + score;
            SetScore((ObscuredUInt)curScore, false);
        }
        /// <summary>
        /// Buckets the popped count: under 6 gives 0, 6 to 7 gives 1, 8 to 10 gives 2, 11 to 13
        /// gives 3, and 14 or more gives 4; for example, 9 gives 2.
        /// </summary>
        public static int NeedShowWord(int cnt)
        {
            if (cnt < 6)
                return 0;
            else if (6 <= cnt && cnt <= 7)
                return 1;
            else if (8 <= cnt && cnt <= 10)
                return 2;
            else if (11 <= cnt && cnt <= 13)
                return 3;
            return 4;
            
        }
        #endregion

        #region 位置关卡计算 与 建议
        public static ObscuredUInt RecoveryNeedCoin(ObscuredUInt level) //当前level能复活所需的金币
        {
            uint tLevel = (uint) level;
            // 6 coins, plus 2 for every 5 levels: level 5 costs 8, level 10 costs 10.
            var val = 6 + 2 * Mathf.Max(0, Mathf.FloorToInt(tLevel / 5));
            return (ObscuredUInt) (uint) val;
        }

        public static ObscuredUInt GetRewardCoin(ObscuredUInt level, int mul)
        {
            uint tLevel = (uint) level;
            // Min with one argument returns that value, so this is (2 + floor((level - 1) / 5)) *
            // mul: level 1 gives 2 * mul and level 6 gives 3 * mul.
            var val = (2 + Mathf.Min(Mathf.FloorToInt((tLevel - 1) / 5))) * mul;
            return (ObscuredUInt) (uint) val;
        }

        /// <summary>
        /// Up to 40 only the six listed levels qualify, so level 40 itself does not; above 40 every
        /// multiple of 10 does, such as 50 and 60.
        /// </summary>
        public static bool ShowJiaYou(ObscuredUInt level)
        {
            if(level <= 40u)
                return level == 4 || level == 9 || level == 14 || level == 19 || level == 28 || level == 39;
            else
            {
                return level % 10 == 0;
            }
        }

        /// <summary>
        /// 加油道具获取规则:4、9、14、19、28、39关，各获取1颗钻石、1颗金果和1颗超音波；40关之后每10关
        /// 提供2颗钻石2颗金果2颗超音波
        /// </summary>
        /// <param name="level"></param>
        /// <param name="cntColor"></param>
        /// <param name="cntHammer"></param>
        /// <param name="cntShuffle"></param>
        public static void GetJiaYouItemCnt(ObscuredUInt level, out ObscuredUInt cntColor,out ObscuredUInt cntHammer, out ObscuredUInt cntShuffle)
        {
            // All counts start at zero, so levels without a bonus return zeros.
            cntColor = 0;
            cntHammer = 0;
            cntShuffle = 0;
            
            if (!ShowJiaYou(level))
                return;
            
            // The six early levels each have their own counts, so level 14 gives one color-change,
            // one hammer and two shuffles.
            if (level <= 40u)
            {
                if (level == 4)
                {
                    cntColor = 1;
                    cntHammer = 1;
                    cntShuffle = 1;
                }
                else if (level == 9)
                {
                    cntColor = 1;
                    cntHammer = 1;
                    cntShuffle = 1;
                }
                else if (level == 14)
                {
                    cntColor = 1;
                    cntHammer = 1;
                    cntShuffle = 2;
                }
                else if (level == 19)
                {
                    cntColor = 1;
                    cntHammer = 2;
                    cntShuffle = 2;
                }
                else if (level == 28)
                {
                    cntColor = 2;
                    cntHammer = 1;
                    cntShuffle = 2;
                }
                else if (level == 39)
                {
                    cntColor = 2;
                    cntHammer = 2;
                    cntShuffle = 2;
                }
            }
            else
            {
                // Every qualifying level above 40 gives two of each item.
                cntColor = 2;
                cntHammer = 2;
                cntShuffle = 2;
            }
        }
        #endregion
        
        
    }

    

}
