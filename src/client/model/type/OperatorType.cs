/*
 * Names two operators, with ADD as zero and MULTIPLY as one.
 */
namespace com.quaretra.superstar.client.model.type
{
    public enum OperatorType
    {
        ADD,
        MULTIPLY
    }
}
