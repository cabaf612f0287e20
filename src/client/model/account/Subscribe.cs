/*
 * One subscription record: its identifier, its type, and long activation and expiry timestamps.
 */
using com.quaretra.superstar.client.model.type;


namespace com.quaretra.superstar.client.model.account
{
    public class Subscribe
    {
        public long objectID;
        public SubscribeType type;
        public long activedAt;
        public long expiredAt;
    }
}
