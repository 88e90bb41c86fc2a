/*
 * Runs the join flow end to end in one process. Each command-line argument becomes a client's join
 * request, its bytes go to the operation registered under the join code, and the answer is
 * unwrapped as a client would unwrap it. JoinOperation counts handled joins in its own field and
 * returns the new count as a changed-properties DTO beside the greeting. Then it prints each
 * server's counters and sends one JoinedEvent to two recording peers.
 */
using System;
using Obravel.ByteParser.Types;
using Obravel.Protocol.Photon.Enums;
using Obravel.Protocol.Photon.Events;
using Obravel.Protocol.Photon.Helpers;
using Obravel.Protocol.Photon.Operations;
using Obravel.Protocol.Photon.RequestAndResponse;
using Obravel.Protocol.RequestAndResponse;
using Photon.SocketServer;

namespace Obravel.Protocol.Photon.Example
{
    /// <summary>
    /// Listing IBaseRequest again re-implements it, so calls made through the interface, as
    /// BaseOperation makes them, map to the new IsValid and GetErrorMessage rather than inherited
    /// ones.
    /// </summary>
    public class JoinRequest : BasePhotonRequest, IBaseRequest
    {
        public string Name { get; set; }
        public new bool IsValid => !string.IsNullOrEmpty(Name);
        public new string GetErrorMessage() => IsValid ? null : "a player needs a name";
    }

    public class JoinResponse : BasePhotonResponse
    {
        public string Greeting { get; set; }
    }

    public class PlayersChanged : BaseDTO
    {
        public int Players { get; set; }
    }

    public enum JoinError : short { EmptyName = 1 }

    [Flags]
    public enum GameServer { Master = 1, Game = 2 }

    public class JoinOperation : BasePhotonOperation<JoinRequest, JoinResponse, BaseOperationCode, JoinError, GameServer, PlayersChanged>
    {
        /// <summary>
        /// Handled joins for this instance; the pre-increment makes the first join report Players =
        /// 1 and the second 2.
        /// </summary>
        private int _players;

        public JoinOperation()
        {
            OnRequestHandler = Join;
        }

        protected override BaseOperationCode CodeType => BaseOperationCode.Join;
        protected override JoinError ErrorCodeType => JoinError.EmptyName;
        protected override GameServer ServerType => GameServer.Game;
        protected override byte CodeTypeToByte(BaseOperationCode codeType) => (byte) codeType;
        protected override short ErrorCodeTypeToShort(JoinError errorCodeType) => (short) errorCodeType;
        protected override int ServerTypeToInt(GameServer serverType) => (int) serverType;

        private JoinResponse Join(JoinRequest request, IPeer peer, out PlayersChanged changed)
        {
            changed = new PlayersChanged { Players = ++_players };
            return new JoinResponse { Greeting = "welcome, " + request.Name };
        }
    }

    public class GameOperations : BasePhotonOperations
    {
        public GameOperations()
        {
            var join = new JoinOperation();
            Actions.Add(join.Code, join);
        }
    }

    public class JoinedEvent : BasePhotonEvent<JoinResponse, BaseEventCode, PlayersChanged>
    {
        protected override BaseEventCode CodeType => BaseEventCode.Join;
    }

    public class ClientPeer : PeerBase, IPeer
    {
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            var operations = new GameOperations();
            var peer = new ClientPeer();

            foreach (var name in args)
            {
                // as a client sends it: the request DTO's bytes at key 1
                var request = new CustomPhotonOperationRequest((byte) BaseOperationCode.Join, new JoinRequest { Name = name });
                // Only these bytes, not the DTO, reach the operation; the code is used separately
                // to pick which operation gets them.
                var bytes = (byte[]) request.GetParameters()[Constants.ResponseParamKey];
                var answer = operations.Actions[request.OperationCode].OnOperationRequest(bytes, peer);

                Console.WriteLine($"request \"{name}\": answer {answer}");
                // ReturnCode is set only when validation fails, so 0 means handled; an
                // empty-string argument gets 1, JoinError.EmptyName, and the no-name message.
                if (answer.ReturnCode == 0)
                {
                    // Rewrapping the parameters reads them as a client would, each part from its
                    // own key.
                    var sent = new CustomPhotonOperationResponse(answer.OperationCode, answer.GetParameters());
                    Console.WriteLine($"  response: {sent.GetResponseFromParameters<JoinResponse>().Greeting}; " +
                                      $"changed: players={sent.GetChangedFromParameters<PlayersChanged>().Players}");
                }
                else
                {
                    Console.WriteLine($"  invalid: return code {answer.ReturnCode}, {answer.DebugMessage}");
                }
            }

            foreach (var server in new[] { GameServer.Game, GameServer.Master })
            {
                Console.WriteLine($"counters on {server}:");
                // Only Join is registered, on Game (2), so Game lists its counters and Master (1)
                // lists none.
                foreach (var counter in operations.GetCounters((int) server))
                {
                    // In the counter code here, ReadValue takes and clears the count, so an
                    // immediate second read gives 0.
                    Console.WriteLine($"  {counter.Key}: {counter.Value.Name} = {counter.Value.ReadValue()}");
                }
            }

            var peers = new[] { new ClientPeer(), new ClientPeer() };
            // Each peer in the array gets the event and records it in SentEvents.
            new JoinedEvent().Send(new JoinResponse { Greeting = "ann and bob joined" }, new PlayersChanged { Players = 2 }, peers);
            for (var i = 0; i < peers.Length; i++)
            {
                var sent = peers[i].SentEvents[0];
                var received = new CustomPhotonEventData(sent.Code, sent.Parameters);
                Console.WriteLine($"peer {i + 1} received event {received.Code}: " +
                                  $"{received.GetResponseFromParameters<JoinResponse>().Greeting}; " +
                                  $"changed: players={received.GetChangedFromParameters<PlayersChanged>().Players}");
            }
        }
    }
}
