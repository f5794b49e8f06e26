/*
 * Chat controller for the clan room router that also maps the "hist" action to fetching the
 * router's next history batch.
 */
using Renromex.Chat.Source;
using Konversi.Test;

namespace Renromex.Chat.Test
{
    class NkChatController : ChatController<ClanRoomRouter>
    {
        public NkChatController()
            : base()
        {
            this.actions.Add("hist", (msg) => { this.router.FetchNextHistoryBatch(msg); });
        }
    }
}
