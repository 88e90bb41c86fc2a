/*
 * Holds a byte-keyed registry; Dictionary.Add throws ArgumentException when a code is reused.
 */
using System.Collections.Generic;

namespace Obravel.Protocol.BaseNetwork
{
    // A server's operations or events, keyed by each one's code
    public abstract class NetworkActions<T>
    {
        public Dictionary<byte, T> Actions { get; } = new Dictionary<byte, T>();
    }
}
