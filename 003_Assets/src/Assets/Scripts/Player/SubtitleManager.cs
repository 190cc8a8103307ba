/*
 * Downloads an SRT-style subtitle file, parses it into timed entries and shows the entry that
 * matches the current playback time in a TextMeshPro label. SetSetSubtitleSources must run as a
 * coroutine first to fill the list. After that, Update passes Global.currentplaytime to
 * UpdatePlaytime each frame while the active scene name contains "Play". The last matched entry is
 * kept so its text can be cleared once playback passes its end time.
 */
using System.Collections;
using System.Collections.Generic;
using PriteTo.StanderMobile.Data;
using PriteTo.StanderMobile.Interface;
using System;
using RenderHeads.Media.AVProVideo;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using DbgLog;
using UnityEngine.Networking;
using UnityEngine.UI;
public class SubtitleManager : MonoBehaviour
{
    public TextMeshProUGUI subtitleText;
    private List<SubtitleData> Subtitlelist = new List<SubtitleData>();
    DateTime dateTime;
    string timestr;
    private SubtitleData cursubtitleData;
    private void Start()
    {

    }
    public void Update()
    {
        if (SceneManager.GetActiveScene().name.Contains("Play"))
        {
            UpdatePlaytime((long)Global.currentplaytime);
        }
    }
    public IEnumerator SetSetSubtitleSources(string subtitlesources)
    {
        subtitleText.text = string.Empty;
        Subtitlelist.Clear();
        WWW wWW = new WWW(subtitlesources);

        yield return wWW;

        if (wWW.isDone)
        {
            // Line endings are made CRLF so that cues split on blank lines; for example
            // "1\n00:00:01,000 --> 00:00:02,500\nHi" becomes one block. TrimEnd stops trailing
            // newlines from producing an empty last block.
            string[] substr = wWW.text.Replace("\r\n", "\n").Replace("\n", "\r\n").TrimEnd().Split(new string[] { "\r\n\r\n" }, StringSplitOptions.None);
            for (int i = 0; i < substr.Length; i++)
            {
                string[] SubIsolatedAll = substr[i].Split(new string[] { "\r\n" }, StringSplitOptions.None);
                // A block needs at least an index line and a timing line.
                if (SubIsolatedAll.Length < 2)
                {
                    continue;
                }
                SubtitleData subtitleData = new SubtitleData();
                int.TryParse(SubIsolatedAll[0], out subtitleData.id);
                subtitleData.timetext = SubIsolatedAll[1];
                // The text is whatever follows the first two lines, so a multi-line cue keeps its
                // inner line breaks.
                subtitleData.text = substr[i].Replace(SubIsolatedAll[0] + "\r\n" + SubIsolatedAll[1] + "\r\n", string.Empty);
                string[] starttimeandendtime = subtitleData.timetext.Split(new string[] { " --> " }, StringSplitOptions.RemoveEmptyEntries);
                subtitleData.starttime = GetTime(starttimeandendtime[0]);
                subtitleData.endtime = GetTime(starttimeandendtime[1]);
                Subtitlelist.Add(subtitleData);
                Dbg.Log(Logtag.Lornedor, "开始时间！！" + subtitleData.starttime);
                Dbg.Log(Logtag.Lornedor, "持续时间！！" + subtitleData.endtime);
            }
        }
        else
        {
            Dbg.Log(Logtag.Lornedor, "字幕获取错误！！");
        }



    }
    private long GetTime(string timestr)
    {
        // SRT puts a comma before the milliseconds, and the dot lets DateTime parse it. For
        // example, "00:01:02,500" gives 60000 + 2000 + 500 = 62500 ms. A failed parse yields
        // DateTime.MinValue, so the result is 0.
        this.timestr = timestr.Replace(',', '.');
        DateTime.TryParse(this.timestr, out dateTime);
        long a = dateTime.Hour * 60 * 60 * 1000 + dateTime.Minute * 60 * 1000 + dateTime.Second * 1000 + dateTime.Millisecond;
        return a;
    }
    public void UpdatePlaytime(long curtime)
    {
        try
        {
            if (cursubtitleData != null)
            {
                // The label is cleared first, and the loop below can refill it with the next entry
                // within the same call.
                if (curtime > cursubtitleData.endtime)
                {
                    subtitleText.text = string.Empty;
                }
            }
            // Comparisons are strict, so a time exactly on a boundary matches nothing. Where
            // entries overlap, the last one in the list wins.
            foreach (SubtitleData s in Subtitlelist)
            {
                if (curtime > s.starttime && curtime < s.endtime)
                {
                    cursubtitleData = s;
                    SetSubtitleStr(s);
                }
            }
        }
        catch (Exception)
        {
            throw;
        }

    }
    private void SetSubtitleStr(SubtitleData subtitleData)
    {
        if (subtitleText != null)
        {
            // Assigning only on change avoids resetting the text and logging on every frame.
            if (subtitleText.text != subtitleData.text)
            {
                subtitleText.text = subtitleData.text;
                Dbg.Log(Logtag.Lornedor, "取到字幕文字：：" + subtitleData.text);
            }
        }
    }
}
