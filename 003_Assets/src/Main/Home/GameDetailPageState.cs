/*
 * Holds the detail page's game id, fetched item, local file path, download url and current
 * download status.
 */
using Download;
using Model.Response;

namespace UI.Main.Home
{
    public class GameDetailPageState
    {
        public string gameId { get; set; }

        public DownloadTask.TaskStatus state { get; set; }
        public GetGameResponse.GameItem gameItem { get; set; }
        public string downloadPath { get; set; }
        public string downloadUrl { get; set; }
    }
}
