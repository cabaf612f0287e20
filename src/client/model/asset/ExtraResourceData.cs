/*
 * Asset row pairing the inherited short code with one url string.
 */
namespace com.quaretra.superstar.client.model.asset
{
    public class ExtraResourceData : IAsset
    {
        public string url;
    }
}
