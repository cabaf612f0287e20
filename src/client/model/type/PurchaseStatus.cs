/*
 * Names the purchase states as values zero to four in declared order.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum PurchaseStatus
    {
        BEGIN,
        FAIL,
        AVAILABLE,
        COMPLETE,
        ALREADY
    }
}
