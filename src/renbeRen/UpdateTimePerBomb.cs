/*
 * Shows the average seconds per bomb, playingTime divided by the board's maxBombs, in this
 * object's UI Text every frame with one decimal; 45 s over 10 bombs reads 4.5. The GameManager is
 * found by its object name at Start. Both values are read fresh each frame, so the label keeps
 * changing while the clock runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace renbeRen
{
    public class UpdateTimePerBomb : MonoBehaviour
    {
        private Text label;
        private GameManager gameMgr;

        void Awake()
        {
            label = GetComponent<Text>();
        }

        // Use this for initialization
        void Start()
        {
            gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        void Update()
        {

            if (gameMgr != null)
            {
                float t = gameMgr.playingTime;
                float n = gameMgr.BoardMgr.maxBombs;
                label.text = string.Format("{0:0.0}", t / n);
            }
        }
    }
}
