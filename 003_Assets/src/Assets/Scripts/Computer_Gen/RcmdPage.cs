/*
 * Drives a row of five game tiles. InitGameItem copies names, images, badges and click handlers
 * from a list into the tiles, and a click hands that tile's item to the callback stored by
 * SetOnItemClickCallBack. Awake must run before InitGameItem, since it builds the ordered tile
 * list that data positions index into. On hover, onFocused goes through CheckFocused to one of
 * OnItem1 to OnItem5, which restack, move and realign all five tiles around the focused one and
 * record it in currentFouceItem. InitAll blanks tile content between loads.
 */
using System.Collections.Generic;
using Model.Response;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils.Image;

public class RcmdPage : MonoBehaviour
{
    public GameObject gameItem1;
    public GameObject gameItem2;
    public GameObject gameItem3;
    public GameObject gameItem4;
    public GameObject gameItem5;

    public Texture defaultImage;

    /// <summary>
    /// The tile whose OnItemN layout ran last; CheckFocused compares against it to avoid reapplying
    /// the same layout.
    /// </summary>
    private GameObject currentFouceItem;

    /// <summary>
    /// Awake fills this with the five tiles in order 1 to 5, and InitGameItem indexes it by data
    /// position, so it must hold exactly these five before data arrives.
    /// </summary>
    public List<GameObject> gameItemDataList = new List<GameObject>();

    /// <summary>
    /// Read only when a tile is clicked, so a callback set after InitGameItem still takes effect
    /// for clicks.
    /// </summary>
    protected Network.CallBack<GetGameResponse.GameItem> OnItemCallBack;

    protected void Awake()
    {
        gameItemDataList.Add(gameItem1);
        gameItemDataList.Add(gameItem2);
        gameItemDataList.Add(gameItem3);
        gameItemDataList.Add(gameItem4);
        gameItemDataList.Add(gameItem5);
        // Each tile's GameContent child is its clickable part; every later lookup for image, text,
        // badge and button goes through it.
        AudioSourceCommon.AttachPointEnterAudio(gameItem1.transform.Find("GameContent"));
        AudioSourceCommon.AttachPointEnterAudio(gameItem2.transform.Find("GameContent"));
        AudioSourceCommon.AttachPointEnterAudio(gameItem3.transform.Find("GameContent"));
        AudioSourceCommon.AttachPointEnterAudio(gameItem4.transform.Find("GameContent"));
        AudioSourceCommon.AttachPointEnterAudio(gameItem5.transform.Find("GameContent"));
    }

    public void SetOnItemClickCallBack(Network.CallBack<GetGameResponse.GameItem> callBack)
    {
        OnItemCallBack = callBack;
    }

    public void InitGameItem(List<GetGameResponse.GameItem> data)
    {
        // The loop always runs five times, so entries after the fifth are ignored and missing
        // entries are handled by the else branch.
        for (int i = 0; i < 5; i++)
        {
            if (i < data.Count)
            {
                // An entry with a null or empty name leaves its tile as it was, including the old
                // image, text and click handler.
                if (data[i].name != null && !data[i].name.Equals(""))
                {
                    var gCommon = gameItemDataList[i].transform.Find("GameContent/RawImage").GetComponent<RawImage>();
                    // Clearing the texture first keeps the previous item's picture from showing
                    // while the coroutine loads the new one.
                    gCommon.texture = null;
                    // A null image becomes an empty string before the URL is built.
                    var url = ImageUtils.GetImageUrl(data[i]?.image??"");
                    StartCoroutine(ImageUtils.SetImage(gCommon, url));
                    gameItemDataList[i].transform.Find("GameContent/Text").GetComponent<Text>().text = data[i].name;
                    gameItemDataList[i].transform.Find("GameContent/Flag").GetComponent<ContentFlag>()
                        .setFlagByGameItem(data[i]);
                    var btn = gameItemDataList[i].transform.Find("GameContent").GetComponent<Button>();
                    // Removing old listeners first keeps repeated calls from stacking several
                    // callbacks on one button.
                    btn.onClick.RemoveAllListeners();
                    // Copying data[i] into a local gives the lambda this iteration's item.
                    // Capturing i instead would read the loop's final value, 5, at click time.
                    var item = data[i];
                    btn.onClick.AddListener(() => { OnItemCallBack?.Invoke(item); });
                }
            }
            else
            {
                // Tiles beyond data.Count get the default picture through RoundRawImage and have
                // their badges hidden. Their text and click listener are not reset here; InitAll
                // does that.
                gameItemDataList[i].transform.Find("GameContent/RawImage").GetComponent<RoundRawImage>()
                    .SetNewTexture(defaultImage);
                hideAllChildFlag(gameItemDataList[i].transform.Find("GameContent/Flag"));
            }
        }
    }

