/*
 * User carries the public profile fields. Player extends User with the account's currencies,
 * counters, tutorial step, inventory limits and activity timestamps, so code that takes a User
 * also accepts a Player.
 */
using com.quaretra.superstar.client.model.account.based;


namespace com.quaretra.superstar.client.model.account
{
    public class User
    {
        public long objectID;
        public string nickname;
        public System.Nullable<short> profileImage;
        public int level;
        public LeaderCard leaderCard;
        public System.Nullable<type.CountryFlag> countryFlag;
        public Subscribe[] subscribe;      
    }


    public class Player : User
    {
        /// <summary>
        /// Json.NET reads and writes this int under the key "device" rather than "channel", so
        /// payloads that use that key still bind to this field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("device")]
        public int channel; //field type changed, added field for backward compatibility : 5.0.3 -> 5.0.4
        public short language;
        public type.TutorialStep tutorialStep;
        public int cardInvenExpandCount;
        public int maxCardInvenCount;
        public int diamond;
        public int rhythmPoint;
        public int headphone;
        public int nicknameChanger;
        public int collectStars;
        public long lastHeadphoneCharge;
        public int exp;
        public int fandomPoint; 
        public short cheerCount;
        public System.Nullable<long> lastCheer;
        public System.Nullable<long> lastDonate;
        public System.Nullable<long> lastLeavedAt;
        public long lastLogin;
    }
}
