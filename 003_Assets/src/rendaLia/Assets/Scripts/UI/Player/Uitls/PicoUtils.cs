/*
 * Launches an external player by sending an intent action to MobilePluginManager, with the URL and
 * video type as string parameters.
 */
using System.Collections.Generic;
using Plugin;

namespace UI.Player.Uitls {
    public class PicoUtils {
        private const string Action = "picovr.intent.action.player";
        private const string Url = "url";
        private const string VideoType = "videoType";

        public static void OpenPicoPlayer(string url, int type) {
            var parameters = new Dictionary<string, string> {
                {Url, url},
                {VideoType, type.ToString()}
            };

            MobilePluginManager.OpenAction(Action, parameters);
        }
    }
}
