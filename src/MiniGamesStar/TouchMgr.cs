/*
 * Each frame, OnUpdate turns a left mouse press into a board action. Init has to run first, to set
 * the singleton and find the camera object named "GameCamera". A press goes to the color-change
 * menu, to the hammer tool, or to normal matching. In touch-twice mode the first press selects a
 * group, which isSelected records, and the next press on that group removes it. Otherwise a single
 * press selects and removes at once. The static IsCanTouch blocks presses once a removal starts,
 * and Reset turns them back on.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
namespace MiniGamesStar
{
    public class TouchMgr
    {
        /// <summary>
        /// Static gate checked before any press is handled. It is set to false when a removal
        /// starts, and in this file only Reset sets it to true.
        /// </summary>
        public static bool IsCanTouch = true;
        /// <summary>
        /// True once a press hit a star, so in touch-twice mode the next press decides between
        /// confirming and reselecting.
        /// </summary>
        private bool isSelected = false;

        private Camera _camera;

        public static TouchMgr Instance { get; set; }

        public void Init()
        {
            Instance = this;
            _camera = GameObject.Find("GameCamera").GetComponent<Camera>();
        }

        public void Reset()
        {
            this.ClearSelectTwoMode();
            isSelected = false;
            IsCanTouch = true;
        }

        public void ClearSelectTwoMode()
        {
            // Clears every grouped star's highlight, then empties the shared Friends list.
            this.isSelected = false;
            List<StarItem> friends = MatchMgr.Instance.Friends;
            if (friends.Count > 0)
            {
                for (int i = 0; i < friends.Count; i++)
                {
                    friends[i].ClearSelectState();
                }

                MatchMgr.Instance.Friends.Clear();
            }
        }

        public void OnUpdate()
        {
            // Converted each frame, even when there is no press.
            var mouse = _camera.ScreenToWorldPoint(Input.mousePosition);

            if (IsCanTouch && Input.GetMouseButtonDown(0))
            {
                // Any press first clears the current hint.
                MatchMgr.Instance.ClearHint();

                //换色
                if (MatchMgr.Instance.IsChangingColor)
                {
                    bool isTouch = false;
                    //点击色块区域
                    var index = MatchMgr.Instance.IsTouchOnChangeColorMenu(mouse);
                    // A negative index means the press was outside the menu. Index 10 closes the
                    // menu without changing color, and any other index is cast to E_StarType.
                    if (index == 10 || index >= 0)
                    {
                        if (index != 10)
                        {
                            MatchMgr.Instance.ChangeStarColor((E_StarType) index);
                        }

                        MatchMgr.Instance.ShowChangeColor(false, null);
                        UIGame.Instance.StopChangeColorAnim();
                        isTouch = true;
                    }

                    //换色星星选择
                    if (!isTouch)
                    {
                        // If the menu was not hit, pressing a star makes it the target of the
                        // color change.
                        var star = IsTouchOnStar(mouse);
                        if (star != null)
                        {
                            MatchMgr.Instance.ShowChangeColor(true, star);
                        }
                    }
                }
                //洗牌工具
                else if (MatchMgr.Instance.IsHammering)
                {
                    var star = IsTouchOnStar(mouse);
                    if (star != null)
                    {
                        MatchMgr.Instance.ShowHammer(true, star);
                    }
                }
                else
                {
                    //第一次选中一个星星
                    if (!this.isSelected && ModuleStar.Instance.IsTouchTwiceMode)
                    {
                        // TouchOnStar fills Friends through StarItem.TouchOn, which in this mode
                        // also calls Selected.
                        TouchOnStar(mouse);
                        if (MatchMgr.Instance.Friends.Count > 0)
                        {
                            UIGame.Instance.ShowMatchTip(MatchMgr.Instance.Friends.Count);
                            SeldeNex.SoundMgr.PlaySoundByID(SoundDefine.Star_Select);
                        }
                    }
                    else
                    {
                        bool isSelectState = false;
                        // In single-touch mode, the group is built and tested on the same press.
                        if (!ModuleStar.Instance.IsTouchTwiceMode)
                        {
                            TouchOnStar(mouse);
                        }

                        Vector3 touchPos = Vector3.zero;
                        // Checks whether the press lies on a star of the current group. touchPos
                        // records that star's world position for the removal.
                        for (int i = 0; i < MatchMgr.Instance.Friends.Count; i++)
                        {
                            if (MatchMgr.Instance.Friends[i].IsTouchOn(mouse))
                            {
                                touchPos = MatchMgr.Instance.Friends[i].transform.position;
                                isSelectState = true;
                                break;
                            }
                        }

                        // In touch-twice mode, Selected is called and isSelected is cleared before
                        // the outcome is decided.
                        if (ModuleStar.Instance.IsTouchTwiceMode)
                        {
                            MatchMgr.Instance.Selected();
                            this.isSelected = false;
                        }

                        if (isSelectState)
                        {
                            // Blocks input for the rest of the removal.
                            TouchMgr.IsCanTouch = false;
                            MatchMgr.Instance.RemoveSelectedStars(touchPos);
                        }
                        else
                        {
                            // A press outside the group starts over with the star under the press.
                            // In single-touch mode this repeats the lookup from above.
                            TouchOnStar(mouse);

                            // The tip shows only when TouchOnStar actually hit a star.
                            if (this.isSelected && MatchMgr.Instance.Friends.Count > 0)
                            {
                                UIGame.Instance.ShowMatchTip(MatchMgr.Instance.Friends.Count);
                            }
                        }
                    }
                }
            }
        }

        void TouchOnStar(Vector3 position)
        {
            // Takes the first active star whose TouchOn is true, so its side effects happen for
            // that star only. This method only ever sets isSelected to true and never clears it.
            StarItem item = null;
            for (int i = 0; i < MatchMgr.Instance.ListStars.Count; i++)
            {
                if (MatchMgr.Instance.ListStars[i].gameObject.activeSelf &&
                    MatchMgr.Instance.ListStars[i].TouchOn(position))
                {
                    item = MatchMgr.Instance.ListStars[i];
                    break;
                }
            }

            if (item)
            {
                this.isSelected = true;
            }
        }

        //当前Star是否被触摸选中
        StarItem IsTouchOnStar(Vector3 position)
        {
            // A pure hit test that returns the first active star under the point, or null. It does
            // not touch Friends.
            StarItem item = null;
            for (int i = 0; i < MatchMgr.Instance.ListStars.Count; i++)
            {
                if (MatchMgr.Instance.ListStars[i].gameObject.activeSelf &&
                    MatchMgr.Instance.ListStars[i].IsTouchOn(position))
                {
                    item = MatchMgr.Instance.ListStars[i];
                    break;
                }
            }

            return item;
        }
    }
}
