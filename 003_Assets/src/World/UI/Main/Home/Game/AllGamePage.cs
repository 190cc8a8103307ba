/*
 * Shows a game list as a three-panel carousel with up to four items per panel. The middle panel is
 * drawn at full opacity and its two neighbours are dimmed. _currentPanelIndex, from 1 to 3,
 * selects which of panel1, panel2 and panel3 is in the middle, and the left and right panels
 * follow from it cyclically. InitData lays out the first two pages. PageUpDown then rotates the
 * carousel one step, loads the newly exposed side panel and drives an Animator through the
 * CurrentPanelIndex and ToPrevious parameters. Item clicks go to a callback set through
 * SetOnItemClickCallBack.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Model.Response;
using UI.Base;
using UI.Main.Utils;
using Network;
using UnityEngine;
using UnityEngine.UI;
using Utils.Image;
using Object = UnityEngine.Object;
using Texture = UnityEngine.Texture;

namespace UI.Main.Home.Game
{
    public class AllGamePage : MonoBehaviour
    {
        /// <summary>
        /// Filled in Awake in the order panel1, panel2, panel3; the GetMiddlePanel, GetRightPanel
        /// and GetLeftPanel lookups index into it by position.
        /// </summary>
        private List<Transform> panelList = new List<Transform>();
        public GameObject gamePageObject;
        private GamePage gamePage;
        private const string Str_CurrentPanelIndex = "CurrentPanelIndex", Str_ToPrevious = "ToPrevious";
        private Animator _animator;
        protected CallBack<GetGameResponse.GameItem> OnItemCallBack;
        /// <summary>
        /// Which panel is in the middle: 1 for panel1, 2 for panel2, 3 for panel3.
        /// </summary>
        int _currentPanelIndex;
        /// <summary>
        /// Page shown last; PageUpDown compares the new page index with it to pick the slide
        /// direction.
        /// </summary>
        int _currentPageIndex;
        private FillDataCallBack fillDataCallBack;

        protected void Awake()
        {
            gamePage = gamePageObject.GetComponent<GamePage>();
            panelList.Add(transform.Find("panel1"));
            panelList.Add(transform.Find("panel2"));
            panelList.Add(transform.Find("panel3"));
            _animator = transform.GetComponent<Animator>();
            // Starts with panel2 in the middle, the same layout InitData sets.
            _currentPanelIndex = 2;
            _currentPageIndex = 1;
            HideAll();
        }

        public void SetOnItemClickCallBack(CallBack<GetGameResponse.GameItem> callBack)
        {
            OnItemCallBack = callBack;
        }
        public delegate void FillDataCallBack();

        /// <summary>
        /// Jumps the animator to the state named after the current middle panel; with panel2 in the
        /// middle nothing is played.
        /// </summary>
        public void resetAnimator()
        {
           if(_currentPanelIndex == 3)
                _animator.Play("3");
           if(_currentPanelIndex == 1)
                _animator.Play("1");
        }

        /// <summary>
        /// Worked example: with the middle index at 2 on page 1, a call with pageIndex 2 runs
        /// toNext. That makes panel3 the middle panel and fills panel1, now on the right, with the
        /// given items. It then stores 2 as the current page and re-applies opacity. An equal or
        /// lower pageIndex goes to toPrev instead.
        /// </summary>
        public void PageUpDown(List<GetGameResponse.GameItem> data, int pageIndex, int totalPage)
        {
            // These hide checks use the panel arrangement from before the rotation below.
            if (pageIndex == 1)
                GetRightPanel().gameObject.SetActive(false);
            if (pageIndex == totalPage)
                GetLeftPanel().gameObject.SetActive(false);
            if (pageIndex > _currentPageIndex)
            {
                toNext(data);
            }
            else
            {
                toPrev(data);
            }
            _currentPageIndex = pageIndex;
            // Must run after the rotation, because the middle and side panels have changed.
            SetAlpha();
        }

        public void SetAlpha()
        {
            SetEnableAlpha(GetMiddlePanel(), false);
            SetEnableAlpha(GetRightPanel(), true);
            SetEnableAlpha(GetLeftPanel(), true);
        }

        /// <summary>
        /// Passing true dims every child board to 0.4 and false sets them to 1. All children are
        /// visited, including hidden ones, so each child must contain the GameContent subtree.
        /// </summary>
        private void SetEnableAlpha(Transform Page, bool enable)
        {
            for (int i=Page.childCount-1; i>=0; i--)
            {
                Transform board = Page.GetChild(i);
                float alpha = 1f;
                if (enable)
                    alpha = 0.4f;
                setAlpha(alpha, board);
            }
        }

        private void setAlpha(float alpha, Transform obj)
        {
            RawImage headImage = obj.Find("GameContent/RawImage").GetComponent<RawImage>();
            headImage.color = new UnityEngine.Color(headImage.color.r, headImage.color.g, headImage.color.b, alpha);
            Text text = obj.Find("GameContent/Text").GetComponent<Text>();
            text.color = new UnityEngine.Color(text.color.r, text.color.g, text.color.b, alpha);
            // Flag visibility follows opacity: boards below 0.9 hide their flag and full-opacity
            // boards show it.
            if (alpha < 0.9)
            {
                obj.Find("GameContent/Flag").gameObject.SetActive(false);
            }
            else
            {
                obj.Find("GameContent/Flag").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Index 1 gives panel1, 2 gives panel2, and any other value gives panel3.
        /// </summary>
        private Transform GetMiddlePanel()
        {
            if (_currentPanelIndex == 1)
                return panelList[0];
            if (_currentPanelIndex == 2)
                return panelList[1];
            return panelList[2];
        }

        /// <summary>
        /// The next panel in cyclic order: 1 gives panel2, 2 gives panel3, and anything else gives
        /// panel1.
        /// </summary>
        private Transform GetRightPanel()
        {
            if (_currentPanelIndex == 1)
                return panelList[1];
            if (_currentPanelIndex == 2)
                return panelList[2];
            return panelList[0];
        }

        /// <summary>
        /// The previous panel in cyclic order: 1 gives panel3, 2 gives panel1, and anything else
        /// gives panel2.
        /// </summary>
        private Transform GetLeftPanel()
        {
            if (_currentPanelIndex == 1)
                return panelList[2];
            if (_currentPanelIndex == 2)
                return panelList[0];
            return panelList[1];
        }

        /// <summary>
        /// Moves the middle one step back (1 to 3, 2 to 1, 3 to 2) and passes the old index to the
        /// animator with ToPrevious true. It then fills the new left panel with at most the first
        /// four items.
        /// </summary>
        private void toPrev(List<GetGameResponse.GameItem> data)
        {
            if (_currentPanelIndex == 1)
            {
                _currentPanelIndex = 3;
                _animator.SetInteger(Str_CurrentPanelIndex, 1);
                _animator.SetBool(Str_ToPrevious, true);
            }
            else if (_currentPanelIndex == 2)
            {
                _currentPanelIndex = 1;
                _animator.SetInteger(Str_CurrentPanelIndex, 2);
                _animator.SetBool(Str_ToPrevious, true);
            }
            else if (_currentPanelIndex == 3)
            {
                _currentPanelIndex = 2;
                _animator.SetInteger(Str_CurrentPanelIndex, 3);
                _animator.SetBool(Str_ToPrevious, true);
            }

            if (data != null && data.Count > 0)
                FillData(GetLeftPanel(), data.GetRange(0, data.Count > 4 ? 4 : data.Count));
        }

        /// <summary>
        /// Moves the middle one step forward (1 to 2, 2 to 3, 3 to 1) and passes the old index with
        /// ToPrevious false. It then loads up to four items into the new right panel; null or empty
        /// data leaves that panel's contents as they were.
        /// </summary>
        private void toNext(List<GetGameResponse.GameItem> data)
        {
            if (_currentPanelIndex == 1)
            {
                _currentPanelIndex = 2;
                _animator.SetInteger(Str_CurrentPanelIndex, 1);
                _animator.SetBool(Str_ToPrevious, false);
            }
            else if (_currentPanelIndex == 2)
            {
                _currentPanelIndex = 3;
                _animator.SetInteger(Str_CurrentPanelIndex, 2);
                _animator.SetBool(Str_ToPrevious, false);
            }
            else if (_currentPanelIndex == 3)
            {
                _currentPanelIndex = 1;
                _animator.SetInteger(Str_CurrentPanelIndex, 3);
                _animator.SetBool(Str_ToPrevious, false);
            }
            if (data != null && data.Count > 0)
                FillData(GetRightPanel(), data.GetRange(0, data.Count > 4 ? 4 : data.Count));
        }

        /// <summary>
        /// Resets to the start. Panels are placed at x -1450, 0 and 1450 with the side panels
        /// scaled to 0.8; the animator gets parameter 0 and state 2; panel2 is in the middle on
        /// page 1. With 10 items panel2 gets items 0 to 3 and panel3 gets items 4 to 7. With 6
        /// items panel3 gets items 4 and 5. panel1 stays hidden.
        /// </summary>
        public void InitData(List<GetGameResponse.GameItem> data)
        {
            panelList[0].localPosition = new Vector3(-1450, 0, 0);
            panelList[0].localScale = new Vector3(0.8f, 0.8f, 1);
            panelList[1].localPosition = new Vector3(0, 0, 0);
            panelList[1].localScale = new Vector3(1f, 1f, 1);
            panelList[2].localPosition = new Vector3(1450, 0, 0);
            panelList[2].localScale = new Vector3(0.8f, 0.8f, 1);
            _animator.SetInteger(Str_CurrentPanelIndex, 0);
            _animator.SetBool(Str_ToPrevious, true);
            _animator.Play("2");
            _currentPanelIndex = 2;
            _currentPageIndex = 1;
            HideAll();
            if(data.Count > 0)
                FillData(panelList[1], data.GetRange(0, data.Count > 4 ? 4 : data.Count));
            if(data.Count > 4)
                FillData(panelList[2], data.GetRange(4, data.Count > 8 ? 4 : (data.Count - 4)));
            gamePage.enablePageBtn();
            SetAlpha();
        }

        /// <summary>
        /// Requires at least one item, because data[0] is read unconditionally; callers check Count
        /// first. Each fill unloads unused assets and forces a collection before showing the panel
        /// and resetting its four slots.
        /// </summary>
        private void FillData(Transform panel, List<GetGameResponse.GameItem> data)
        {
            //GC
            Resources.UnloadUnusedAssets();
            GC.Collect();
            
            panel.gameObject.SetActive(true);
            // All four slots are hidden first, so slots beyond data.Count stay hidden when a panel
            // is reused for a shorter page.
            HideAllGameItem(panel);
            FillGameItem(panel.Find("GameItem1"), data[0]);
            if (data.Count > 1)
                FillGameItem(panel.Find("GameItem2"), data[1]);
            if (data.Count > 2)
                FillGameItem(panel.Find("GameItem3"), data[2]);
            if (data.Count > 3)
                FillGameItem(panel.Find("GameItem4"), data[3]);
        }

        void HideAllGameItem(Transform panel)
        {
            panel.Find("GameItem1").gameObject.SetActive(false);
            panel.Find("GameItem2").gameObject.SetActive(false);
            panel.Find("GameItem3").gameObject.SetActive(false);
            panel.Find("GameItem4").gameObject.SetActive(false);
        }


        private void FillGameItem(Transform gameItemBoard, GetGameResponse.GameItem data)
        {
            gameItemBoard.gameObject.SetActive(true);
            RawImage headImage = gameItemBoard.transform.Find("GameContent/RawImage").GetComponent<RawImage>();
            // Cleared before the coroutine loads the new cover, so the previous image is not shown
            // in the meantime.
            headImage.texture = null;
            // A missing item or cover URL is passed on as an empty string.
            var url = ImageUtils.GetImageUrl(data?.main_cover_url ?? "");
            StartCoroutine(ImageUtils.SetImage(headImage, url));
            Text text = gameItemBoard.Find("GameContent/Text").GetComponent<Text>();
            text.text = data.exname;
            var contentFlag = gameItemBoard.Find("GameContent/Flag").GetComponent<ContentFlag>();
            contentFlag.setFlagByGameItem(data);
            Button gameBoardBtn = gameItemBoard.Find("GameContent").GetComponent<Button>();
            // Existing listeners are removed first because the same board is refilled on later
            // pages; without this, one click would fire several callbacks.
            gameBoardBtn.onClick.RemoveAllListeners();
            gameBoardBtn.onClick.AddListener(delegate
            {
                // Fires with the item captured at fill time; nothing happens while no callback is
                // set.
                OnItemCallBack?.Invoke(data);
            });
            AudioSourceCommon.AttachPointEnterAudio(gameItemBoard.Find("GameContent"));
        }

        public void HideAll()
        {
            // Lets HideAll be called before Awake has filled panelList.
            if (panelList.Count == 0)
                return;
            panelList[0].gameObject.SetActive(false);
            panelList[1].gameObject.SetActive(false);
            panelList[2].gameObject.SetActive(false);
        }

        /// <summary>
        /// Re-enables the GamePage page buttons, the same call InitData makes directly.
        /// </summary>
        public void AnimationDone()
        {
            gamePage.enablePageBtn();

        }

    }
}