    private void hideAllChildFlag(Transform p)
    {
        for (int i = 0; i < p.childCount; i++)
        {
            p.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Parameterless layout action that CheckFocused runs, one per tile.
    /// </summary>
    public delegate void OnItem();

    /// <summary>
    /// Blanks texture, text and click listeners on all five tiles, but leaves badges, positions,
    /// layers and currentFouceItem unchanged.
    /// </summary>
    public void InitAll()
    {
        InitItem(gameItem1.transform);
        InitItem(gameItem2.transform);
        InitItem(gameItem3.transform);
        InitItem(gameItem4.transform);
        InitItem(gameItem5.transform);
    }

    private void InitItem(Transform item)
    {
        item.Find("GameContent/RawImage").GetComponent<RawImage>().texture = null;
        item.Find("GameContent/Text").GetComponent<Text>().text = "";
        item.Find("GameContent").GetComponent<Button>().onClick.RemoveAllListeners();
    }

    private void InActiveAll()
    {
        gameItem1.SetActive(false);
        gameItem2.SetActive(false);
        gameItem3.SetActive(false);
        gameItem4.SetActive(false);
        gameItem5.SetActive(false);
    }

    /// <summary>
    /// Appends a PointerEnter entry to the EventTrigger on GameContent, so hovering the tile runs
    /// onFocused. That EventTrigger must already exist on the tile.
    /// </summary>
    private void addListener(GameObject gameItem)
    {
        var _event = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
        _event.callback.AddListener(onFocused);
        gameItem.transform.Find("GameContent").GetComponent<EventTrigger>().triggers.Add(_event);
    }

    /// <summary>
    /// Finds the hovered tile by polling each button animator's Highlighted bool in order 1 to 5.
    /// The first highlighted tile wins, and no layout runs if none reports the flag yet.
    /// </summary>
    private void onFocused(BaseEventData data)
    {
        AudioSourceCommon.Instance.PlayPointEnterAudio();
        if (CheckFocused(gameItem1, OnItem1)) return;
        if (CheckFocused(gameItem2, OnItem2)) return;
        if (CheckFocused(gameItem3, OnItem3)) return;
        if (CheckFocused(gameItem4, OnItem4)) return;
        if (CheckFocused(gameItem5, OnItem5)) return;
    }

    private bool CheckFocused(GameObject item, OnItem onItem)
    {
        // Returns true for a highlighted tile even when it is already current, so scanning stops;
        // onItem runs only when focus moves to a different tile.
        if (item.transform.Find("GameContent").GetComponent<Button>().animator.GetBool("Highlighted"))
        {
            if (currentFouceItem != item)
                if (onItem != null)
                    onItem();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Focus on tile 1: layers 4,3,2,1,0 drop by one per step away, tile 3 stays at x 0, and only
    /// tile 1 aligns left. Every OnItemN follows this pattern: the focused tile and those before it
    /// align left, those after align right, and each tile keeps its y and z.
    /// </summary>
    private void OnItem1()
    {
        currentFouceItem = gameItem1;
        gameItem1.GetComponent<LayerController>().layer = 4;
        gameItem2.GetComponent<LayerController>().layer = 3;
        gameItem3.GetComponent<LayerController>().layer = 2;
        gameItem4.GetComponent<LayerController>().layer = 1;
        gameItem5.GetComponent<LayerController>().layer = 0;
        gameItem1.transform.localPosition = new Vector3(-510f, gameItem1.transform.localPosition.y,
            gameItem1.transform.localPosition.z);
        gameItem2.transform.localPosition = new Vector3(-238f, gameItem2.transform.localPosition.y,
            gameItem2.transform.localPosition.z);
        gameItem3.transform.localPosition = new Vector3(0f, gameItem3.transform.localPosition.y,
            gameItem3.transform.localPosition.z);
        gameItem4.transform.localPosition = new Vector3(204f, gameItem4.transform.localPosition.y,
            gameItem4.transform.localPosition.z);
        gameItem5.transform.localPosition = new Vector3(369f, gameItem5.transform.localPosition.y,
            gameItem5.transform.localPosition.z);

        alignLeft(gameItem1);
        alignRight(gameItem2);
        alignRight(gameItem3);
        alignRight(gameItem4);
        alignRight(gameItem5);
    }

    /// <summary>
    /// Focus on tile 2: layers 3,4,3,2,1, and tiles 1 and 2 align left.
    /// </summary>
    private void OnItem2()
    {
        currentFouceItem = gameItem2;
        gameItem1.GetComponent<LayerController>().layer = 3;
        gameItem2.GetComponent<LayerController>().layer = 4;
        gameItem3.GetComponent<LayerController>().layer = 3;
        gameItem4.GetComponent<LayerController>().layer = 2;
        gameItem5.GetComponent<LayerController>().layer = 1;
        gameItem1.transform.localPosition = new Vector3(-544f, gameItem1.transform.localPosition.y,
            gameItem1.transform.localPosition.z);
        gameItem2.transform.localPosition = new Vector3(-272f, gameItem2.transform.localPosition.y,
            gameItem2.transform.localPosition.z);
        gameItem3.transform.localPosition = new Vector3(0f, gameItem3.transform.localPosition.y,
            gameItem3.transform.localPosition.z);
        gameItem4.transform.localPosition = new Vector3(238f, gameItem4.transform.localPosition.y,
            gameItem4.transform.localPosition.z);
        gameItem5.transform.localPosition = new Vector3(442f, gameItem5.transform.localPosition.y,
            gameItem5.transform.localPosition.z);

        alignLeft(gameItem1);
        alignLeft(gameItem2);
        alignRight(gameItem3);
        alignRight(gameItem4);
        alignRight(gameItem5);
    }

    /// <summary>
    /// Focus on the centre tile: layers 2,3,4,3,2 and x positions ±272 and ±510 sit symmetrically
    /// around 0.
    /// </summary>
    private void OnItem3()
    {
        currentFouceItem = gameItem3;
        gameItem1.GetComponent<LayerController>().layer = 2;
        gameItem2.GetComponent<LayerController>().layer = 3;
        gameItem3.GetComponent<LayerController>().layer = 4;
        gameItem4.GetComponent<LayerController>().layer = 3;
        gameItem5.GetComponent<LayerController>().layer = 2;
        gameItem1.transform.localPosition = new Vector3(-510f, gameItem1.transform.localPosition.y,
            gameItem1.transform.localPosition.z);
        gameItem2.transform.localPosition = new Vector3(-272f, gameItem2.transform.localPosition.y,
            gameItem2.transform.localPosition.z);
        gameItem3.transform.localPosition = new Vector3(0f, gameItem3.transform.localPosition.y,
            gameItem3.transform.localPosition.z);
        gameItem4.transform.localPosition = new Vector3(272f, gameItem4.transform.localPosition.y,
            gameItem4.transform.localPosition.z);
        gameItem5.transform.localPosition = new Vector3(510f, gameItem5.transform.localPosition.y,
            gameItem5.transform.localPosition.z);

        alignLeft(gameItem1);
        alignLeft(gameItem2);
        alignLeft(gameItem3);
        alignRight(gameItem4);
        alignRight(gameItem5);
    }

    /// <summary>
    /// Focus on tile 4: layers 1,2,3,4,3, and only tile 5 aligns right.
    /// </summary>
    private void OnItem4()
    {
        currentFouceItem = gameItem4;
        gameItem1.GetComponent<LayerController>().layer = 1;
        gameItem2.GetComponent<LayerController>().layer = 2;
        gameItem3.GetComponent<LayerController>().layer = 3;
        gameItem4.GetComponent<LayerController>().layer = 4;
        gameItem5.GetComponent<LayerController>().layer = 3;
        gameItem1.transform.localPosition = new Vector3(-442f, gameItem1.transform.localPosition.y,
            gameItem1.transform.localPosition.z);
        gameItem2.transform.localPosition = new Vector3(-238f, gameItem2.transform.localPosition.y,
            gameItem2.transform.localPosition.z);
        gameItem3.transform.localPosition = new Vector3(0f, gameItem3.transform.localPosition.y,
            gameItem3.transform.localPosition.z);
        gameItem4.transform.localPosition = new Vector3(272f, gameItem4.transform.localPosition.y,
            gameItem4.transform.localPosition.z);
        gameItem5.transform.localPosition = new Vector3(544f, gameItem5.transform.localPosition.y,
            gameItem5.transform.localPosition.z);

        alignLeft(gameItem1);
        alignLeft(gameItem2);
        alignLeft(gameItem3);
        alignLeft(gameItem4);
        alignRight(gameItem5);
    }

    /// <summary>
    /// Focus on tile 5: layers rise from 0 to 4 toward it, and every tile aligns left.
    /// </summary>
    private void OnItem5()
    {
        currentFouceItem = gameItem5;
        gameItem1.GetComponent<LayerController>().layer = 0;
        gameItem2.GetComponent<LayerController>().layer = 1;
        gameItem3.GetComponent<LayerController>().layer = 2;
        gameItem4.GetComponent<LayerController>().layer = 3;
        gameItem5.GetComponent<LayerController>().layer = 4;
        gameItem1.transform.localPosition = new Vector3(-369f, gameItem1.transform.localPosition.y,
            gameItem1.transform.localPosition.z);
        gameItem2.transform.localPosition = new Vector3(-204f, gameItem2.transform.localPosition.y,
            gameItem2.transform.localPosition.z);
        gameItem3.transform.localPosition = new Vector3(0f, gameItem3.transform.localPosition.y,
            gameItem3.transform.localPosition.z);
        gameItem4.transform.localPosition = new Vector3(238f, gameItem4.transform.localPosition.y,
            gameItem4.transform.localPosition.z);
        gameItem5.transform.localPosition = new Vector3(510f, gameItem5.transform.localPosition.y,
            gameItem5.transform.localPosition.z);

        alignLeft(gameItem1);
        alignLeft(gameItem2);
        alignLeft(gameItem3);
        alignLeft(gameItem4);
        alignLeft(gameItem5);
    }

    /// <summary>
    /// Anchors the title middle-left and moves both DOF icons to x -132, y 201, the same side as
    /// the text; alignRight uses x 132. The two-argument Vector3 sets z to 0.
    /// </summary>
    private void alignLeft(GameObject gameitem)
    {
        gameitem.transform.Find("GameContent/Text").GetComponent<Text>().alignment = TextAnchor.MiddleLeft;
        gameitem.transform.Find("GameContent/6DOF").GetComponent<RawImage>().transform.localPosition =
            new Vector3(-132f, 201f);
        gameitem.transform.Find("GameContent/3DOF").GetComponent<RawImage>().transform.localPosition =
            new Vector3(-132f, 201f);
    }

    private void alignRight(GameObject gameitem)
    {
        gameitem.transform.Find("GameContent/Text").GetComponent<Text>().alignment = TextAnchor.MiddleRight;
        gameitem.transform.Find("GameContent/6DOF").GetComponent<RawImage>().transform.localPosition =
            new Vector3(132f, 201f);
        gameitem.transform.Find("GameContent/3DOF").GetComponent<RawImage>().transform.localPosition =
            new Vector3(132f, 201f);
    }

    private void Update()
    {
    }
}
