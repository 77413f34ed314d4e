/*
 * Drives the Tower stacking mini-game from the hall. A test may first write a saved-progress file,
 * then enters the Tower scene and plays by letting the sliding block reach a chosen offset from
 * the block beneath it before tapping. The field below holds that reference block. Drop and Play
 * update it after each move, so every later offset depends on the earlier moves. Assertions read
 * the screen dump, GameManager and LevelManager state, the saved JSON file and PlayerPrefs.
 */
using System.IO;
using com.unity3d.player;
using SeldeNex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using TowerData = MiniGames.Tower.PlayerData;

namespace Games.Tests
{
    using MiniGames.Tower;

    public class TowerTests : AppTest
    {
        /// <summary>
        /// The block that the next drop is measured against. It starts as Block Base and becomes
        /// each landed block, but it is kept unchanged after a miss.
        /// </summary>
        GameObject below;

        GameManager Game => GameManager.Instance;
        /// <summary>
        /// SaveProgress writes this file before EnterTower so that the scene loads the chosen
        /// level, challenge and best score.
        /// </summary>
        string DataFile => Path.Combine(DataDir, "miniGamesTowerPlayerInfo.db");
        /// <summary>
        /// The trimming test expects the first moving block to be 2 units wide.
        /// </summary>
        float Width(GameObject block) => block.GetComponent<BlockProperties>().getWidth();
        string Screen => Run("screen");

        void EnterTower()
        {
            BootToHall();
            Run("click Canvas/UIHall/Scroll View/Viewport/Content/ButtonTower\nwait 2");
            Assert.Equal("Tower", SceneManager.GetActiveScene().name);
            // The foundation that the first drop lands on.
            below = GameObject.Find("Block Base");
        }

        void SaveProgress(int level, int challenge, int best = 0)
        {
            var data = new TowerData { highestPosition = best, CurrentLevelIndex = level, CurrentChallengeIndex = challenge };
            // Serialised with JsonUtility in the same shape the tests read back after game over.
            File.WriteAllText(DataFile, JsonUtility.ToJson(data));
        }

        /// Taps once the moving block's left edge is offset from the block below; returns the offset it had.
        float Drop(float offset)
        {
            // Advances one frame at a time until the block is within half a frame's travel (speed
            // × Step / 2) plus 1e-4 of the target, capped at 2000 frames. A frame-stepped block
            // can get no closer than that. For example, with speed 3 and Step 1/60 the band is
            // about 0.025.
            var movement = Game.activeBlock.GetComponent<BlockMovement>();
            float target = below.transform.position.x + offset;
            for (int i = 0; i < 2000 && Mathf.Abs(Game.activeBlock.transform.position.x - target) > movement.speed * Engine.Step / 2 + 1e-4f; i++)
                Engine.Frame();
            // The offset actually reached can differ from the request by up to that band. Tests
            // compare widths against this returned value rather than the request.
            float dx = Game.activeBlock.transform.position.x - below.transform.position.x;
            // Captured before tapping, because after the tap Game.activeBlock is already the next
            // block.
            var dropped = Game.activeBlock;
            Run("tap 360 640");
            below = dropped;
            return dx;
        }

        /// P a perfect drop, I an imperfect one (0.2 over), x a miss (0.3 past the edge), r restart.
        void Play(string moves)
        {
            foreach (char move in moves)
            {
                // An offset of 0.05 lies inside the snapping range that the trim test shows at
                // ±0.06, so it counts as perfect. An offset of 0.2 leaves an overhang.
                if (move == 'P') Drop(0.05f);
                if (move == 'I') Drop(0.2f);
                if (move == 'x')
                {
                    var last = below;
                    // Landing entirely past the right edge, at the full width plus 0.3, leaves no
                    // new top. The previous block is therefore restored as the reference.
                    Drop(Width(below) + 0.3f);
                    below = last;
                }
                if (move == 'r')
                {
                    Run("click Canvas/UIPlayAgain/ButtonRestart\nframes 2");
                    // A restart rebuilds the stack, so the base is looked up again.
                    below = GameObject.Find("Block Base");
                }
            }
        }

