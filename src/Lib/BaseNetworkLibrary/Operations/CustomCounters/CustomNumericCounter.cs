/*
 * Counter for average operation time, named like OperationJoinTimeAvg for operation Join;
 * UpdateCounters writes its RawValue.
 */
using ExitGames.Diagnostics.Counter;

namespace Obravel.Protocol.Photon.Operations.CustomCounters
{
    public class CustomNumericCounter : NumericCounter
    {
        public CustomNumericCounter()
        {
        }

        public CustomNumericCounter(string operationName) : base(string.Format("Operation{0}TimeAvg",
            operationName))
        {
        }
    }
}
