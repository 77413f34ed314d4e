/*
 * A pooled pickup whose count, set through SetNum and shown in its label, is the number of body
 * segments the player gains on touching it.
 */
using UnityEngine;

namespace MiniGames.Snake
{
    public class Food:Item
    {
        private TextMesh _labelNum;
        private int _num = 0;
        public int Num
        {
            get { return _num; }
            private set
            {
                _num = value;
                _labelNum.text = _num.ToString();
            }
        }

        public override void Init()
        {
            _labelNum = transform.Find("Num").GetComponent<TextMesh>();
            GoType = E_GoType.Food;
        }

        public void SetNum(int num)
        {
            Num = num;
        }

    }
}
