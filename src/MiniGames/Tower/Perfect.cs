/*
 * Shows a short-lived localized text effect numbered with the perfect-chain count, plays its sound
 * if sound is on, and destroys itself after delay seconds.
 */
using UnityEngine;
using I2.Loc;
using SeldeNex;

namespace MiniGames.Tower
{
    public class Perfect : MonoBehaviour
    {
        public float delay = 1f;
        [SerializeField]
        private TextMesh _labelText;

        void Awake()
        {
            if (SoundMgr.Sound)
            {
                GetComponent<AudioSource>().Play();   
            }
        }

        public void SetText( int index)
        {
            _labelText.text = string.Format(LocalizationManager.GetTranslation("Tower/完美"), index);
        }

        void Update()
        {
            // Counts down by frame time, so with the default of 1 the object is removed about a
            // second after it spawns.
            delay -= Time.deltaTime;
            if (delay <= 0 )
            {
                Destroy(gameObject);   
            }
        }

    }
}
