/*
 * Holds a music ranking snapshot: a long timestamp for the next update, plus entries that each
 * repeat User's public profile fields and add a double highscore with its update time.
 */
using com.quaretra.superstar.client.model.account.based;


namespace com.quaretra.superstar.client.model.account
{
    public class MusicRank
    {
        public long nextUpdate;

        public Item[] ranking;

        public class Item
        {
            //User
            public long objectID;
            public string nickname;
            public System.Nullable<short> profileImage;
            public int level;
            public LeaderCard leaderCard;
            public System.Nullable<type.CountryFlag> countryFlag;
            public Subscribe[] subscribe;      


            public double highscore;
            public long updatedAt;
        }
    }
}
