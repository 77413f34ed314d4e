/*
 * Runs a minesweeper round as a state machine with named states. START reads the board size and
 * bomb count from ModuleLevel, builds the board and fires PLAY. The PLAYING and MARK_FLAG
 * callbacks add to the play time, refresh the labels and set whether taps flag or reveal. The BOMB
 * event, raised by a cell, is defined only from PLAYING; it explodes every bomb, and GAME_OVER
 * shows its screen after a two-second countdown. WIN is raised from PLAYING once every non-bomb
 * cell is uncovered.
 */
using UnityEngine;
using ValriTec;

namespace renbeRen
{
    public class GameManager : MonoBehaviour
    {
        public StateMachine stateMachine;
        public BoardManager BoardMgr;
        public GUIManager GUIMgr;
        public bool flagging;
        public int currentFlags = 0;
        public int uncovered = 0;
        public float playingTime = 0;

        float timer = 0;

        // Use this for initialization
        void Start()
        {

            stateMachine = new StateMachine();

            stateMachine.CreateState("START", OnStarting);
            stateMachine.CreateState("PLAYING", OnPlaying);
            stateMachine.CreateState("MARK_FLAG", OnFlag);
            stateMachine.CreateState("MARK_QUESTION", OnQuestion);
            stateMachine.CreateState("GAME_OVER", OnGameOver);
            stateMachine.CreateState("GAME_WIN", OnWin);

            stateMachine.CreateTransition("START", "PLAYING", "PLAY", null, null);
            stateMachine.CreateTransition("PLAYING", "MARK_FLAG", "FLAG", null, null);
            stateMachine.CreateTransition("MARK_FLAG", "PLAYING", "PLAY", null, null);
            stateMachine.CreateTransition("PLAYING", "MARK_QUESTION", "QUESTION", null, null);
            stateMachine.CreateTransition("MARK_QUESTION", "PLAYING", "PLAY", null, null);

            // Only these two transitions carry a handler, OnGameOverIn and OnWinIn. The PLAY, FLAG
            // and QUESTION transitions pass none.
            stateMachine.CreateTransition("PLAYING", "GAME_OVER", "BOMB", null, OnGameOverIn);
            stateMachine.CreateTransition("PLAYING", "GAME_WIN", "WIN", null, OnWinIn);

            stateMachine.SetCurrentState("START");

        }

        // Update is called once per frame
        void Update()
        {
            if (stateMachine != null)
            {
                stateMachine.Update();
            }
        }

        public void Mark()
        {

            if (stateMachine != null)
            {
                // The GUI's flag toggle picks the event: FLAG leads from PLAYING to MARK_FLAG, and
                // PLAY leads back.
                if (FindObjectOfType<GUIManager>().flag)
                {
                    stateMachine.ProcessTriggerEvent("FLAG");
                }
                else
                {
                    stateMachine.ProcessTriggerEvent("PLAY");
                }
            }
        }

        void UpdateLabels()
        {
            // playingTime grows only while PLAYING or MARK_FLAG call this, so the clock stops
            // after a win or a loss.
            playingTime += Time.deltaTime;
            GUIMgr.SetFlags(currentFlags);
            GUIMgr.SetBombs(BoardMgr.maxBombs);
        }

        public void ProcessEvent(string eventName)
        {
            stateMachine.ProcessTriggerEvent(eventName);
        }

        void OnStarting()
        {
            BoardMgr.maxBombs = ModuleLevel.bombs;
            BoardMgr.rows = ModuleLevel.rows;
            BoardMgr.cols = ModuleLevel.cols;

            BoardMgr.CreateBoard();

            // PLAY is fired from inside START's own callback after CreateBoard, so the board
            // exists before PLAYING first runs.
            stateMachine.ProcessTriggerEvent("PLAY");

            playingTime = 0;
        }

        void OnPlaying()
        {
            flagging = false;

            UpdateLabels();

            // Win test: on a 9 by 9 board with 10 bombs, WIN fires once uncovered reaches 71.
            if (uncovered + BoardMgr.maxBombs >= BoardMgr.rows * BoardMgr.cols)
            {
                ProcessEvent("WIN");
            }
        }

        void OnFlag()
        {
            flagging = true;
            UpdateLabels();
        }

        void OnQuestion()
        {
        }

        void OnGameOverIn()
        {
            // Two-second countdown that OnGameOver uses before showing the game-over screen.
            timer = 2;

            BoardMgr.ExplodeAllBombs();
        }

        void OnGameOver()
        {
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                GUIMgr.ShowGameOver();
                // Setting the timer to float.MaxValue keeps it from dropping below zero again, so
                // ShowGameOver runs once.
                timer = float.MaxValue;
            }
        }

        void OnWinIn()
        {
            GUIMgr.ShowWin();
        }

        void OnWin()
        {
        }
    }
}
