/*
 * Declares an internal class with no members and no behaviour.
 */
namespace FieldMaxHorizonConnector
{
    class HorizonMaster
    {
    }
}
