/*
 * Holds one subtitle entry: id, texts, and start and end times.
 */
using UnityEngine;

public class SubtitleData
{
    public int id;
    public string timetext;
    public string text;
    public long starttime;
    public long endtime;

}
