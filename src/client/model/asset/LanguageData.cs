/*
 * Asset row mapping the inherited short code to one string value.
 */
namespace com.quaretra.superstar.client.model.asset
{
    public class LanguageData : IAsset
    {
        public string value;
    }
}
