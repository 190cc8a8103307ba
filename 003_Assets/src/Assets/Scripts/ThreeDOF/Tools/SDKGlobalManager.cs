/*
 * Sets up the player rig for one of several headset SDKs chosen from the build config, then turns
 * that SDK's controller input into one shared set of per-frame flags and callbacks. Init must run
 * first: it parses the device model, finds or creates the matching player prefab, caches that
 * SDK's cameras, hands and pointer anchor, and subscribes the back-button handlers. Each Update
 * then refreshes the static raycast hit and isUI, searches for missing eye cameras, raises
 * FindMainCamera once after a main camera is assigned, and calls HandEventUpdate. HandEventUpdate
 * sets the trigger flags, raises swipe and touch-release callbacks, and times back presses into
 * single or double clicks. HideOrShowHandle and LockHead act on the objects and head tracking that
 * Init set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GALBENIX;
using PriteTo.StanderMobile.AndroidInterface;
[HideInInspector]
public class SDKGlobalManager : MonoSingleton<SDKGlobalManager> {
    /// <summary>
    /// Root of the rig prefab for the active SDK; Init assigns it and SetPlayerPositon moves it.
    /// </summary>
    [HideInInspector]
    public GameObject player;
    public SydeviaBuildConfig buildConfig;
    public GameObject mainCamera;
    public Camera leftCamera;
    public Camera rightCamera;
    /// <summary>
    /// True while the static hit lands on layer 5 (Unity's built-in UI layer) or layer 11. It is
    /// only updated for non-GVR models, so under GVR it keeps its last value.
    /// </summary>
    public bool isUI;

    public bool isScrollbar;
    public bool isPress;//扳机键的长按
    /// <summary>
    /// isButtonDown and isButtonUp are rewritten every frame by HandEventUpdate for EVDELIA and
    /// Pico, so each stays true only for the frame in which the SDK reports that edge.
    /// </summary>
    public bool isButtonDown;
    public bool isButtonUp;
    public bool isTouching;
    public EquipmentModel sdkDefaultModel = EquipmentModel.EVDELIA;
    public bool islogopen = false;
    public List<GameObject> pvrRaycasterList = new List<GameObject>();

    public Action BackSingleClickEvent;
    public Action BackDoubleClickEvent;
    public Action TouchpadSwipeUpEvent;
    public Action TouchpadSwipeDownEvent;
    public Action TouchpadSwipeLeftEvent;
    public Action TouchpadSwipeRightEvent;
    /// <summary>
    /// Receives the last swipe direction ("Up", "Down", "Left", "Right") or null. It is raised on
    /// every frame the touchpad is not being touched, not only on the frame of release.
    /// </summary>
    public Action<string> TouchpadUpEvent;

    /// <summary>
    /// Raised from Update once after a new main camera is assigned, gated by the issend flag.
    /// </summary>
    public Action FindMainCamera;


    private GameObject m_HandRight;
    private GameObject m_HandLeft;
    private GameObject m_lineRenderer;
    private GameObject m_Anchor;

    private GameObject resetBtnCanvas;
    private Pvr_ControllerDemo controllerDemo;
    private IController m_evdeliaController;
    EVDELIAPhysicsRaycaster evdeliaPhysicsRaycaster;
    /// <summary>
    /// Static, so other classes can read it without an instance. Update overwrites it each frame
    /// for Pico (copied from the controller demo) and for EVDELIA (its own raycast). GVR does not
    /// write it here.
    /// </summary>
    public static RaycastHit hit;
    public static RaycastResult GVRRaycast;
    /// <summary>
    /// Direction of the most recent swipe. It is kept until the touchpad is found untouched, so
    /// TouchpadUpEvent can report it, and then reset to null.
    /// </summary>
    private string Swiperichtung = null;
    private Ray HVRray;

    [HideInInspector]
    public bool GVR_IsVRMode = true;
    /// <summary>
    /// False means a main camera has just been assigned and FindMainCamera is still owed. Update
    /// raises the callback and sets this back to true.
    /// </summary>
    bool issend = true;
    #region 变量
    /// <summary>
    /// 单击计时器
    /// </summary>
    private float timecount = 0;
    /// <summary>
    /// 单双击检测
    /// </summary>
    private int clickcount = 0;
    /// <summary>
    /// 是否计算点击次数 
    /// </summary>
    private bool isclick = false;

    #endregion

    void Awake() {

    }

    /// <summary>
    /// Must be called before input is read. Update dereferences controllerDemo on Pico models, and
    /// the back-click events are only subscribed here.
    /// </summary>
    public void Init(SydeviaBuildConfig sydeviaBuildConfig) {
        GVR_IsVRMode = Global.GVR_IsVRMode;
        buildConfig = sydeviaBuildConfig;
        // Parses the model name case-insensitively. Enum.Parse throws if the name matches no
        // EquipmentModel member.
        sdkDefaultModel =(EquipmentModel)Enum.Parse(typeof(EquipmentModel),buildConfig.device_model.ToString(),true);
        Debug.Log("当前应用SDK:" +sdkDefaultModel);
        mainCamera = null;
        // For GVR and Pico, an existing "(Clone)" rig is reused, so calling Init again does not
        // stack a second rig. Every other model always instantiates a fresh prefab whose path is
        // built from the model name.
        if (buildConfig.device_model.ToString().Contains("GVR")) {
            player = GameObject.Find("Player_GVR(Clone)");
            if (player == null)
            {
                player = Instantiate(Resources.Load("Prefabs/Player_GVR")) as GameObject;
            }
        }
        else if (buildConfig.device_model.ToString().Contains("Pico"))
        {
            player = GameObject.Find("Player_Pico(Clone)");
            if (player == null)
            {
                player = Instantiate(Resources.Load("Prefabs/Player_Pico")) as GameObject;
            }
        }
        else {
            player = Instantiate(Resources.Load("Prefabs/Player_" + buildConfig.device_model.ToString())) as GameObject;
        }
       
        Debug.Log("当前player  :" + player);


        // Resets the rig's local position and scale before the SDK-specific lookups read its
        // children.
        player.transform.localPosition = Vector3.zero;
        player.transform.localScale=Vector3.one;
        if (sdkDefaultModel.ToString().Contains("Pico"))
        {
            PicoGameobject();
        }
        else if (sdkDefaultModel == EquipmentModel.EVDELIA)
        {
            EVDELIAGameobject();
        }
        else if (sdkDefaultModel.ToString().Contains("GVR"))
        {
            // GVR rigs are wired through the mode controller's callback, which reassigns
            // mainCamera when the display mode changes.
            gameObject.AddComponent<CardBoardParamsMgr>();
            GVRModeController modeController = player.GetComponent<GVRModeController>();
            if (modeController)
            {
                modeController.ChangeModeEvent += ModeChangeCallback;
            }
        }
        // These handlers clear isclick after a click event fires; without them the click would be
        // raised again on every later frame.
        BackDoubleClickEvent += DoubleClick;
        BackSingleClickEvent += SingleClick;
    }

    

    /// <summary>
    /// Order matters here. Hit and camera lookups run first, FindMainCamera is raised next, isUI is
    /// computed from the fresh hit, and HandEventUpdate runs last.
    /// </summary>
    void Update() {
     
        if (sdkDefaultModel.ToString().Contains("Pico")) {
             // Hand references are only ever replaced, never cleared. The active controller's name
             // picks the slot: "PvrController1" is the right hand and "PvrController0" is the
             // left.
             hit = controllerDemo.hit;
            if (controllerDemo.currentController != null) {
                if (controllerDemo.currentController.name.Contains("PvrController1"))
                {
                    m_HandRight = controllerDemo.currentController;
                }
                else if (controllerDemo.currentController.name.Contains("PvrController0"))
                {
                    m_HandLeft = controllerDemo.currentController;
                }

            }
            if (m_Anchor == null)
            {
               // The anchor is taken from the headset controller's parent once; later frames skip
               // this while it is non-null.
               m_Anchor =controllerDemo.HeadSetController.transform.parent.gameObject;
            }
        }
        else if (sdkDefaultModel == EquipmentModel.EVDELIA) {           
            if (evdeliaPhysicsRaycaster) {
                // If the raycaster is missing, HVRray keeps its previous value, starting from the
                // default Ray.
                HVRray = evdeliaPhysicsRaycaster.GetLastRay();

            }
            // On a miss, the out parameter resets hit to default, so hit.transform is null and
            // isUI becomes false below.
            if (Physics.Raycast(HVRray, out hit))
            {

            }
        }
        else if(sdkDefaultModel.ToString().Contains("GVR")) {
            if(m_Anchor==null&& GVR_IsVRMode){
                // The reticle pointer exists only under GVRDouble, so the anchor is searched for
                // each frame only while in VR mode and not yet found.
                var gvrReticlePointer= player !=null?player.transform.Find("GVRDouble/Main Camera/GvrReticlePointer/Pointer"):null;
                if(gvrReticlePointer){
                    m_Anchor =gvrReticlePointer.gameObject;;
                }

            }      
            if (mainCamera == null && player != null)
            {
                // Prefers the GVRSingle camera and falls back to GVRDouble. Assigning it clears
                // issend, so FindMainCamera fires later in this same Update.
                GameObject foundCamera = player.transform.Find("GVRSingle/Main Camera") == null ? player.transform.Find("GVRDouble/Main Camera").gameObject : player.transform.Find("GVRSingle/Main Camera").gameObject;
                if (mainCamera != foundCamera)
                {
                    issend = false;
                    mainCamera = foundCamera;
                }
            }
           
        }

        // Repeats every frame until both eyes are found. The first camera whose object name
        // contains "Left" or "Right" fills each slot, and once a slot is set it is not replaced.
        if (leftCamera == null || rightCamera == null) {
            Camera[] cams = Camera.allCameras;
            foreach (Camera cam in cams) {
                if (cam.gameObject.name.Contains("Left") && leftCamera == null)
                {
                    leftCamera = cam;
                    Debug.Log("找到了左相机："+leftCamera == null);
                }
                if (cam.gameObject.name.Contains("Right")&& rightCamera==null){
                    rightCamera = cam;
                    Debug.Log("找到了右相机：" + rightCamera == null);
                }
            }
        }
        if (!issend)
        {
            issend = true;
            if (FindMainCamera != null) FindMainCamera();
        }

        if (!sdkDefaultModel.ToString().Contains("GVR"))
        {
            if (hit.transform != null)
            {
                // Layer 5 is Unity's built-in UI layer; layer 11 is also counted as UI.
                if (hit.transform.gameObject.layer == 5 || hit.transform.gameObject.layer == 11)
                {
                    isUI = true;
                }
                else
                {
                    isUI = false;
                }

            }
            else
            {
                isUI = false;
            }
        }
        // On GVR builds, the Escape key quits the application.
        if (sdkDefaultModel.ToString().Contains("GVR")&& Input.GetKeyDown(KeyCode.Escape))
        {
       
            Application.Quit();
        }
        HandEventUpdate();


    }
    /// <summary>
    /// A "start" notice only clears mainCamera, so Update re-finds the camera and raises
    /// FindMainCamera. Other notices assign the camera directly for the VR or single mode without
    /// raising that callback; in VR mode they also cache the reset-button canvas that
    /// HideOrShowHandle toggles.
    /// </summary>
    private void ModeChangeCallback(string str,bool isvr) {
        GVR_IsVRMode =isvr;
        if (str == "start"){
            mainCamera = null;
            return;
        }
        if (isvr) {
            resetBtnCanvas = player.transform.Find("GVRDouble/ResetBtnCanvas").gameObject;
            mainCamera = player.transform.Find("GVRDouble/Main Camera").gameObject;
        }
        else {
            mainCamera = player.transform.Find("GVRSingle/Main Camera").gameObject;
        } 
        Debug.Log("**************" + mainCamera == null);
    }

    private void EVDELIAGameobject() {
        // With no controller handle, everything below is skipped. The hands, camera and raycaster
        // stay unset and issend stays true.
        IControllerHandle handle = EvdeliaApi.GetControllerHandle();
        if (handle == null) { 
            return;
        }
       
        
        int[] valid = handle.GetValidIndices();
        // Takes the controller at the second valid index; HandEventUpdate reads all EVDELIA input
        // from it.
        m_evdeliaController = handle.GetControllerByIndex(valid[1]);
        mainCamera = player.transform.Find("EVDELIACamera/Camera Center").gameObject;
        evdeliaPhysicsRaycaster = player.transform.Find("EVDELIAController/EVDELIARightController/EventCamera").GetComponent<EVDELIAPhysicsRaycaster>();
        GameObject HandR = player.transform.Find("EVDELIAController/EVDELIARightController").gameObject;
        // Hand, line and anchor are cached only from active controller objects, so
        // HideOrShowHandle leaves inactive ones alone.
        if (HandR!=null&& HandR.activeSelf) {
            EVDELIAController evdeliaCtrL = HandR.GetComponent<EVDELIAController>();
            m_HandRight=evdeliaCtrL.m_ControllerObj;
            m_lineRenderer = evdeliaCtrL.m_Line;
            m_Anchor = evdeliaCtrL.m_Anchor;
        }
        GameObject HandL = player.transform.Find("EVDELIAController/EVDELIALeftController").gameObject;
        if (HandL != null && HandL.activeSelf)
        {
            EVDELIAController evdeliaCtrL = HandL.GetComponent<EVDELIAController>();
            m_HandLeft= evdeliaCtrL.m_ControllerObj;
        }
        // Makes the next Update raise FindMainCamera for the camera assigned above.
        issend = false;
    }

    private void PicoGameobject() {
       controllerDemo = player.transform.Find("ControllerManager").GetComponent<Pvr_ControllerDemo>();
            // Uses whichever camera Unity reports as main as the rig's main camera.
            mainCamera = Camera.main.gameObject;
        issend = false;
    }

    /// <summary>
    /// Only the EVDELIA and Pico branches set the trigger flags and count back presses. The click
    /// timer at the end runs for every model.
    /// </summary>
    private void HandEventUpdate()
    {
        if (sdkDefaultModel == EquipmentModel.EVDELIA && m_evdeliaController != null)
        {
           
            // The checks form an else-if chain, so at most one swipe is raised per frame, in the
            // order Up, Down, Left, Right.
            if (m_evdeliaController.IsTouchpadSwipeUp())
            {
                Swiperichtung = "Up";
                if (TouchpadSwipeUpEvent!= null) {
                    TouchpadSwipeUpEvent();
                }

            }
            else if (m_evdeliaController.IsTouchpadSwipeDown())
            {
                
                Swiperichtung = "Down";
                if (TouchpadSwipeDownEvent != null) {
                    TouchpadSwipeDownEvent();
                }

            }
            else if (m_evdeliaController.IsTouchpadSwipeLeft())
            {
               
                Swiperichtung = "Left";
                if (TouchpadSwipeLeftEvent != null)
                {
                    TouchpadSwipeLeftEvent();
                }
            }
            else if (m_evdeliaController.IsTouchpadSwipeRight())
            {
                
                Swiperichtung = "Right";
                if (TouchpadSwipeRightEvent != null)
                {
                    TouchpadSwipeRightEvent();
                }
            }
            // Fires every untouched frame. Listeners get null unless a swipe was recorded since
            // the last untouched frame.
            if (!m_evdeliaController.IsTouchpadTouching()) {
                if (TouchpadUpEvent != null)
                {
                    TouchpadUpEvent(Swiperichtung);
                }
                Swiperichtung = null;
            }



            if (m_evdeliaController.IsButtonPressed(ButtonType.ButtonTrigger))
            {
                isPress = true;
            }
            else {
                isPress = false;
            }

            if (m_evdeliaController.IsButtonDown(ButtonType.ButtonTrigger)) {
                isButtonDown = true;
            }
            else {
                isButtonDown = false;
            }
            if (m_evdeliaController.IsButtonUp(ButtonType.ButtonTrigger))
            {
                isButtonUp = true;
            }
            else {
                isButtonUp = false;
            }
            // Each back-button press restarts the 0.3 s window and adds one to the click count.
            if (m_evdeliaController.IsButtonDown(ButtonType.ButtonBack)) {
                isclick = true;
                timecount = 0.3f;
                clickcount++;
            }
        }
        else if (sdkDefaultModel.ToString().Contains("Pico")) {
            // Swipes are read only from the main-hand controller, while the key checks below poll
            // controllers 0 and 1 directly.
            int ctlindex = Pvr_ControllerManager.controllerlink.mainHandID;
            Pvr_UnitySDKAPI.SwipeDirection swipepat = Pvr_UnitySDKAPI.SwipeDirection.No;
           
            swipepat = Pvr_UnitySDKAPI.Controller.UPvr_GetSwipeDirection(ctlindex);
            switch (swipepat)
            {
                case Pvr_UnitySDKAPI.SwipeDirection.SwipeUp:
                    Swiperichtung = "Up";
                    if (TouchpadSwipeUpEvent != null)
                    {
                        TouchpadSwipeUpEvent();
                    }
                    break;
                case Pvr_UnitySDKAPI.SwipeDirection.SwipeDown:
                    Swiperichtung = "Down";
                    if (TouchpadSwipeDownEvent != null)
                    {
                        TouchpadSwipeDownEvent();
                    }
                    break;
                case Pvr_UnitySDKAPI.SwipeDirection.SwipeLeft:
                    Swiperichtung = "Left";
                    if (TouchpadSwipeLeftEvent != null)
                    {
                        TouchpadSwipeLeftEvent();
                    }
                    break;
                case Pvr_UnitySDKAPI.SwipeDirection.SwipeRight:
                    Swiperichtung = "Right";
                    if (TouchpadSwipeRightEvent != null)
                    {
                        TouchpadSwipeRightEvent();
                    }
                    break;
                default:
                    break;
            }

           
            // isPress combines long presses of the main-hand touchpad, controller 1's touchpad and
            // either controller's trigger.
            if (Pvr_UnitySDKAPI.Controller.UPvr_GetKeyLongPressed(Pvr_ControllerManager.controllerlink.mainHandID, Pvr_UnitySDKAPI.Pvr_KeyCode.TOUCHPAD) 
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyLongPressed(1, Pvr_UnitySDKAPI.Pvr_KeyCode.TOUCHPAD)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyLongPressed(0, Pvr_UnitySDKAPI.Pvr_KeyCode.TRIGGER)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyLongPressed(1, Pvr_UnitySDKAPI.Pvr_KeyCode.TRIGGER))
            {
                isPress = true;
            }
            else
            {
                isPress = false;
            }


            // Joystick button 0 and the left mouse button count as trigger presses alongside
            // touchpad or trigger presses on either controller.
            if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetMouseButtonDown(0) || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(0, Pvr_UnitySDKAPI.Pvr_KeyCode.TOUCHPAD)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(1, Pvr_UnitySDKAPI.Pvr_KeyCode.TOUCHPAD)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(0, Pvr_UnitySDKAPI.Pvr_KeyCode.TRIGGER)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyDown(1, Pvr_UnitySDKAPI.Pvr_KeyCode.TRIGGER)
                )
            {
                isButtonDown = true;
            }
            else
            {
                isButtonDown = false;
            }

            if (!Pvr_UnitySDKAPI.Controller.UPvr_IsTouching(0)&& !Pvr_UnitySDKAPI.Controller.UPvr_IsTouching(1)) {
                if (TouchpadUpEvent != null)
                {
                    TouchpadUpEvent(Swiperichtung);
                }
                Swiperichtung = null;
            }
            if (Input.GetKeyUp(KeyCode.JoystickButton0) || Input.GetMouseButtonUp(0) || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(0, Pvr_UnitySDKAPI.Pvr_KeyCode.TOUCHPAD)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(1, Pvr_UnitySDKAPI.Pvr_KeyCode.TOUCHPAD)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(0, Pvr_UnitySDKAPI.Pvr_KeyCode.TRIGGER)
                || Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(1, Pvr_UnitySDKAPI.Pvr_KeyCode.TRIGGER)
                )
            {
                isButtonUp = true;
            }
            else
            {
                isButtonUp = false;
            }

            // The back gesture counts the APP key release on either controller, a right mouse
            // press, a Joystick1Button1 release or an Escape release.
            if (Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(0, Pvr_UnitySDKAPI.Pvr_KeyCode.APP) ||
                Pvr_UnitySDKAPI.Controller.UPvr_GetKeyUp(1, Pvr_UnitySDKAPI.Pvr_KeyCode.APP) ||
                Input.GetMouseButtonDown(1)||Input.GetKeyUp(KeyCode.Joystick1Button1)||Input.GetKeyUp(KeyCode.Escape)) {
                isclick = true;
                timecount = 0.3f;
                clickcount++;
            }

        }
        if (sdkDefaultModel.ToString().Contains("GVR")&& m_evdeliaController!=null) {
            isButtonUp = !GvrReticlePointer.isClickDown;
        }
        // Example: a back press sets timecount to 0.3 and clickcount to 1, and a second press 0.2
        // s later sets timecount to 0.3 again and clickcount to 2. In the frame where timecount
        // first drops below zero, clickcount is still 2, so the double click fires. On the next
        // frame the timer is not above zero, so clickcount resets to 0.
        if (timecount > 0) {
            timecount -= Time.deltaTime;
        }
        else {
            clickcount = 0;
        }
        // Events are invoked without a null check, so they depend on the handlers that Init
        // subscribed. Those handlers clear isclick, which stops the event from firing again.
        if (isclick && timecount < 0)
        {
            if (clickcount > 1)
            {
                BackDoubleClickEvent();
            }
            else {
                BackSingleClickEvent();
            }
        }
    }
    /// <summary>
    /// 控制器的显示和隐藏
    /// </summary>
    public void HideOrShowHandle(bool bol) {
        Debug.Log("手柄 显示隐藏：" + bol);
        // Hiding sets hand scales to zero instead of deactivating the hands, so their objects stay
        // active. Canvas, line and anchor are deactivated.
        if (!bol) {
            if (resetBtnCanvas) {
                resetBtnCanvas.SetActive(false);
            }
            if (m_lineRenderer)
            {
                m_lineRenderer.SetActive(false);
            }
            if (m_HandRight)
            {
                m_HandRight.transform.localScale = Vector3.zero;
            }

            if (m_HandLeft) {
                m_HandLeft.transform.localScale = Vector3.zero;
            }
            if (m_Anchor)
            {
                m_Anchor.SetActive(false);
            }
        }
        else {
            if (resetBtnCanvas)
            {
                resetBtnCanvas.SetActive(true);
            }
            if (m_lineRenderer)
            {
                m_lineRenderer.SetActive(true);
            }
            if (m_HandRight)
            {
                m_HandRight.transform.localScale =Vector3.one;
            }
            if (m_HandLeft)
            {
                m_HandLeft.transform.localScale = Vector3.one;
            }
            if (m_Anchor)
            {
                m_Anchor.SetActive(true);
            }
            // On EVDELIA, the scale of one just set is replaced according to the hand object's
            // name: 1.5 for "DefaultController" and 0.001 for "NOLOController".
            if (sdkDefaultModel.ToString().Contains("EVDELIA")) {
                if (m_HandRight && m_HandRight.name.ToString().Contains("DefaultController")) {
                    m_HandRight.transform.localScale = Vector3.one * 1.5f;
                }
                if (m_HandRight && m_HandRight.name.ToString().Contains("NOLOController"))
                {
                    m_HandRight.transform.localScale = Vector3.one * 0.001f;
                }
                if (m_HandLeft && m_HandLeft.name.ToString().Contains("DefaultController"))
                {
                    m_HandLeft.transform.localScale = Vector3.one * 1.5f;
                }
                if (m_HandLeft && m_HandLeft.name.ToString().Contains("NOLOController"))
                {
                    m_HandLeft.transform.localScale = Vector3.one * 0.001f;
                }
            }
        }
    }
    /// <summary>
    /// 传感器定位锁
    /// </summary>
    /// <param name="islock"></param>
    public void LockHead(bool islock) {

        // On Pico, locking only turns off rotation tracking on the Head object.
        if (sdkDefaultModel.ToString().Contains("Pico"))
        {
            var player_Control = player.transform.Find("Head").GetComponent<Pvr_UnitySDKHeadTrack>();
            player_Control.trackRotation = !islock;


        }
        else if (sdkDefaultModel == EquipmentModel.EVDELIA)
        {
            if (islock)
            {
                IHelmetHandle helmet = EvdeliaApi.GetHelmetHandle();
                helmet.ResetCenter();
                // Locking first recenters the helmet; the coroutine applies the pose and position
                // locks one frame later. Unlocking clears both locks at once, without recentering.
                StartCoroutine(ReSetPos(islock));
            }
            else {
                IHelmetHandle helmet = EvdeliaApi.GetHelmetHandle();
                helmet.SetPoseLock(islock);
                helmet.SetPositionLock(islock);
            }
           
        }
        else if(sdkDefaultModel.ToString().Contains("GVR")){
            // GVR passes the lock state straight to the Cardboard helper.
            GvrCardboardHelpers.SetLock(islock);
        }
    }
    /// <summary>
    /// Waits a single frame, then applies the pose and position locks for the given state.
    /// </summary>
    IEnumerator ReSetPos(bool islock) {
        yield return null;
        IHelmetHandle helmet = EvdeliaApi.GetHelmetHandle();
        helmet.SetPoseLock(islock);
        helmet.SetPositionLock(islock);
    }

    /// <summary>
    /// Clearing isclick ends the current click cycle. The timer then resets clickcount on the next
    /// frame.
    /// </summary>
    private void DoubleClick()
    {
        isclick = false;
    }

    private void SingleClick()
    {
        isclick = false;
    }
    /// <summary>
    /// Sets the world position through the singleton instance's player reference rather than
    /// through this object's field.
    /// </summary>
    public void SetPlayerPositon(Vector3 posv3) {
        MonoSingleton<SDKGlobalManager>.Instance.player.transform.position = posv3;
    }
    /// <summary>
    /// Removes the two handlers that Init added to the back-click events.
    /// </summary>
    private void OnDestroy()
    {
        BackDoubleClickEvent -= DoubleClick;
        BackSingleClickEvent -= SingleClick;
    }

}
