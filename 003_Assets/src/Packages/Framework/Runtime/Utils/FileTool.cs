/*
 * Provides file helpers over the program's data folders: existence checks, deletes, reading texts
 * shipped in StreamingAssets, and listing downloaded files. Each download lives under
 * persistentDataPath/download/, and its JSON record sits at the same path plus ".config".
 * DeleteDownloadFile removes both files, and GetDownloadedFileData reads them back into a
 * DownloadDirectoryData. Both coroutines need a MonoBehaviour to run them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Model.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

namespace Utils.File
{
    public static class FileTool
    {
        public static bool IsFileExists(string path) => System.IO.File.Exists(path);

        public static void DeleteFile(string path)
        {
            if (IsFileExists(path)) System.IO.File.Delete(path);
        }

        public static void DeleteDir(string path)
        {
            // Passing true removes the folder's contents as well; Directory.Delete without it
            // throws on a folder that is not empty.
            if (Directory.Exists(path)) Directory.Delete(path, true);
        }

        // The shared storage of the device; here the program's data folder.
        public static string GetExternalStorage() => Application.persistentDataPath;

        // A text the program ships in its StreamingAssets, read a frame later (on the phone it comes out of the APK).
        public static IEnumerator LoadTextFromAssets(string fileName, Action<string> onLoaded)
        {
            yield return null;
            var path = Path.Combine(Application.streamingAssetsPath, fileName);
            // A path with a scheme, as the Android StreamingAssets path has, cannot be opened with
            // System.IO. It is fetched with UnityWebRequest instead.
            if (path.Contains("://"))
            {
                using (var request = UnityWebRequest.Get(path))
                {
                    yield return request.SendWebRequest();
                    // On failure, the error is logged and onLoaded is never called, so a caller
                    // that waits for the callback gets nothing.
                    if (!string.IsNullOrEmpty(request.error))
                    {
                        UnityEngine.Debug.LogError("No asset " + path);
                        yield break;
                    }
                    onLoaded?.Invoke(request.downloadHandler.text);
                }
                // Stops here so that a fetched asset does not fall through to the local file read
                // below.
                yield break;
            }
            if (!IsFileExists(path))
            {
                UnityEngine.Debug.LogError("No asset " + path);
                yield break;
            }
            onLoaded?.Invoke(System.IO.File.ReadAllText(path));
        }
    }

    // The downloaded files: each in the download folder with its record (DownloadedFileData as JSON) beside it.
    public static class DownloadedFileManager
    {
        private const string ConfigSuffix = ".config";

        public static string DefaultDownloadPath => Application.persistentDataPath + "/download/";

        /// <summary>
        /// For example, ".../download/a.mp4" has its record at ".../download/a.mp4.config".
        /// </summary>
        internal static string GetConfigPath(string path) => path + ConfigSuffix;

        public static void DeleteDownloadFile(string path)
        {
            FileTool.DeleteFile(path);
            FileTool.DeleteFile(GetConfigPath(path));
        }

        // Adds the files of the folder (not records or unfinished downloads) and their total length.
        public static IEnumerator GetDownloadedFileData(DownloadDirectoryData directoryData, string directoryPath = null)
        {
            directoryPath ??= DefaultDownloadPath;
            // The list and TotalLength are added to, not reset, so each scan needs a fresh
            // DownloadDirectoryData.
            directoryData.FileList ??= new List<DownloadedFileData>();
            // If the folder is missing, the data is left as it is. The coroutine finishes at its
            // first step, since nothing in it waits a frame.
            if (!Directory.Exists(directoryPath)) yield break;
            foreach (var file in Directory.GetFiles(directoryPath, "*", SearchOption.AllDirectories))
            {
                // Skips the records themselves and files still ending in ".download".
                if (file.EndsWith(ConfigSuffix) || file.EndsWith(".download")) continue;
                var configPath = GetConfigPath(file);
                // A file without a record gets a minimal entry carrying only its file name.
                var data = FileTool.IsFileExists(configPath)
                    ? JsonConvert.DeserializeObject<DownloadedFileData>(System.IO.File.ReadAllText(configPath))
                    : new DownloadedFileData { fileName = Path.GetFileName(file) };
                // The path, record path and length always come from the disk and override whatever
                // the record held.
                data.path = file;
                data.configPath = configPath;
                data.length = new FileInfo(file).Length;
                directoryData.FileList.Add(data);
                directoryData.TotalLength += data.length;
            }
        }
    }

    public static class CacheManager
    {
        public static string GetCachePath() => Application.persistentDataPath + "/cache/";
    }
}
