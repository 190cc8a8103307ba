/*
 * Keeps one static LiveResource that any code may read or replace.
 */
using static Model.Response.LiveResourceResponse;

namespace UI.Player.State
{
    public static class LiveState
    {
        public static LiveResource LiveResource;
    }

}
