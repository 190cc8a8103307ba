/*
 * Builds the old program's screens in code: Main, Play and Image each take a root that already
 * exists and add its child objects, arrays, cross-references and listeners. Main passes each panel
 * in uilist (indices 1 to 6) to its own private builder, and Play handles the play scene's
 * controller root, menus, in-player detail, video list and coupon panels in turn. Every builder
 * goes through the helpers at the end. Child makes a named child, and Adopt and Field wrap an
 * existing element in a new holder. Use swaps a field's engine-made placeholder for the real
 * object and destroys the placeholder. Posters, Cards, Buttons, Texts and Toggles make numbered or
 * labelled rows.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    // The OLD program's screens as its scenes hold them: the panels of EVDELIAMainUi (search, history/favourites,
    // leaderboard, user centre, video detail, special subject, notice), the play scenes' menus and the image viewer.
    // Fields the engine fills by itself (a child named after the field) are used as they come; this sets the arrays,
    // the links between panels, the inspector's button wiring and which panels start hidden.
    public static class OldScreens
    {
        public static void Main(UIMainCenter main)
        {
            // The top buttons that open search, history/favourites and the leaderboard.
            Child(main.m_additionalMenuCanvasObj.transform, "TopButtons").AddComponent<UITopButton>();
            // uilist[0] is left as it is; indices 1 to 6 go to the six panel builders, and Search
            // takes the GameObject itself while the others take a component from it.
            Search(main.uilist[1]);
            Collect(main.uilist[2].GetComponent<Collect>());
            TopList(main.uilist[3].GetComponent<TopList>());
            UserCenter(main.uilist[4].GetComponent<UIUserCenter>());
            Detail(main, main.uilist[5].GetComponent<UIVedioDetail>());
            More(main.uilist[6].GetComponent<UIMorePanel>());

            // Home: "see more" lives in the menu detail beside the channels; the panorama beside the VR channel.
            var menu = main.m_uiMainMenuDetail;
            // The home menu's "see more" panel gets a new UIMorePanel, then More fills its three
            // pages the same way as the panel at uilist[6].
            More(menu.m_morePanelObj.AddComponent<UIMorePanel>());
            // The second menu object is the VR channel; the panorama page is created under
            // m_menuPanelObj, not under that channel, so it can replace the channel when the
            // channel is hidden.
            Panorama(menu.m_menuUIObj[1].GetComponent<UIGeneralView>(), menu.m_menuPanelObj.transform);

            // The error popup of the start: it closes itself after 5 s, its button opens the VR app market.
            var error = Child(main.m_additionalMenuCanvasObj.transform, "ErrorPopup").AddComponent<UI_closeerror>();
            Click(Child(error.transform, "OpenMarket"), error.CloseError);
        }

        // The play scene's controller UI lives in a root of its own ("ControllerUI/Canvas", which PlayUIManager parents to
        // the headset's player): 0 VOD menu, 1 live menu, 2 the in-player detail with the title, 3 the video list it opens.
        public static void Play(PlayUIManager ui)
        {
            var video = ui.GetComponent<VideoPlayerManager>();
            var controllerUI = ui.controllerUI.transform;
            // The controller UI is moved into a new top-level "ControllerUI" object with a
            // "Canvas" child; with false as the second argument, its local position, rotation and
            // scale are kept rather than its world ones.
            controllerUI.SetParent(Child(new GameObject("ControllerUI").transform, "Canvas").transform, false);
            var detail = video.playSceneVideoDetail;
            detail.transform.SetParent(controllerUI, false);
            var list = Child(controllerUI, "VideoListPanel").transform;
            // The next-play tip gets a holder named "NextPlayTip" under the controller UI, so it
            // moves with that canvas.
            Adopt(ui.NextPlayTipText, controllerUI, "NextPlayTip");
            ui.HDScreenPanel.SetParent(new GameObject("HDScreen").transform, false); // the screen: "HDScreen/Panel"
            // The screen is renamed after the move so the path reads "HDScreen/Panel"; the 14
            // screen models below are created under it.
            ui.HDScreenPanel.name = "Panel";
            ui.HDScreenPanel.parent.gameObject.AddComponent<HDScreenManagerByVRMode>();
            // Passing null destroys the placeholder the engine made for BGManager and leaves the
            // field empty until the next line assigns the scene's own object.
            Use(ref ui.BGManager, null); // the background is the scene's "BGManager" root, not a child of this one
            ui.BGManager = GameObject.Find("BGManager").transform;
            ui.BGManager.gameObject.AddComponent<SeatSelectionManager>(); // the cinema's seats: pointing at one and pressing sits there

            // The VOD menu: play/pause, seek bar with its times, light, lock, settings (brightness, screen size), speed, back.
            var vod = ui.m_playMenuUIObj[0].AddComponent<PlayMenuUI>();
            ui.m_playMenuUIObj[1].AddComponent<PlayMenuUI>();
            // Both menus are hidden after PlayMenuUI is added, so the VOD menu can still be set up
            // below while it is inactive.
            foreach (var m in ui.m_playMenuUIObj) m.SetActive(false); // shown by PlayUIManager once it knows VOD or live
            var bar = Child(vod.transform, "ProgressScrollbar").AddComponent<ProgressScrollbar>();
            // The seek bar is 389 by 12 units; the two time texts are moved into the same VOD menu
            // right after.
            bar.GetComponent<RectTransform>().sizeDelta = new Vector2(389, 12);
            Use(ref bar.playUIManager, ui);
            Use(ref bar.mediaPlayer, video.mediaPlayer);
            Use(ref ui.progressScrollbar, bar);
            foreach (var t in new Component[] { ui.t_presenttime, ui.t_totaltime }) t.transform.SetParent(vod.transform, false);
            var speeds = Child(vod.m_speedPanelObj.transform, "SpeedBtns").transform;
            // Names come from the format "0.0#": 1f gives "1.0", 1.25f gives "1.25", 1.5f gives
            // "1.5" and 2f gives "2.0".
            foreach (var rate in new[] { 1f, 1.25f, 1.5f, 2f })
                Child(speeds, rate.ToString("0.0#")).AddComponent<Toggle>().onValueChanged.AddListener(on => { if (on) vod.SetPlaySpeed(rate); });
            var settings = vod.m_settings_Panel.transform;
            var screenLight = Child(settings, "ScreenBrightness").AddComponent<ScreenBrigthnesScrollbar>();
            var size = Child(settings, "ScreenSize").AddComponent<ScreenSizeScrollbar>();
            var light = Child(settings, "Brightness").AddComponent<BrightnessScrollbar>();
            // The array is typed Scrollbar, so the three settings bars are handled as plain
            // scrollbars: each gets a "Handle" with an Image and a "DragArea" with a
            // ScrollbarDragHandler.
            foreach (var s in new Scrollbar[] { screenLight, size, light })
            {
                Child(s.transform, "Handle").AddComponent<Image>();
                Child(s.transform, "DragArea").AddComponent<ScrollbarDragHandler>();
            }
            // The point light is a root object of its own, not a child of the settings panel, and
            // it reaches 50 units.
            new GameObject("CanSettingPointlight").AddComponent<Light>().range = 50;
            var brightness = settings.gameObject.AddComponent<UpdateScreenBrightness>();
            Use(ref brightness.screenBrigthnesScrollbar1, screenLight);
            Use(ref brightness.screenBrigthnesScrollbar2, screenLight);
            brightness.materials.Add(new Material(Shader.Find("Unlit/Texture")));

            // The screen models by video type (SettingPlayModel shows the one the video needs) and the subtitles.
            ui.GetComponent<SettingPlayModel>().modellist = Enumerable.Range(0, 14).Select(i => Child(ui.HDScreenPanel, "Model" + i, false)).ToArray();
            Child(controllerUI, "Subtitle").AddComponent<SubtitleManager>();

            // In-player detail: info or episodes; collect and like.
            Use(ref detail.videoPlayerManager, video);
            // shoucangBtn and dianzanBtn are GameObjects; Click adds the Button to them, and the
            // next two lines put each icon inside its button.
            Click(detail.shoucangBtn, detail.OncollectButtonClick);
            Click(detail.dianzanBtn, detail.OnlikeButtonClick);
            detail.shoucang.transform.SetParent(detail.shoucangBtn.transform, false);
            detail.dianzan.transform.SetParent(detail.dianzanBtn.transform, false);
            // Both tabs go into one ToggleGroup, so switching between info and episodes leaves
            // only one of them on.
            var tabs = Child(detail.transform, "Tabs").AddComponent<ToggleGroup>();
            foreach (var t in new[] { detail.detailToggle, detail.sitcomToggle })
            {
                t.transform.SetParent(tabs.transform, false);
                t.group = tabs;
                Child(t.transform, "Background");
                Child(t.transform, "Label").AddComponent<TextMeshProUGUI>();
            }
            // The detail scrollbar is placed in a new "Scroll View" inside the detail UI; the
            // episode scrollbar is placed the same way below.
            detail.detailScrollbar.transform.SetParent(Child(detail.m_detailUI.transform, "Scroll View").transform, false);
            var episodes = detail.varietySitcomManager;
            // The video and variety episode views both go under m_sitcomUI, and the variety
            // manager goes under the variety view.
            foreach (var g in new[] { detail.m_videoSitcomUI, detail.m_varietySitcomUI }) g.transform.SetParent(detail.m_sitcomUI.transform, false);
            episodes.transform.SetParent(detail.m_varietySitcomUI.transform, false);
            Use(ref episodes.voidePlayManager, video);
            Use(ref episodes.playUIManager, ui);
            Use(ref episodes.mediaPlayer, video.mediaPlayer);
            episodes.scrollbar.transform.SetParent(Child(episodes.transform, "Scroll View").transform, false);
            episodes.episodesCountParent.SetParent(episodes.tabButtons.transform, false);
            // Season0 to Season2 are made under episodesCountParent; "Background/Text" is looked
            // up only after the Toggle is added, and the chained call throws if the path is not
            // there.
            for (int i = 0; i < 3; i++)
                Child(episodes.episodesCountParent, "Season" + i).AddComponent<Toggle>().transform.Find("Background/Text").gameObject.AddComponent<TextMeshProUGUI>();
            // The field is pointed at a prefab asset from Resources, and Use destroys the scene
            // placeholder that was made for it.
            Use(ref episodes.itemObj, Resources.Load<GameObject>("Prefabs/VarietySitcomItem"));
            // The serial manager is added on the video episode view itself; Use destroys the old
            // placeholder's object unless it is that same view.
            Use(ref detail.videoSerialManager, detail.m_videoSitcomUI.AddComponent<VideoSerialManager>());

            // The video list panel: related videos by column ("VideoList") or a special subject, the "you may like" row.
            var show = list.gameObject.AddComponent<PlaySceneVideoShow>();
            // The list object is renamed before the cards are made in it.
            show.m_vedioListObj.name = "VideoList";
            // Eight cards, Item0 to Item7.
            show.middleBotton = Cards(show.m_vedioListObj.transform, "Item", 8);
            Use(ref show.m_playUIManager, ui);
            Use(ref show.playSceneVideoDetail, detail);
            More(show.m_uiMorePanelObj.AddComponent<UIMorePanel>());
            // The category toggle container gets a ToggleGroup before it is moved into the
            // "CatagoryScroll/Viewport" made next.
            show.catagroytoggleContent.gameObject.AddComponent<ToggleGroup>();
            var toggles = Child(show.m_vedioListObj.transform, "CatagoryScroll").transform;
            show.catagroytoggleContent.SetParent(Child(toggles, "Viewport").transform, false);
            Child(toggles, "Scrollbar").AddComponent<Scrollbar>();
            show.pageNumberText.transform.SetParent(show.m_vedioListObj.transform, false);
            var left = Child(list, "LeftVideoList").AddComponent<PlaySceneLeftVideoList>();
            // The returned buttons are not kept; LeftVideoList only needs its eight posters
            // present under videoListGroup.
            Posters(left.videoListGroup.transform, "Item", 8);
            Use(ref left.playSceneVideoDetail, detail);

            // Pay-per-view / coupon ordering: three panels with their texts and buttons.
            var coupon = ui.m_uiOrderPlayCoupon;
            // Each of the three loops moves one panel's texts and buttons under that panel's
            // object: the try-watch tip, the order tip, and the order form with its sure and
            // cancel buttons.
            foreach (var t in new Component[] { coupon.m_trySeeTipsTxt, coupon.m_trySeeBtnTxt, coupon.m_trySeeTipsBtn })
                t.transform.SetParent(coupon.m_trySeeTipsObj.transform, false);
            foreach (var t in new Component[] { coupon.m_orderTipsTxt, coupon.m_orderTispBtn, coupon.m_orderTipsBtnTxt })
                t.transform.SetParent(coupon.m_orderPlayCouponTipsObj.transform, false);
            foreach (var t in new Component[] { coupon.m_orderPanelNickNameTxt, coupon.m_orderPanelVideoNameTxt, coupon.m_orderPanelExpTxt, coupon.m_orderPanelPriceTxt, coupon.m_orderPanelSureBtn, coupon.m_orderPanelCancleBtn })
                t.transform.SetParent(coupon.m_orderPlayCouponPanelObj.transform, false);
        }

        // Panorama viewer: the back button and the row of the panorama's pictures.
        public static void Image(GameObject root)
        {
            var ui = root.GetComponent<ImagePlayUIManager>();
            // The back button joins the controller UI, the same canvas as the picture row.
            ui.backbtn.transform.SetParent(ui.controllerUI.transform, false);
            var list = Child(ui.controllerUI.transform, "ImageList").transform;
            var group = list.gameObject.AddComponent<ToggleGroup>();
            // Image0 to Image5 each hold a UICatagoryToggle; the Toggle is on the inner "Toggle"
            // child, and all six share one group, so only one picture is selected at a time.
            for (int i = 0; i < 6; i++) Child(Child(list, "Image" + i).AddComponent<UICatagoryToggle>().transform, "Toggle").AddComponent<Toggle>().group = group;
        }

        // Search: its content first, the VR keyboard second (UISearch finds the keyboard as child 1).
        static void Search(GameObject panel)
        {
            var search = panel.GetComponent<UISearch>();
            // Regroup moves every existing child into "Panel", which then is child 0; for example,
            // children A, B become Panel(A, B). Keyboard is added after it, so it lands at index
            // 1.
            Regroup(panel.transform, "Panel");
            // The keyboard starts inactive.
            Child(panel.transform, "Keyboard", false).AddComponent<MyKeyBoardMgr>();
            search.inputField.gameObject.AddComponent<InputFieldManager>();
            // Six items go under vidoelistContent; the Button lookup's result is not used.
            for (int i = 0; i < 6; i++) Child(search.vidoelistContent, "Item" + i).AddComponent<UICatagoryBtn>().GetComponent<Button>();
        }

        static void Collect(Collect c)
        {
            // Page2 starts inactive, so page 1 (six posters) shows first and page 2 holds nine.
            c.PageGameObject = new[] { Child(c.transform, "Page1"), Child(c.transform, "Page2", false) };
            c.middleBotton = Posters(c.PageGameObject[0].transform, "Item", 6);
            c.middleBotton2 = Posters(c.PageGameObject[1].transform, "Item", 9);
            c.m_bottomBtn = Buttons(c.transform, "PageButton", 2);
            var tabs = Toggles(c.m_leftToggleGroup, "播放历史", "我的收藏");
            // isOn is set before either listener is added, so turning the history tab on here does
            // not call getvideoHistory; the listeners react only to later changes.
            tabs[0].isOn = true;
            tabs[0].onValueChanged.AddListener(on => { if (on) c.getvideoHistory(); });
            tabs[1].onValueChanged.AddListener(on => { if (on) c.getCollection(); });
        }

        static void TopList(TopList t)
        {
            t.PageGameObject = new[] { Child(t.transform, "Page1"), Child(t.transform, "Page2", false) };
            t.middleBotton = Posters(t.PageGameObject[0].transform, "Item", 6);
            t.middleBotton2 = Posters(t.PageGameObject[1].transform, "Item", 9);
            // One rank number is made for each of the nine posters on page 2: NumberText[i] sits
            // inside middleBotton2[i].
            t.NumberText = Enumerable.Range(0, 9).Select(i => Child(t.middleBotton2[i].transform, "Number").AddComponent<TextMeshProUGUI>()).ToArray();
            t.m_bottomBtn = Buttons(t.transform, "PageButton", 2);
            // The first tab is set on here, and no listeners are attached, unlike Collect.
            Toggles(t.m_leftToggleGroup, "最近上新", "好评榜")[0].isOn = true;
        }

        static void UserCenter(UIUserCenter uc)
        {
            Use(ref uc.m_uiLoginObj, uc.m_uiLogin.gameObject);
            Use(ref uc.m_uiPersonalCenterObj, uc.m_uiPersonalCenter.gameObject);
            // Login stays visible and the personal centre starts hidden.
            uc.m_uiPersonalCenterObj.SetActive(false);
            Login(uc.m_uiLogin);

            // The request-login prompt starts inactive and links to the same login and
            // personal-centre objects.
            var request = Child(uc.transform, "RequestLogin", false).AddComponent<UIRequestLogin>(); // no code shows this prompt
            Use(ref request.m_loginObj, uc.m_uiLoginObj);
            Use(ref request.m_userCenterObj, uc.m_uiPersonalCenterObj);

            // Personal centre: my information, my packages, about.
            var pc = uc.m_uiPersonalCenter;
            var personal = Child(pc.transform, "Personal").AddComponent<UIPersonal>();
            // Same order as the three toggles made next: index 0 is the personal page, 1 is
            // packages and 2 is about.
            pc.m_leftSwitchObj = new[] { personal.gameObject, pc.m_uiPackage.gameObject, pc.m_uiAppAbout.gameObject };
            Toggles(pc.m_leftToggleGrp, "我的信息", "我的套餐", "关于");
            // Three 1×1 placeholder textures fill the about page's icon array.
            pc.m_uiAppAbout.appiconarr = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };

            var info = personal.m_uiUserInfo;
            var security = personal.m_uiAccountSecurity;
            var pswEdit = personal.m_uiAccountPswEdit;
            // Same index pairing as the two top toggles made next: 0 is info and 1 is security.
            personal.m_personalTopSwitchObj = new[] { info.gameObject, security.gameObject };
            Toggles(personal.m_personalTopToggleGrp, "个人信息", "账户安全");
            // The edit component is added on the info's edit object, then that object is moved
            // beside the info under the personal page and hidden.
            var edit = info.m_uiUserInfoEditObj.AddComponent<UIUesrInfoEdit>();
            edit.transform.SetParent(personal.transform, false); // shown in place of the info
            edit.gameObject.SetActive(false);
            Use(ref edit.m_uiUserInfoObj, info.gameObject);
            Use(ref edit.m_leftUserNameTxt, pc.m_userNameTxt);
            edit.m_bottomBtn = Buttons(edit.transform, "Button", 2);
            // The nickname text gets an InputField holder named "NickName" directly under the edit
            // page.
            edit.m_inputField = new[] { Field(edit.m_userNameTxt, edit.transform, "NickName") };
            Toggles(edit.m_sexToggleGroup, "男", "女", "不方便透露");
            Use(ref info.m_topToggleGroup, personal.m_personalTopToggleGrp);
            Use(ref info.m_leftToggleGroup, pc.m_leftToggleGrp);
            Use(ref security.m_editPswObj, pswEdit.gameObject);
            Use(ref security.m_closeBtnObj, uc.m_closeBtn.gameObject);
            Use(ref info.m_closeBtnObj, uc.m_closeBtn.gameObject);

            Use(ref pswEdit.m_accountSecurityObj, security.gameObject);
            Use(ref pswEdit.m_topToggleGroup, personal.m_personalTopToggleGrp);
            Use(ref pswEdit.m_leftToggleGroup, pc.m_leftToggleGrp);
            // The new and confirm password texts are made first, as plain children; the Field
            // calls below then move each one into its own input holder.
            pswEdit.m_newPswTxt = new[] { Child(pswEdit.transform, "New").AddComponent<Text>(), Child(pswEdit.transform, "Vertify").AddComponent<Text>() };
            // Order: user name, old password, new password, confirm password; each holder's
            // "InputField" sits inside a named group child.
            pswEdit.m_inputField = new[]
            {
                Field(pswEdit.m_userNameTxt, Child(pswEdit.transform, "UserNameGRP").transform, "InputField"),
                Field(pswEdit.m_oldPwdTxt, Child(pswEdit.transform, "OldPasswordGRP").transform, "InputField"),
                Field(pswEdit.m_newPswTxt[0], Child(pswEdit.transform, "NewPassword").transform, "InputField"),
                Field(pswEdit.m_newPswTxt[1], Child(pswEdit.transform, "VertifyNewPassword").transform, "InputField"),
            };
            // Three tip texts, Tips0 to Tips2, all inactive.
            pswEdit.m_tipsTxt = Texts(pswEdit.transform, "Tips", 3);
            pswEdit.gameObject.SetActive(false);

            // My packages: my orders and the golden VIP products.
            var package = pc.m_uiPackage;
            Toggles(package.m_topToggleGrp, "我的套餐", "黄金会员");
            var vip = package.m_uiGoldenVIPGrp;
            // Arrow0 and Arrow1 are the VIP panel's two switch buttons.
            vip.m_switchArrowBtn = Buttons(vip.transform, "Arrow", 2);
            foreach (var c in new Component[] { vip.m_rightInfoNameTxt, vip.m_rightInfoDetailTxt, vip.m_rightInfoOrderBtn, vip.m_rightInfoCancleBtn })
                c.transform.SetParent(vip.m_rightInfoPanelObj.transform, false);
        }

        // Login, register, find password, and the 4G one-key login; the password fields are named as the keyboard expects.
        static void Login(UILogin l)
        {
            var quick = l.m_4GquickObj.AddComponent<QuickLogin4G>();
            // The 4G login is linked back to the normal login object and starts hidden.
            Use(ref quick.intputLoginUI, l.m_loginObj);
            l.m_4GquickObj.SetActive(false);
            var login = l.m_loginObj.transform;
            var register = l.m_registerObj.transform;
            var find = l.m_findPwdObj.transform;
            // Ten fields, indexed in order: 0 and 1 are login, 2 to 5 are register and 6 to 9 are
            // find password.
            l.m_inputField = new[]
            {
                Field(l.m_loginUserNameTxt, login, "UserName"), Field(l.m_loginPwdTxt, login, "Password"),
                Field(l.m_rgtUserNameTxt, register, "UserName"), Field(l.m_rgtVerifyCodeTxt, register, "VerifyCode"),
                Field(l.m_rgtPasswordTxt, register, "PasswordCode"), Field(l.m_rgtComfirmPwdTxt, register, "VerificationPasswordCode"),
                Field(l.m_findUserNameTxt, find, "UserName"), Field(l.m_findVerifyCodeTxt, find, "VerifyCode"),
                Field(l.m_findPasswordTxt, find, "PasswordCode"), Field(l.m_findComfirmPwdTxt, find, "VerificationPasswordCode"),
            };
            // The login verify-code field is made like the others but is not put in m_inputField.
            Field(l.m_loginVrfyTxt, login, "VerifyCode");
            foreach (var c in new Component[] { l.m_loginRememberPwdTgl, l.m_loginSureBtn, l.m_loginRegisteBtn, l.m_loginForgetPwdBtn, l.m_loginGetVrfgBtn, l.m_loginAgreeToggle, l.m_switch4GLoginBtn })
                c.transform.SetParent(login, false);
            foreach (var c in new Component[] { l.m_rgtSureBtn, l.m_rgtGetVrfCodeBtn, l.m_rgtGetVrfCdBtnTxt, l.m_rgtAgreeToggle })
                c.transform.SetParent(register, false);
            foreach (var c in new Component[] { l.m_findGetVrfCdBtnTxt, l.m_findGetVrfyCodeBtn, l.m_findResetBtn })
                c.transform.SetParent(find, false);
            // Hidden tip texts: 3 for login, 5 for register and 4 for find password.
            l.m_loginTipsTxt = Texts(login, "Tips", 3);
            l.m_rgtTipsTxt = Texts(register, "Tips", 5);
            l.m_findTipsTxt = Texts(find, "Tips", 4);
            l.m_infoButton = Buttons(l.m_loginRegisterVerifyUIObj.transform, "Agreement", 2);
            l.m_infoDisplay = Enumerable.Range(0, 2).Select(i =>
            {
                // Index 0 is the user agreement and 1 the privacy policy, both inactive; each has
                // the verify page as the object its exit button returns to.
                var d = Child(l.transform, i == 0 ? "UserAgreement" : "PrivacyPolicy", false).AddComponent<UIInformationDisplay>();
                Use(ref d.m_parentExitButtonObj, l.m_loginRegisterVerifyUIObj);
                return d;
            }).ToArray();
        }

        // Video detail: the collect and like buttons hold their icons; the bottom row shows "you may like".
        static void Detail(UIMainCenter main, UIVedioDetail d)
        {
            // The detail page uses the main centre's login object.
            Use(ref d.login, main.login);
            Click(Adopt(d.ImageCollect, d.transform, "Collect"), d.OncollectButtonClick);
            Click(Adopt(d.ImageLikes, d.transform, "Like"), d.OnlikeButtonClick);
            d.playButton.AddComponent<Button>();
            d.exitButton.AddComponent<Button>();
            // Four "you may like" cards, YouLike0 to YouLike3.
            d.downButton = Cards(d.transform, "YouLike", 4);
        }

        // Panorama: the VR channel's panorama cover opens the first-level columns, each the second-level page of its pictures.
        static void Panorama(UIGeneralView channel, Transform parent)
        {
            // The first-level page starts hidden; clicking the channel's panorama cover hides the
            // channel and shows this page.
            var first = Child(parent, "Panorama", false).AddComponent<PanoramaFristCatagory>();
            Use(ref first.videoUI, channel.gameObject);
            Click(channel.m_panoramaItem, () => { channel.gameObject.SetActive(false); first.gameObject.SetActive(true); });
            for (int i = 0; i < 4; i++)
            {
                // Column0 to Column3 each get a Button; the title and image paths are looked up
                // after the Button is added.
                var item = Child(first.catagorycontent.transform, "Column" + i).AddComponent<Button>();
                item.transform.Find("Background/Title Text Hover").gameObject.AddComponent<TextMeshProUGUI>();
                item.transform.Find("Background/Image_Video").gameObject.AddComponent<RawImage>();
            }
            foreach (var c in new Component[] { first.catagorycontent.transform, first.previousCatagoryBtn.transform, first.nextCatagoryBtn.transform, first.pageNumberText })
                c.transform.SetParent(first.fristcatagoryUI.transform, false);
            // The second-level page keeps fristcatagoryUI as the page it goes back to.
            var second = first.SecondcatagoryUI.AddComponent<UIPanoramSndCatagory>();
            Use(ref second.m_firstCatagoryObj, first.fristcatagoryUI);
            second.middleBotton = Cards(second.transform, "Content", 6);
            second.m_middleCatagoryBtn = Buttons(second.transform, "Page", 2);
            second.m_topToggleBtn = Buttons(second.transform, "Columns", 2);
            second.m_catagoryTitleTxt = new[] { Child(second.transform, "Title").AddComponent<Text>() };
            // The left list's content has to exist at this path for the ToggleGroup to be added.
            var content = second.transform.Find("LeftScroll View/Viewport/Content");
            content.gameObject.AddComponent<ToggleGroup>();
            Use(ref second.m_leftScrollViewContentObj, content.gameObject);
            // Six top toggles, Column0 to Column5, each labelled with its own name.
            Toggles(second.m_topToggleGroup, Enumerable.Range(0, 6).Select(i => "Column" + i).ToArray());
        }

        // Special subject / "see more": three pages of four posters.
        static void More(UIMorePanel m)
        {
            // Each of the front, left and right panels gets four cards, Item0 to Item3.
            m.m_middleBotton = Cards(m.frontPanel.transform, "Item", 4);
            m.leftButton = Cards(m.leftPanel.transform, "Item", 4);
            m.rightButton = Cards(m.rightPanel.transform, "Item", 4);
        }

        // ---- helpers ----

        // Puts a scene object into a field in place of the blank one the engine made for it.
        static void Use<T>(ref T field, T value) where T : Object
        {
            // The placeholder is the field's GameObject, whether the field holds a component or a
            // GameObject.
            var blank = field is Component c ? c.gameObject : field as GameObject;
            // The placeholder is destroyed only when it differs from the new value's GameObject,
            // so passing an object that is already there keeps it; a null field destroys nothing.
            if (blank != null && blank != (value is Component v ? v.gameObject : value as GameObject)) Object.DestroyImmediate(blank);
            field = value;
        }

        static GameObject Child(Transform parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            // false keeps the new object's local values under the parent.
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        // Moves all present children of a panel under a new first child.
        static Transform Regroup(Transform panel, string name)
        {
            // The new group is the last child, so moving child 0 until only one child is left
            // moves every earlier child into it.
            var group = Child(panel, name).transform;
            while (panel.childCount > 1) panel.GetChild(0).SetParent(group, false);
            return group;
        }

        // Puts an element under a new object of its own (a button around an icon, an input field around its text).
        static GameObject Adopt(Component c, Transform parent, string name)
        {
            var holder = Child(parent, name);
            c.transform.SetParent(holder.transform, false);
            return holder;
        }

        static InputField Field(Text text, Transform parent, string name)
        {
            // The InputField goes on the new holder, and the text moves inside it and becomes its
            // textComponent.
            var field = Adopt(text, parent, name).AddComponent<InputField>();
            field.textComponent = text;
            return field;
        }

        static void Click(GameObject go, UnityEngine.Events.UnityAction action) => go.AddComponent<Button>().onClick.AddListener(action);

        /// <summary>
        /// n active children named name0 to name(n-1), each with a Button.
        /// </summary>
        static Button[] Buttons(Transform parent, string name, int n) =>
            Enumerable.Range(0, n).Select(i => Child(parent, name + i).AddComponent<Button>()).ToArray();

        /// <summary>
        /// Like Buttons, but the children start inactive and hold TextMeshPro texts.
        /// </summary>
        static TextMeshProUGUI[] Texts(Transform parent, string name, int n) =>
            Enumerable.Range(0, n).Select(i => Child(parent, name + i, false).AddComponent<TextMeshProUGUI>()).ToArray();

        // Poster buttons: a Button with its UICatagoryBtn (and the play-icon the history page swaps).
        static Button[] Posters(Transform parent, string name, int n) => Enumerable.Range(0, n).Select(i =>
        {
            var go = Child(parent, name + i);
            go.AddComponent<UICatagoryBtn>();
            // The lookup runs after UICatagoryBtn is added; a missing path gives null, and the
            // chained call throws.
            go.transform.Find("Background/Icon_Play").gameObject.AddComponent<Image>();
            return go.AddComponent<Button>();
        }).ToArray();

        /// <summary>
        /// Cards makes the same objects as Posters and returns the UICatagoryBtn on each.
        /// </summary>
        static UICatagoryBtn[] Cards(Transform parent, string name, int n) => Posters(parent, name, n).Select(b => b.GetComponent<UICatagoryBtn>()).ToArray();

        // Tab toggles of a group, each with its label.
        static Toggle[] Toggles(ToggleGroup group, params string[] labels) => labels.Select(label =>
        {
            // Each toggle is named after its label and returned in label order, so the result's
            // index matches the label's position.
            var t = Child(group.transform, label).AddComponent<Toggle>();
            Child(t.transform, "Label").AddComponent<TextMeshProUGUI>().text = label;
            t.group = group;
            return t;
        }).ToArray();
    }
}
