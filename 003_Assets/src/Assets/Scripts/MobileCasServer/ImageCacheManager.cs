/*
 * Keeps two static in-memory caches shared by all callers. One is a size-bounded,
 * first-in-first-out store of textures looked up by key. The other is an unbounded dictionary of
 * panorama byte data that lasts until ClearPanoramaCache empties it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImageCacheManager : MonoBehaviour {
    /// <summary>
    /// Each queue entry is a dictionary holding a single key, so a lookup scans the queue in
    /// insertion order.
    /// </summary>
    private static Queue<Dictionary<string, Texture2D>> cacheImageQueue = new Queue<Dictionary<string, Texture2D>>();
    // 全景图缓存数据
    private static Dictionary<string, byte[]> PanoramaCache = new Dictionary<string, byte[]>();
    /// <summary>
    /// 根据URL获取视频图片
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static Texture2D GetCacheImage(string key)
    {
        try
        {
            Texture2D _texture2D = null;
            // The oldest matching entry wins, so if a key is saved twice, the older texture is
            // returned until it is evicted; a null result means the key is not cached.
            foreach (var item in cacheImageQueue)
            {
                foreach (var temp in item)
                {
                    if (temp.Key.Equals(key))
                    {
                        _texture2D = temp.Value;
                        return _texture2D;
                    }
                   
                }
            }
            return _texture2D;
        }
        catch (Exception)
        {
            throw;
        }       
    }

    /// <summary>
    /// 缓存视频图片
    /// </summary>
    /// <param name="key"></param>
    /// <param name="texture2D"></param>
    public static void SaveCacheImage(string key,Texture2D texture2D)
    {
        //先进先出(避免缓存的太多，占内存太大)
        if (cacheImageQueue.Count > 98)
        {
            // With 99 entries already queued, one is dropped first, so the queue never holds more
            // than 99; at 98 entries it just grows to 99.
            cacheImageQueue.Dequeue();
        }
        Dictionary<string, Texture2D> _tDictionary = new Dictionary<string, Texture2D>();
        _tDictionary[key]=texture2D;
        cacheImageQueue.Enqueue(_tDictionary);
    }
    /// <summary>
    /// 获取全景图缓存数据（0-右，1-左，2-上，3-下，4-后，5-前）
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static byte[] GetPanoramaCacheImage(string key)
    {
        byte[] _psData = null;
        // A missing key leaves _psData null, and that null is returned.
        PanoramaCache.TryGetValue(key, out _psData);
        return _psData;

    }
    /// <summary>
    /// 保存缓存的全景图视频数据(键值对)，（0-右，1-左，2-上，3-下，4-后，5-前）
    /// </summary>
    /// <param name="key"></param>
    /// <param name="texture2D"></param>
    public static void SavePanoramaCacheImage(string key,byte[] texture2D)
    {

        // Saving under an existing key replaces its data.
        PanoramaCache[key] = texture2D;
    }
    /// <summary>
    /// 清除缓存的全景图视频数据
    /// </summary>
    public static void ClearPanoramaCache()
    {
        try
        {
            PanoramaCache.Clear();
            // A collection is forced right after clearing so the released arrays can be reclaimed
            // at once.
            GC.Collect();
        }
        catch (Exception)
        {
            throw;
        }
    }
}
