/*
 * Each star is a single piece on a grid board. Its Point packs column and row as x*10000+y, and
 * setting Point places the transform at that cell's center and moves its touch rectangle there
 * too. TouchOn tests that rectangle and has MatchMgr rebuild its Friends list around the touched
 * star. RunY, RunX and MoveToPos tween the transform with DOTween and write the new Point only
 * when the tween completes, so grid state follows the finished animation. The other methods toggle
 * the selection border, the sort order and looping scale tweens. Init must run first, since it
 * creates the SpriteRenderer that the other methods use.
 */
using System;
using DG.Tweening;
using UnityEngine;
namespace MiniGamesStar
{
    public class StarItem : MonoBehaviour
    {
        /// <summary>
        /// Packed cell and its split parts. _pointX and _pointY are written only by the Point
        /// setter, which derives them from _point.
        /// </summary>
        private int _pointX, _pointY, _point;

        public int PointX
        {
            get => _pointX;
        }

        public int PointY
        {
            get => _pointY;
        }

        /// <summary>
        /// 平面坐标点 x*10000+y
        /// </summary>
        public int Point
        {
            get { return _point; }
            set
            {
                // Example: 30007 splits into x = 30007 / 10000 = 3 and y = 30007 % 10000 = 7. The
                // split is only exact while y stays below 10000.
                _point = value;
                _pointX = _point / 10000;
                _pointY = _point % 10000;

                // SetPosition reads the freshly split _pointX and _pointY, so it has to run after
                // them.
                SetPosition();
            }
        }

        public E_StarType ItemType { get; set; }

        private GameObject _goWgBorder;
        private Sequence _tweenHint, _tweenChangeColor;
        private SpriteRenderer _sprite;

        #region 坐标相关

        //每个星星的宽度
        private const float _width = 72;
        /// <summary>
        /// Half a cell, 36 units. Adding it to a cell's corner gives the cell center.
        /// </summary>
        private const float _widthHalf = _width / 2;

        /// <summary>
        /// Square hit area, one cell wide, in world space. Init sets its size and SetPosition moves
        /// it.
        /// </summary>
        private Rect _rect;

        /// <summary>
        /// Seconds per cell travelled in RunX and RunY. For example, a fall of 3 rows takes 3 *
        /// 0.05 = 0.15 s.
        /// </summary>
        private float t = 0.05f;
        private const float OffsetY = 12.8f;

        #endregion

        /// <summary>
        /// True while the star is not in the selected look. Swap flips it and ClearSelectState
        /// forces it back to true.
        /// </summary>
        private bool isDefault = true;

        #region 生命周期

        /// <summary>
        /// Creates the SpriteRenderer at sort order 1 and sizes the hit rectangle. SetSprite, Swap
        /// and the hammer methods all dereference _sprite, so this must be called before them.
        /// </summary>
        public void Init()
        {
            gameObject.layer = LayerMask.NameToLayer("Game");
            _sprite = gameObject.AddComponent<SpriteRenderer>();
            _sprite.sortingOrder = 1;
            _rect = new Rect(0, 0, _width, _width);
        }

        public void SetSprite(Sprite sprite)
        {
            _sprite.sprite = sprite;
        }

        #endregion

        void SetPosition()
        {
            // Example: cell (2,5) gives local position (2*72+36, 5*72+36) = (180, 396).
            transform.localPosition = new Vector2((_pointX * _width) + _widthHalf,
                (_pointY * _width) + _widthHalf);
            // The rectangle is built from the world position while the placement uses local
            // coordinates, so hit tests line up with world-space touch points.
            _rect.x = transform.position.x - _widthHalf;
            _rect.y = transform.position.y - _widthHalf;
        }

        #region 触发相关

        /// <summary>
        /// 当前星星是否被触摸
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public bool TouchOn(Vector3 pos)
        {
            // On a hit, this does more than the test. It empties MatchMgr.Friends and refills it
            // with this star's group, and in touch-twice mode it also calls Selected. IsTouchOn is
            // the plain test with none of these effects.
            var isTouched = _rect.Contains(pos);
            if (isTouched)
            {
                MatchMgr.Instance.Friends.Clear();
                MatchMgr.Instance.GetFriends(this, MatchMgr.Instance.Friends);
                if (ModuleStar.Instance.IsTouchTwiceMode)
                {
                    MatchMgr.Instance.Selected();
                }
            }

            return isTouched;
        }

        public bool IsTouchOn(Vector3 pos)
        {
            return _rect.Contains(pos);
        }

