/*
 * Rate counter named after its operation, so operation Join gives OperationJoinCountPerSec; each
 * operation creates one in InitCounters.
 */
using ExitGames.Diagnostics.Counter;

namespace Obravel.Protocol.Photon.Operations.CustomCounters
{
    public class CustomCountsPerSecCounter : CountsPerSecondCounter
    {
        public CustomCountsPerSecCounter()
        {
        }

        public CustomCountsPerSecCounter(string operationName) : base(string.Format("Operation{0}CountPerSec",
            operationName))
        {
        }
    }
}
