/*
 * Shows GameManager's playingTime as whole seconds in this object's UI Text every frame. The
 * GameManager is found by its object name at Start, and the {0:0} format rounds, so 12.6 shows as
 * 13.
 */
using UnityEngine;
using UnityEngine.UI;

namespace renbeRen
{
    public class UpdateTime : MonoBehaviour
    {
        private Text _label;
        private GameManager _gameMgr;

        void Awake()
        {
            _label = GetComponent<Text>();
        }

        // Use this for initialization
        void Start()
        {
            _gameMgr = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        void Update()
        {

            if (_gameMgr != null)
            {
                _label.text = string.Format("{0:0}", _gameMgr.playingTime);
            }
        }
    }
}
