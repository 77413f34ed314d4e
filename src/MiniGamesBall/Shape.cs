/*
 * Base for the numbered target shapes. Each carries a hit count, Scores, shown on its TextMesh and
 * coloured by a gradient over cellColors. SpawnPoint.Spwan sets its colours, count, spawn point
 * and position. Each ball collision lowers the count by one and adds a point; at zero the shape
 * returns to its pool and leaves its spawn point. Crosses skip counts and colours and extend the
 * collision handling.
 */
using System;
using UnityEngine;

namespace MiniGamesBall
{
    public class Shape : MonoBehaviour
    {
        public float             ClampAngle = 10;

        public ShapeType         Type;
        public bool              NeedRotation = true;

        public TextMesh          Text;

        public float             R;

        public int               Scores;

        public Color Color
        {
            get
            {
                // Reads the SpriteRenderer found in Awake, so Color is usable only after Awake.
                return spriteRenderer.color;
            }
            set
            {
                //十字架 不需要改变颜色
                if(Type != ShapeType.Cross)
                {
                    spriteRenderer.color = value;
                }
            }
        }
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// Spawn point whose list holds this shape; cleared once the shape leaves so it is not
        /// removed twice.
        /// </summary>
        protected   SpawnPoint   _sp;
        private     int          colorStep;
        private     Color[]      colors;
        protected virtual void Awake()
        {
            Text            = GetComponentInChildren<TextMesh>();
            spriteRenderer  = GetComponent<SpriteRenderer>();
        }
        protected virtual void Start()
        {

        }
        public virtual void OnEnable()
        {

        }
        protected virtual void Update()
        {

        }
        public virtual void SetPositon(Vector3 startPositon)
        {
            transform.position      = startPositon;
            if (NeedRotation)
            {
                RandomRotation();
            }
        }
        protected  virtual void RandomRotation()
        {
            // Tilt is random between -ClampAngle and +ClampAngle degrees (±10 by default). The
            // number is set upright again so it stays readable.
            var angle               = UnityEngine.Random.Range(-ClampAngle,ClampAngle);
            transform.rotation      = Quaternion.Euler(0, 0, angle);
            if(Text!=null)
            {
                Text.transform.rotation=Quaternion.identity;
            }
        }

        public void SetSpawnPoint(SpawnPoint sp)
        {
            _sp                     = sp;
        }

        public virtual  void SetScores(int scores)
        {
            //十字架     不显示 
            if(Type == ShapeType.Cross)
            {
                return;
            }
            // Crosses return before this, so they show no number and their colour is left as is.
            Scores          = scores;
            if (Text != null)
            {
                Text.text   = Scores.ToString();
            }
            Color           = GetColorFromCount(Scores);
        }

        /// <summary>
        /// 移动结束回调
        /// </summary>
        public virtual void EndMove()
        {

        }

        /// <summary>
        /// 是否得分的响应，血减1，当血等于0则得分+1
        /// </summary>
        /// <param name="collision"></param>
        protected virtual void OnCollisionEnter2D(Collision2D collision)
        {
            // Example: a shape at 3 drops to 2 and is recoloured. A shape at 1 drops to 0 and is
            // pooled. The score rises on every hit, including the last.
            Scores      -= 1;
            SetScores(Scores);
            if (Scores == 0)
            {
                GameMgrBall.Instance.ObjectPoolManager.ReturnItem(Type.ToString(), gameObject);
                _sp.RemoveShape(this);
                _sp                 = null;
            }
            GameMgrBall.Instance.AddScore();
        }

        //设置方块的颜色
        public void SetColors(Color[]  colors,int colorStep)
        {
            // Must run before SetScores can colour the shape, because GetColorFromCount reads
            // colors and colorStep; Spwan calls it first. The colour is recomputed from the
            // current Scores.
            this.colors             = colors;
            this.colorStep          = colorStep;
            Color                   = GetColorFromCount(Scores);
        }

        private Color GetColorFromCount(int count)
        {
            // Band i covers counts below (i+1)*colorStep. Example: step 10 and count 15 gives band
            // 1, halfway from colors[1] to colors[2].
            for(int i=0;i<colors.Length-1;i++)
            {
                int cellCount        = (i + 1) * colorStep;
                if(count < cellCount)
                {
                    return Color.Lerp(colors[i], colors[i + 1], (count - i * colorStep) * 1.0f / colorStep);
                }
            }
            // Counts of (colors.Length-1)*colorStep and above get the last colour; with 5 colours
            // and step 10 that is 40 and up.
            return colors[colors.Length-1];
        }
    }
}
