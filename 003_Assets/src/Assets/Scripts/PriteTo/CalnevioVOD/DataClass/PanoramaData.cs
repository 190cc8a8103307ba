/*
 * Models a panorama file and everything attached to it. PanoramaData is the root: it carries the
 * file's storage path, sort order and posters, a list of hotspots, a list of special effects, a
 * list of sound effects, one viewing angle and one voice attachment. Every child type repeats
 * panoramaId and panoramaFileId, which tie it back to the root record. The attachment types also
 * carry fileName and storagePath for their own media. Nothing here loads or validates data; it
 * only holds values.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// 截取视频调取接口获取全景视频
/// </summary>
namespace PriteTo.StanderMobile.Data
{
    /// <summary>
    /// Besides its own file ids, a hotspot carries a second file id and storage path in
    /// nextPanoramaFileId and nextTopStoragePath; coordinate is kept as a single string.
    /// </summary>
    public class PanoramaHotspots
    { 
        public PanoramaHotspots()
        { 
        }
        public int id { get; set; }
        public string panoramaId { get; set; }
        public string panoramaFileId { get; set; }
        public string attachId { get; set; }
        public string title { get; set; }
        public int displayed { get; set; }
        public string coordinate { get; set; }
        public string nextPanoramaFileId { get; set; }
        public System.DateTime createTime { get; set; }
        public System.DateTime updateTime { get; set; }
        public string fileName { get; set; }
        public string storagePath { get; set; }
        public string nextTopStoragePath { get; set; }
    }

    public class PanoramaVisual
    {
        public PanoramaVisual()
        { 
        }
        public int id { get; set; }
        public string panoramaId { get; set; }
        public string panoramaFileId { get; set; }
        public string visualAngle { get; set; }
        public System.DateTime createTime { get; set; }
        public System.DateTime updateTime { get; set; }
    }

    /// <summary>
    /// SoundEffect and VoiceAttach share the same members but swap two types: here backgroundCycle
    /// is int and voiceCycle is string, and in VoiceAttach it is the reverse, so one cannot be
    /// copied into the other field by field without conversion.
    /// </summary>
    public class SoundEffect
    {
        public SoundEffect()
        { 
        }
        public int id { get; set; }
        public string panoramaId { get; set; }
        public string panoramaFileId { get; set; }
        public string attachId { get; set; }
        public int backgroundCycle { get; set; }
        public string voiceCycle { get; set; }
        public string duration { get; set; }
        public System.DateTime createTime { get; set; }
        public System.DateTime updateTime { get; set; }
        public int attachType { get; set; }
        public string fileName { get; set; }
        public string storagePath { get; set; }
    }
    public class VoiceAttach
    {
        public VoiceAttach()
        { 
        }
        public int id { get; set; }
        public string panoramaId { get; set; }
        public string panoramaFileId { get; set; }
        public string attachId { get; set; }
        public string backgroundCycle { get; set; }
        public int voiceCycle { get; set; }
        public string duration { get; set; }
        public System.DateTime createTime { get; set; }
        public System.DateTime updateTime { get; set; }
        public int attachType { get; set; }
        public string fileName { get; set; }
        public string storagePath { get; set; }
    }
    /// <summary>
    /// Same shape as the sound types without voiceCycle; backgroundCycle and duration are strings.
    /// </summary>
    public class SpecialEffectList
    {
        public SpecialEffectList()
        { 
        }
        public int id { get; set; }
        public string panoramaId { get; set; }
        public string panoramaFileId { get; set; }
        public string attachId { get; set; }
        public string backgroundCycle { get; set; }
        public string duration { get; set; }
        public System.DateTime createTime { get; set; }
        public System.DateTime updateTime { get; set; }
        public int attachType { get; set; }
        public string fileName { get; set; }
        public string storagePath { get; set; }
    }
    
    public class PanoramaData
    {
        public PanoramaData()
        { 
        }

        public int id { get; set; }
        public string panoramaFileId { get; set; }
        public string panoramaId { get; set; }
        public string storagePath { get; set; }
        public int sort { get; set; }
        public int deleted { get; set; }
        public System.DateTime createTime { get; set; }
        public System.DateTime updateTime { get; set; }
        public string name { get; set; }
        public string brief { get; set; }
        public string posterFirst { get; set; }
        public string posterSecond { get; set; }
        /// <summary>
        /// The list and object members default to null, so a panorama with no hotspots or effects
        /// may hold null rather than an empty list; check before iterating or dereferencing.
        /// </summary>
        public List<PanoramaHotspots> panoramaHotspots { get; set; }
        public PanoramaVisual panoramaVisual { get; set; }
        public List<SpecialEffectList> specialEffectList { get; set; }
        public List<SoundEffect> soundEffect { get; set; }
        public VoiceAttach voiceAttach { get; set; }
    }
}
