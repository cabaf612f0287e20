/*
 * Asset row holding min and max bounds as strings, keyed by code.
 */
namespace com.quaretra.superstar.client.model.asset
{
    public class InputCharRangeData : IAsset
    {
        public string min;
        public string max;
    }
}