        /// <summary>
        /// test
        /// </summary>
        private void OnDrawGizmos()
        {
            // Draws the hit rectangle's four edges in the Scene view. Width is used for both sides
            // because the rectangle is square.
            Gizmos.DrawLine(new Vector3(_rect.x, _rect.y, 0), new Vector3(_rect.x + _rect.width, _rect.y, 0));
            Gizmos.DrawLine(new Vector3(_rect.x, _rect.y, 0), new Vector3(_rect.x, _rect.y + _rect.width, 0));
            Gizmos.DrawLine(new Vector3(_rect.x + _rect.width, _rect.y, 0),
                new Vector3(_rect.x + _rect.width, _rect.y + _rect.width, 0));
            Gizmos.DrawLine(new Vector3(_rect.x, _rect.y + _rect.width, 0),
                new Vector3(_rect.x + _rect.width, _rect.y + _rect.width, 0));
        }

        #endregion

        #region 运动相关

        /// <summary>
        /// 垂直掉落
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public float RunY(int p)
        {
            // Unpacks the target cell the same way the Point setter does.
            var pointX = p / 10000;
            var pointY = p % 10000;
            // Duration scales with row distance. For example, going from row 6 to row 2 takes 4 *
            // 0.05 = 0.2 s.
            float time = Mathf.Abs(pointY - _pointY) * t;
            var pos = GetPosition(pointX, pointY);
            // Top edge of the current cell, half a cell above its center. The star lifts there for
            // 0.1 s before it moves to the target.
            float y = (_pointY + 1) * _width;
            Sequence sequence = DOTween.Sequence();
            sequence.Append(this.transform.DOLocalMoveY(y, 0.1f));
            sequence.Append(this.transform.DOLocalMove(pos, time));
            // Point is written only when the sequence ends, which also snaps the star to the exact
            // cell center through SetPosition. MatchMgr is then told the new cell.
            sequence.AppendCallback(() =>
            {
                Point = p;
                MatchMgr.Instance.UpdatePoint(this);

                GameMgrStar.Instance.PlayFallAudio();
            });
            // The returned time leaves out the 0.1 s lift, so the whole sequence runs 0.1 s longer
            // than this value.
            return time;
        }

        Vector2 GetPosition(int x, int y)
        {
            return new Vector2((x * _width) + _widthHalf,
                (y * _width) + _widthHalf);
        }

        /// <summary>
        /// 左右移动
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public float RunX(int p)
        {
            var pointX = p / 10000;
            var pointY = p % 10000;
            // Only the column distance sets the duration. For example, 2 columns take 0.1 s.
            float time = Mathf.Abs(pointX - _pointX) * t;
            var pos = GetPosition(pointX, pointY);
            Sequence sequence = DOTween.Sequence();
            sequence.Append(this.transform.DOLocalMove(pos, time));
            sequence.AppendCallback(() =>
            {
                Point = p;

                MatchMgr.Instance.UpdatePoint(this);

                GameMgrStar.Instance.PlayFallAudio();
            });
            return time;
        }

        /// <summary>
        /// 重新开始一局游戏时，所有星星的掉落运动
        /// </summary>
        /// <param name="delay"></param>
        /// <returns></returns>
        public float Drop(float delay)
        {
            // Moves the star 1280 units straight up, then tweens it back to its current spot.
            var pos = transform.localPosition;
            transform.localPosition = new Vector3(pos.x, pos.y + 1280, pos.z);

            // Random stagger between 0 and 0.2 s. Only this part is returned, not the caller's
            // delay.
            float time = UnityEngine.Random.Range(0, 0.2f);

            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(time + delay).Append(transform.DOLocalMove(pos, 0.3f).SetEase(Ease.Linear));
            // Realigns the transform and hit rectangle to Point's cell once the fall ends.
            sequence.AppendCallback(SetPosition);
            return time;
        }

        #endregion

        #region 交换动画

        /// <summary>
        /// 交换之前动画
        /// </summary>
        public void MoveToPos(int targetPoint, Vector3 targetPos)
        {
            // Point is applied only on completion, so the star then snaps to targetPoint's cell
            // center. Unlike RunX and RunY, this does not call MatchMgr.UpdatePoint.
            transform.DOLocalMove(targetPos, 0.3f).OnComplete(() =>
            {
                Point = targetPoint;
            });
        }

        #endregion

        #region 选中状态下显示动画

        /// <summary>
        /// 交换动画
        /// </summary>
        public void Swap()
        {
            // The first call shows the border and bobs the star 22 units up and back with a raised
            // sort order. The next call only hides the border.
            if (isDefault)
            {
                ShowBg(true);
                var pos = transform.localPosition + Vector3.up * 22;
                SetSortOrderOver();
                Sequence sequence = DOTween.Sequence();
                // transform.localPosition is read while the sequence is being built, so the second
                // tween returns to the original spot.
                sequence.Append(transform.DOLocalMove(pos, 0.12f)).Append(
                        transform.DOLocalMove(transform.localPosition, 0.18f))
                    .AppendCallback(ResetSortOrder);
            }
            else
            {
                ShowBg(false);
            }

            isDefault = !isDefault;
        }

