/*
 * Runs file downloads by key, one task per key: StartDownload makes a task and hands back its
 * coroutine for the caller to run, and the status and progress getters read that task while it
 * runs and after it ends. A task writes to a temporary file, replaces the target only on success,
 * writes the JSON record when one is given, and can show a toast. RemoveTask aborts and forgets a
 * task.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Model.UI;
using Newtonsoft.Json;
using UI.Base;
using UnityEngine.Networking;
using Utils.File;

namespace Download
{
    // The downloads of the app store and of the app update, by key; a task's file is fetched into
    // "<savePath>.download" and moved to savePath when complete, with its record (DownloadedFileData) beside it.
    public class DownloadManager
    {
        public static DownloadManager Instance { get; } = new DownloadManager();

        /// <summary>
        /// Finished and failed tasks stay here, so their status and progress can still be read
        /// until removed.
        /// </summary>
        private readonly Dictionary<string, DownloadTask> _tasks = new Dictionary<string, DownloadTask>();

        // The download to run as a coroutine; null while the key is already downloading.
        public IEnumerator StartDownload(string key, string url, string savePath, DownloadedFileData fileData = null, bool showToast = true)
        {
            // A key that finished or failed is replaced by a new task.
            if (GetTaskStatus(key) == DownloadTask.TaskStatus.Downloading) return null;
            var task = new DownloadTask(url, savePath, fileData, showToast);
            _tasks[key] = task;
            return task.Run();
        }

        /// <summary>
        /// Unknown keys read as Preparing, the same status an aborted task has.
        /// </summary>
        public DownloadTask.TaskStatus GetTaskStatus(string key) =>
            _tasks.TryGetValue(key, out var task) ? task.Status : DownloadTask.TaskStatus.Preparing;

        public float GetDownloadProgress(string key) => _tasks.TryGetValue(key, out var task) ? task.Progress : 0;

        public void RemoveTask(string key)
        {
            if (!_tasks.TryGetValue(key, out var task)) return;
            task.Abort();
            _tasks.Remove(key);
        }
    }

    public class DownloadTask
    {
        public enum TaskStatus { Preparing, Downloading, Succeed, Error }

        private readonly string _url, _savePath;
        private readonly DownloadedFileData _fileData;
        private readonly bool _showToast;
        private UnityWebRequest _request;

        internal TaskStatus Status { get; private set; } = TaskStatus.Preparing;
        internal float Progress { get; private set; }

        internal DownloadTask(string url, string savePath, DownloadedFileData fileData, bool showToast)
        {
            _url = url;
            _savePath = savePath;
            _fileData = fileData;
            _showToast = showToast;
        }

        internal IEnumerator Run()
        {
            Status = TaskStatus.Downloading;
            var tempPath = _savePath + ".download";
            bool ok;
            using (_request = UnityWebRequest.Get(_url))
            {
                // On abort the partial temporary file is deleted.
                _request.downloadHandler = new DownloadHandlerFile(tempPath) { removeFileOnAbort = true };
                var operation = _request.SendWebRequest();
                while (!operation.isDone)
                {
                    // Progress is sampled once per frame while the request runs.
                    Progress = _request.downloadProgress;
                    yield return null;
                }
                ok = string.IsNullOrEmpty(_request.error);
            }
            // Abort resets the status to Preparing, so an aborted task stops here without moving
            // files or toasting.
            if (Status != TaskStatus.Downloading) yield break; // removed meanwhile
            if (ok)
            {
                // The old file is deleted first because File.Move does not overwrite an existing
                // target.
                FileTool.DeleteFile(_savePath);
                File.Move(tempPath, _savePath);
                if (_fileData != null)
                {
                    _fileData.path = _savePath;
                    _fileData.configPath = DownloadedFileManager.GetConfigPath(_savePath);
                    _fileData.length = new FileInfo(_savePath).Length;
                    File.WriteAllText(_fileData.configPath, JsonConvert.SerializeObject(_fileData));
                }
                Progress = 1;
                Status = TaskStatus.Succeed;
            }
            else
            {
                FileTool.DeleteFile(tempPath);
                Status = TaskStatus.Error;
            }
            // The message is the record's file name (empty without a record) followed by "download
            // complete" or "download failed".
            if (_showToast) UiElementManager.Toast((_fileData?.fileName ?? "") + (ok ? "下载完成" : "下载失败"));
        }

        internal void Abort()
        {
            // Only a running request is aborted; otherwise only the status is reset.
            if (Status == TaskStatus.Downloading) _request?.Abort();
            Status = TaskStatus.Preparing;
        }
    }
}