        [Fact]
        public void TapsStartDropScoreAndAMissEndsTheGame()
        {
            EnterTower();
            Assert.Contains("Canvas/TextInfo: 点击屏幕开始", Screen);
            // The first tap both starts the game and drops the block. An offset of 0.5 trims the
            // block and spawns exactly one falling piece.
            Drop(0.5f);
            string screen = Screen;
            Assert.DoesNotContain("TextInfo", screen);
            Assert.Contains("Canvas/TextCounter: 1", screen);
            Assert.Single(Object.FindObjectsOfType<BrokenBlockMovement>());
            // Drops at offset 0 are perfect, and the label counts consecutive perfect drops: x1,
            // then x2.
            Drop(0f);
            Assert.Contains("PerfectFx(Clone)/Label: 完美 x1", Screen);
            Drop(0f);
            screen = Screen;
            Assert.Contains("Canvas/TextCounter: 3", screen);
            Assert.Contains("PerfectFx(Clone)/Label: 完美 x2", screen);
            var camera = Camera.main.transform;
            Engine.Frames(10);
            // After ten frames the camera sits 3 units above the moving block.
            Assert.Equal(3f + Game.activeBlock.transform.position.y, camera.position.y, 3);
            Play("x");
            screen = Screen;
            Assert.Contains("Canvas/UIPlayAgain [panel]", screen);
            Assert.Contains("Canvas/UIPlayAgain/TextScore: 3", screen);
            Assert.DoesNotContain("TextCounter", screen);
            Engine.Wait(0.5f);
            // After game over the camera eases back down: it is between 3.1 and 4 after half a
            // second and at 3 after one second.
            Assert.InRange(camera.position.y, 3.1f, 4f);
            Engine.Wait(0.5f);
            Assert.Equal(3f, camera.position.y, 3);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void OverhangIsTrimmedIntoAFallingPieceAndNearDropsSnap()
        {
            EnterTower();
            float dx = Drop(0.5f);
            var placed = below;
            // Worked example with dx ≈ 0.5: the kept part is 2 − 0.5 = 1.5 wide at x 0.5, and the
            // cut piece is 0.5 wide at x 2.
            Assert.Equal(2f - dx, Width(placed), 3);
            Assert.Equal(dx, placed.transform.position.x, 3);
            var piece = Object.FindObjectOfType<BrokenBlockMovement>().gameObject;
            Assert.Equal(dx, Width(piece), 3);
            Assert.Equal(2f, piece.transform.position.x, 3);
            float y = piece.transform.position.y;
            // The piece falls more than 0.5 within half a second and fades below alpha 0.6. It is
            // destroyed within a further second; == null uses the engine's destroyed-object
            // comparison.
            Engine.Wait(0.5f);
            Assert.True(piece.transform.position.y < y - 0.5f);
            Assert.True(piece.GetComponentInChildren<Renderer>().material.color.a < 0.6f);
            Engine.Wait(1f);
            Assert.True(piece == null);

            // An overhang on the left keeps the block's x and shrinks its width by |dx|. For
            // example, 1.5 + (−0.3) = 1.2.
            dx = Drop(-0.3f);
            Assert.Equal(placed.transform.position.x, below.transform.position.x, 3);
            Assert.Equal(Width(placed) + dx, Width(below), 3);
            float width = Width(below);
            // Offsets of ±0.06 snap: the position and width match the block below, and no piece
            // falls. These two count as perfect drops, out of four placed in total.
            foreach (float offset in new[] { 0.06f, -0.06f })
            {
                var old = below;
                Drop(offset);
                Assert.Equal(old.transform.position.x, below.transform.position.x, 4);
                Assert.Equal(width, Width(below), 4);
            }
            Assert.Empty(Object.FindObjectsOfType<BrokenBlockMovement>());
            Assert.Equal(2, Game.totalPerfectScore);
            Assert.Equal(4, Game.totalScore);
        }

        [Fact]
        public void BlocksSpeedUpAfterImperfectDropsAndAtEachTurn()
        {
            EnterTower();
            float start = Game.activeBlock.GetComponent<BlockMovement>().speed;
            Drop(0.3f);
            Drop(0.3f);
            var movement = Game.activeBlock.GetComponent<BlockMovement>();
            // Each of the two 0.3-offset drops adds one blockSpeedIncrement to the next block's
            // speed.
            Assert.Equal(start + 2 * Game.blockSpeedIncrement, movement.speed, 4);
            // After five seconds of sliding without a tap the speed has grown further. The block
            // that follows a perfect drop starts again at the start speed plus two increments.
            Engine.Wait(5f);
            Assert.True(movement.speed > start + 2 * Game.blockSpeedIncrement);
            Drop(0f);
            Assert.Equal(start + 2 * Game.blockSpeedIncrement, Game.activeBlock.GetComponent<BlockMovement>().speed, 4);
        }

        [Fact]
        public void LastChallengeCompletesTheLevelAndProgressIsKept()
        {
            // Level 0, challenge index 4, the last one before the level completes. Its counter
            // starts at (0/3).
            SaveProgress(0, 4);
            EnterTower();
            Assert.Contains("Canvas/TextChallenge: 1局中完美建造3次 (0/3)", Screen);
            Play("PP");
            Assert.DoesNotContain("TextNotification", Screen);
            Play("P");
            Assert.Contains("Canvas/TextNotification: 关卡完成", Screen);
            // After a miss and a restart the screen shows level 2 with that level's first
            // challenge. Quitting and re-entering keeps it.
            Play("x");
            Play("r");
            string screen = Screen;
            Assert.Contains("Canvas/TextLevel: 关卡 2", screen);
            Assert.Contains("Canvas/TextChallenge: 累计建造20层 (0/20)", screen);
            Engine.Quit();
            EnterTower();
            Assert.Contains("Canvas/TextLevel: 关卡 2", Screen);
            Assert.Contains("Canvas/TextChallenge: 累计建造20层 (0/20)", Screen);
        }

        [Theory]
        [InlineData(0, "PPPPPPxrPPP", "P")]
        [InlineData(1, "PIPxrPP", "P")]
        [InlineData(2, "IIIIxrIIIxrIIIIxrIIII", "x")]
        [InlineData(3, "IIIIxrIIII", "I")]
        [InlineData(4, "PPxrPIP", "P")]
        public void EachChallengeTypeCompletesOnItsRule(int challenge, string before, string completing)
        {
            SaveProgress(0, challenge);
            EnterTower();
            Play(before);
            // Progress is flattened to level × 5 + challenge. Completing index 4 therefore rolls
            // over to level 1, challenge 0, which gives 5.
            Assert.Equal(challenge, LevelManager.Instance.currentLevelIndex * 5 + LevelManager.Instance.currentChallengeIndex);
            Play(completing);
            Assert.Equal(challenge + 1, LevelManager.Instance.currentLevelIndex * 5 + LevelManager.Instance.currentChallengeIndex);
            // A completion by a miss lands on the game-over panel, so no notification is checked
            // for it. Index 4 shows the level notification and the others show the task
            // notification.
            if (completing != "x") Assert.Contains("Canvas/TextNotification: " + (challenge == 4 ? "关卡完成" : "任务完成"), Screen);
        }

        [Fact]
        public void ChallengeCompletedAtGameOverIsSaved()
        {
            SaveProgress(0, 2);
            EnterTower();
            // Challenge 2 completes at the third game over and is written to the file right away.
            // On the next entry the screen shows challenge 3 at (0/5).
            Play("IIIIxrIIIIxrIIIIx");
            var saved = JsonUtility.FromJson<TowerData>(File.ReadAllText(DataFile));
            Assert.Equal(3, saved.CurrentChallengeIndex);
            Engine.Quit();
            EnterTower();
            Assert.Contains("Canvas/TextChallenge: 1局中建造5层 (0/5)", Screen);
        }

        [Fact]
        public void GameOverPanelShowsScoresAndRestarts()
        {
            // A stored best of 12 with level 0 and challenge 0. Ten perfect drops followed by a
            // miss score 10.
            SaveProgress(0, 0, 12);
            EnterTower();
            Play("PPPPPPPPPPx");
            string screen = Screen;
            Assert.Contains("Canvas/UIPlayAgain/TextScore: 10", screen);
            Assert.Contains("Canvas/UIPlayAgain/TextHighScore: 历史最高得分:12", screen);
            Assert.Contains("Canvas/UIPlayAgain/TextOverHead: 超越了7.2%的小伙伴", screen);
            Assert.True(GameObject.Find("Canvas/UIPlayAgain/GoScoreCurrent").activeSelf);
            var marker = GameObject.Find("Highest Point");
            Assert.Equal("12", marker.GetComponentInChildren<TextMesh>().text);
            // The marker for a best of 12 sits at 0.5 + 0.25 × 13 − 0.1 = 3.65.
            Assert.Equal(0.5f + 0.25f * 13 - 0.1f, marker.transform.position.y, 3);

            Play("r");
            screen = Screen;
            Assert.DoesNotContain("UIPlayAgain", screen);
            Assert.Contains("Canvas/TextCounter: 0", screen);
            // The restart removes every placed block, so only the moving block is tagged Block.
            // The marker moves below −5.
            Assert.Equal(new[] { Game.activeBlock }, GameObject.FindGameObjectsWithTag("Block"));
            Assert.True(marker.transform.position.y < -5f);
            // Thirteen perfect drops beat the best of 12. The panel shows the new best, and the
            // file stores 13.
            Play("PPPPPPPPPPPPPx");
            screen = Screen;
            Assert.Contains("Canvas/UIPlayAgain/TextHighScore: 历史最高得分:13", screen);
            Assert.True(GameObject.Find("Canvas/UIPlayAgain/GoHighScore").activeSelf);
            Assert.Equal(13, JsonUtility.FromJson<TowerData>(File.ReadAllText(DataFile)).highestPosition);
        }

        [Fact]
        public void VideoReviveKeepsTheScoreOnceWithANewBlockOnTheStack()
        {
            // The free video revive is offered only while this flag is false. One imperfect drop
            // and two perfect ones bring the score to 3 before the miss.
            ReliveData.isRelive = false;
            EnterTower();
            Drop(0.3f);
            Play("PPx");
            var placed = below;
            var button = GameObject.Find("Canvas/UIPlayAgain/ButtonFreeRevive").GetComponent<Button>();
            // After one frame, with a video available, the button is enabled and its loading image
            // is hidden.
            Run("frames 1");
            Assert.True(button.interactable);
            Assert.False(button.transform.Find("ImageLoading").gameObject.activeSelf);
            Run("click Canvas/UIPlayAgain/ButtonFreeRevive\nframes 2");
            // The video revive sends a message keyed 5. The score stays at 3, and the new block
            // has the last placed width and sits 0.25 above it.
            Assert.Contains(UnityPlayer.currentActivity.Received, m => m.Key == 5);
            string screen = Screen;
            Assert.DoesNotContain("UIPlayAgain", screen);
            Assert.Contains("Canvas/TextCounter: 3", screen);
            Assert.Equal(Width(placed), Width(Game.activeBlock), 4);
            Assert.Equal(placed.transform.position.y + 0.25f, Game.activeBlock.transform.position.y, 4);
            Play("P");
            Assert.Contains("Canvas/TextCounter: 4", Screen);
            Play("x");
            // After a second game over the video revive is no longer offered.
            Assert.False(button.interactable);
        }

        [Fact]
        public void CoinReviveCostsDoubleEachTimeUntilCoinsRunShort()
        {
            // With reliveTime set to 1, the first revive costs 20 of the 100 coins, leaving 80.
            // The second costs 40, leaving 40. The third would cost 80, which is more than 40, so
            // the button is disabled.
            ReliveData.reliveTime = 1;
            EnterTower();
            Play("PPx");
            Assert.Contains("Canvas/UIPlayAgain/ButtonRelive/Text: 花费20金币用于复活", Screen);
            Assert.Contains("Canvas/UIPlayAgain/ButtonRelive/ImageCoin/TextCoins: 100", Screen);
            Run("click Canvas/UIPlayAgain/ButtonRelive");
            Assert.Contains("Canvas/TipUI/Panel/TextContent: 是否花费20(100)金币进行复活", Screen);
            Run("click Canvas/TipUI/Panel/ButtonPositive");
            string screen = Screen;
            Assert.DoesNotContain("TipUI", screen);
            Assert.DoesNotContain("UIPlayAgain", screen);
            Assert.Contains("Canvas/TextCounter: 2", screen);
            Assert.Equal(80, PlayerPrefs.GetInt("Coin"));
            Play("Px");
            Assert.Contains("Canvas/UIPlayAgain/TextScore: 3", Screen);
            Assert.Contains("Canvas/UIPlayAgain/ButtonRelive/Text: 花费40金币用于复活", Screen);
            Run("click Canvas/UIPlayAgain/ButtonRelive\nclick Canvas/TipUI/Panel/ButtonPositive");
            Play("x");
            var button = GameObject.Find("Canvas/UIPlayAgain/ButtonRelive").GetComponent<Button>();
            Assert.Contains("Canvas/UIPlayAgain/ButtonRelive/Text: 花费80金币用于复活", Screen);
            Assert.False(button.interactable);
            Assert.Equal(40, PlayerPrefs.GetInt("Coin"));
        }

        [Fact]
        public void VideoReviveGivesUpWhenNoVideoLoads()
        {
            ReliveData.isRelive = false;
            EnterTower();
            // With no video available, just over ten seconds later the free revive button shows
            // its no-video text and stays disabled.
            UnityPlayer.currentActivity.VideoFlag = false;
            Play("x");
            Run("wait 10.1");
            string screen = Screen;
            Assert.Contains("Canvas/UIPlayAgain/ButtonFreeRevive/Text: 无可用视频", screen);
            Assert.False(GameObject.Find("Canvas/UIPlayAgain/ButtonFreeRevive").GetComponent<Button>().interactable);
        }

        [Fact]
        public void SoundToggleMutesDropsAndHomeGoesToHall()
        {
            EnterTower();
            Run("click Canvas/ToggleSound");
            Assert.False(SoundMgr.Sound);
            Drop(0.4f);
            var drop = GameObject.Find("GameManager/AudioDrop").GetComponent<AudioSource>();
            // While muted, the drop source plays nothing. Once sound is back on, its last clip is
            // blockDropAudioClip.
            Assert.Null(drop.lastPlayed);
            Run("click Canvas/ToggleSound");
            Assert.True(SoundMgr.Sound);
            Drop(0.4f);
            Assert.Same(Game.blockDropAudioClip, drop.lastPlayed);
            Play("x");
            // The home button on the game-over panel returns to the hall within two seconds.
            Run("click Canvas/UIPlayAgain/ButtonHome\nwait 2");
            Assert.Equal("Hall", SceneManager.GetActiveScene().name);
        }
    }
}
