/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Web;

namespace FieldMaxHorizonConnector
{
    class BillWiseCollection
    {
    }
}
