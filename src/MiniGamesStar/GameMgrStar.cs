/*
 * Scene entry point for the star game. Awake creates and initialises the module, touch and
 * particle managers and sets the UI click sound. Start, which Unity runs after every Awake,
 * creates the score manager, sets the item resource folder, attaches the match manager and loads
 * its data, then opens the main UI. OnDestroy clears the static instances so a reloaded scene
 * starts fresh.
 */
using FairyGUI;
using UnityEngine;
using SeldeNex;

namespace MiniGamesStar
{
    public class GameMgrStar : MonoBehaviour
    {
        public static GameMgrStar Instance { get; private set; }

        private void Awake()
        {
            GameMgrStar.Instance = this;
            ModuleStar moduleStar = new ModuleStar();
            moduleStar.Init();
            TouchMgr touchMgr = new TouchMgr();
            touchMgr.Init();
            ParticleMgr particleMgr = new ParticleMgr();
            particleMgr.Init();
            this.SetFGUI();
        }

        private void SetFGUI()
        {
            UIConfig.buttonSound = AudioBtnClick;
        }

        private void Start()
        {
            ScoreMgr scoreMgr = new ScoreMgr();
            scoreMgr.Init();
            // This runs after ModuleStar.Init in Awake and relies on ModuleStar.Instance being
            // available by then.
            ModuleStar.Instance.ItemResFolder = "Star";
            GameObject.Find("MatchLayer").AddComponent<MatchMgr>();
            // MatchMgr.Instance is read right after AddComponent, so it depends on that component
            // setting its instance on creation.
            MatchMgr.Instance.LoadFromFile();
            UIMgr.Instance.ShowUI(E_UIType.Star_Main);
        }

        public void PlayFallAudio()
        {
            // The fall sound is skipped while it is still playing, so many blocks falling together
            // don't stack the sound, and it only plays when sound is enabled.
            if (!(this.AudioSourceFall == null) && !this.AudioSourceFall.isPlaying && SoundMgr.Sound)
            {
                this.AudioSourceFall.PlayOneShot(this.AudioFall);
            }
        }

        private void OnDestroy()
        {
            GameMgrStar.Instance = null;
            TouchMgr.Instance = null;
            ParticleMgr.Instance = null;
            // ModuleStar and ScoreMgr are reset before their instances are dropped.
            if (ModuleStar.Instance != null)
            {
                ModuleStar.Instance.ResetVal();
                ModuleStar.Instance = null;
            }
            if (ScoreMgr.Instance != null)
            {
                ScoreMgr.Instance.ResetVal();
                ScoreMgr.Instance = null;
            }
        }

        public AudioClip AudioBtnClick;
        public AudioClip AudioFall;
        public AudioSource AudioSourceFall;
        public GameObject ParticleBlueBlockItem;
        public GameObject ParticleRedBlockItem;
        public GameObject ParticleYellowBlockItem;
        public GameObject ParticleGreenBlockItem;
        public GameObject ParticlePurpleBlockItem;
        public GameObject ParticleStar;
        public GameObject ParticlePoint;
        public GameObject ParticleRewardBg;
        public GameObject ParticleRain;
        public GameObject ScorePreb;
    }
}
