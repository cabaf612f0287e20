/*
 * One provided item: a tag, an item category, an int quantity and a raw JSON array context.
 */
using Newtonsoft.Json.Linq;


namespace com.quaretra.superstar.client.model.account
{
    public class RecentProvide
    {
        public string tag;
        public type.ItemCategory item;
        public int quantity;
        public JArray context;
    }
}
