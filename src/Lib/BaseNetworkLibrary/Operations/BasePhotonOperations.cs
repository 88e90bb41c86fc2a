/*
 * Collects the timing and rate counters of every registered operation whose IsAllow accepts the
 * given server bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Diagnostics.Counter;
using Obravel.Protocol.BaseNetwork;

namespace Obravel.Protocol.Photon.Operations
{
    public abstract class BasePhotonOperations : NetworkActions<BasePhotonOperation>
    {
        public IEnumerable<KeyValuePair<string, ICounter>> GetCounters(int server)
        {
            return GetCounters(server, operation => operation.TimeAvgCounter, operation => operation.CountPerSecCounter);
        }

        private IEnumerable<KeyValuePair<string, ICounter>> GetCounters(int server, 
            params Func<BasePhotonOperation, ICounter>[] funcs)
        {
            // Lazily yields two pairs per allowed operation, both keyed by its CodeName, and reads
            // Actions only when the result is enumerated.
            return from value in Actions.Values
                where value.IsAllow(server)

                from func in funcs

                select new KeyValuePair<string, ICounter>(value.CodeName, func(value));
        }
    }
}