        /// <summary>
        /// 清理所有选中状态
        /// </summary>
        public void ClearSelectState()
        {
            // Unlike Swap, this always ends in the unselected look, whatever isDefault was.
            ResetSortOrder();
            ShowBg(false);
            isDefault = true;
        }

        /// <summary>
        /// On show, the border is fetched from ModuleStar once, then parented, centered and scaled
        /// to 1.02. On hide, it is handed back and the reference is dropped, so the next show
        /// fetches a new one.
        /// </summary>
        void ShowBg(bool show)
        {
            if (show)
            {
                if (_goWgBorder == null)
                {
                    _goWgBorder = ModuleStar.Instance.GetWhiteSelectedBorder();
                    _goWgBorder.transform.SetParent(transform);
                    _goWgBorder.transform.localPosition = Vector3.zero;
                    _goWgBorder.transform.localScale = 1.02f * Vector3.one;
                }

                _goWgBorder.SetActive(true);
            }
            else
            {
                if (_goWgBorder != null)
                {
                    ModuleStar.Instance.RemoveWhiteSelectedBorder(_goWgBorder);
                }

                _goWgBorder = null;
            }
        }

        void SetSortOrderOver()
        {
            // Sort order 4 draws above normal stars at 1 and above the hammer border at 2.
            _sprite.sortingOrder = 4;
        }

        void ResetSortOrder()
        {
            _sprite.sortingOrder = 1;
        }

        #endregion

        #region 移除动画

        /// <summary>
        /// Hands the star to ModuleStar and spawns a particle effect of this star's type at its
        /// world position.
        /// </summary>
        public void Remove()
        {
            ModuleStar.Instance.RemoveStarItem(this);
            ParticleMgr.Instance.AddParticle(transform.position, ItemType);
        }

        #endregion

        #region 提示动画

        public void ShowHint(bool isShow)
        {
            if (isShow)
            {
                // The tween is built once with autokill off, so it can be paused and replayed. It
                // loops forever, yoyoing the scale between the current scale and 0.8 every 0.4 s.
                if (_tweenHint == null)
                {
                    _tweenHint = DOTween.Sequence();
                    _tweenHint.Append(transform.DOScale(0.8f, 0.4f).SetEase(Ease.Linear)).SetAutoKill(false)
                        .SetLoops(-1, LoopType.Yoyo);
                }

                // Scale is reset before playing and after pausing, so a paused loop never leaves
                // the star shrunk.
                transform.localScale = Vector3.one;
                _tweenHint.Play();
            }
            else
            {
                if (_tweenHint != null)
                {
                    _tweenHint.Pause();
                }

                transform.localScale = Vector3.one;
            }
        }

        #endregion

        #region 换色动画

        public void PlayChangeColorAnim()
        {
            // A separate looping tween of the same form as the hint. ResetChangeColorAnim pauses
            // it and restores the scale.
            if (_tweenChangeColor == null)
            {
                _tweenChangeColor = DOTween.Sequence();
                _tweenChangeColor.Append(transform.DOScale(0.8f, 0.4f).SetEase(Ease.Linear)).SetAutoKill(false)
                    .SetLoops(-1, LoopType.Yoyo);
            }

            _tweenChangeColor.Play();
        }

        public void ResetChangeColorAnim()
        {
            if (_tweenChangeColor != null)
            {
                _tweenChangeColor.Pause();
            }

            transform.localScale = Vector3.one;
        }

        #endregion

        #region 强洗模式下双击星星的动画

        public void PlayHammerAnim()
        {
            // Shows the border at sort order 2 under the star, enlarges the star to 1.1 and raises
            // the star's sort order to 4.
            ShowBg(true);
            if (_goWgBorder != null)
            {
                _goWgBorder.GetComponent<SpriteRenderer>().sortingOrder = 2;
            }

            transform.localScale = Vector3.one * 1.1f;
            SetSortOrderOver();
        }

        public void ResetHammerAnim()
        {
            if (_goWgBorder != null)
            {
                // The border's sort order is lowered before ShowBg(false) hands it back to
                // ModuleStar.
                _goWgBorder.GetComponent<SpriteRenderer>().sortingOrder = 0;
            }

            ShowBg(false);
            transform.localScale = Vector3.one;
            ResetSortOrder();
        }

        #endregion
    }
}
