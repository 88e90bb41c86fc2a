/*
 * Drives the operation and event layer with xUnit as a client would. Requests are serialized into
 * bytes and dispatched through a code-keyed registry. Answers and events are rebuilt with the
 * client-side wrappers before they are checked. JoinOperation, bound to the Game server, and
 * LeaveOperation, on the five-parameter base that leaves the server to it, share Handle, which
 * records what it received.
 */
using System;
using System.Linq;
using Obravel.ByteParser.Types;
using Obravel.Protocol.Photon.Enums;
using Obravel.Protocol.Photon.Events;
using Obravel.Protocol.Photon.Helpers;
using Obravel.Protocol.Photon.Operations;
using Obravel.Protocol.Photon.RequestAndResponse;
using Obravel.Protocol.RequestAndResponse;
using Photon.SocketServer;
using Xunit;

namespace Obravel.Protocol.Photon.Tests
{
    public class JoinRequest : BasePhotonRequest, IBaseRequest
    {
        public string Name { get; set; }
        /// <summary>
        /// Rejects only the exact empty string, so a null Name counts as valid, unlike the
        /// example's IsNullOrEmpty check.
        /// </summary>
        public new bool IsValid => Name != "";
        /// <summary>
        /// Returns the message even for a valid request; InvalidRequestIsNotHandled expects it
        /// verbatim as DebugMessage.
        /// </summary>
        public new string GetErrorMessage() => "name is empty";
    }

    public class JoinResponse : BasePhotonResponse
    {
        public string Greeting { get; set; }
    }

    public class Changed : BaseDTO
    {
        public int Players { get; set; }
    }

    public enum JoinError : short { BadName = 7 }

    [Flags]
    public enum Servers { Master = 1, Game = 2 }

    /// <summary>
    /// Sets no handler itself; tests assign OnRequestHandler = Handle, and
    /// CountersAreListedPerServer leaves LeaveOperation without one because it never receives a
    /// request.
    /// </summary>
    public class JoinOperation : BasePhotonOperation<JoinRequest, JoinResponse, BaseOperationCode, JoinError, Servers, Changed>
    {
        protected override BaseOperationCode CodeType => BaseOperationCode.Join;
        protected override JoinError ErrorCodeType => JoinError.BadName;
        protected override Servers ServerType => Servers.Game;
        protected override byte CodeTypeToByte(BaseOperationCode codeType) => (byte) codeType;
        protected override short ErrorCodeTypeToShort(JoinError errorCodeType) => (short) errorCodeType;
        protected override int ServerTypeToInt(Servers serverType) => (int) serverType;
    }

    // On the 5-parameter base, which leaves the server to the application
    public class LeaveOperation : BasePhotonOperation<JoinRequest, JoinResponse, BaseOperationCode, JoinError, Changed>
    {
        protected override BaseOperationCode CodeType => BaseOperationCode.Leave;
        protected override JoinError ErrorCodeType => JoinError.BadName;
        public override int Server => (int) Servers.Master;
        public override string ServerName => Servers.Master.ToString();
        /// <summary>
        /// Server is 1 (Master): IsAllow(1) gives 1 &amp; 1 == 1, true; IsAllow(2) gives 0, false;
        /// IsAllow(3) gives 1, not 3, false; so only 1 or 0 is allowed.
        /// </summary>
        public override bool IsAllow(int server) => (Server & server) == server;
    }

    public class Operations : BasePhotonOperations
    {
        public Operations(params BasePhotonOperation[] operations)
        {
            // Keys each operation by its Code, which must equal the byte a client sends, because
            // Send looks the operation up by that byte.
            foreach (var operation in operations)
                Actions.Add(operation.Code, operation);
        }
    }

    public class JoinEvent : BasePhotonEvent<JoinResponse, BaseEventCode, Changed>
    {
        protected override BaseEventCode CodeType => BaseEventCode.Join;
    }

    public class Peer : PeerBase, IPeer
    {
    }

    public class PhotonLibraryTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test starts with a fresh peer and with the
        /// handled fields null.
        /// </summary>
        private readonly Peer _peer = new Peer();
        private IPeer _handledPeer;
        private string _handledName;

        /// <summary>
        /// Records the decoded name and the peer so the assertions can check that the handler ran
        /// and saw the same peer object.
        /// </summary>
        private JoinResponse Handle(JoinRequest request, IPeer peer, out Changed changed)
        {
            _handledName = request.Name;
            _handledPeer = peer;
            changed = new Changed { Players = 2 };
            return new JoinResponse { Greeting = "hello " + request.Name };
        }

        // As a client sends it: the request's bytes at key 1, found in the registry by its code
        private IOperationResponse Send(Operations operations, BaseOperationCode code, string name)
        {
            var request = new CustomPhotonOperationRequest((byte) code, new JoinRequest { Name = name });
            // The cast holds because the wrapper stores the serialized request there.
            var bytes = (byte[]) request.GetParameters()[Constants.ResponseParamKey];
            return operations.Actions[request.OperationCode].OnOperationRequest(bytes, _peer);
        }

        private void AssertAnswered(IOperationResponse answer, BaseOperationCode code)
        {
            Assert.Equal("ann", _handledName);
            Assert.Same(_peer, _handledPeer);
            Assert.Equal((byte) code, answer.OperationCode);
            Assert.Equal(0, answer.ReturnCode);
            // Rebuilds the answer as a client receives it, so the greeting and the changed DTO are
            // read back from the parameter dictionary.
            var sent = new CustomPhotonOperationResponse(answer.OperationCode, answer.ReturnCode, answer.GetParameters());
            Assert.Equal("hello ann", sent.GetResponseFromParameters<JoinResponse>().Greeting);
            Assert.Equal(2, sent.GetChangedFromParameters<Changed>().Players);
        }

        [Fact]
        public void OperationAnswersRequestBytes()
        {
            var operation = new JoinOperation { OnRequestHandler = Handle };
            AssertAnswered(Send(new Operations(operation), BaseOperationCode.Join, "ann"), BaseOperationCode.Join);
        }

        [Fact]
        public void InvalidRequestIsNotHandled()
        {
            var operation = new JoinOperation { OnRequestHandler = Handle };
            var answer = Send(new Operations(operation), BaseOperationCode.Join, "");
            // Still null, so Handle never ran for the empty name.
            Assert.Null(_handledName);
            Assert.Equal((short) JoinError.BadName, answer.ReturnCode);
            Assert.Equal("name is empty", answer.DebugMessage);
            // The response is never set, and the default changed properties are expected to add no
            // entry.
            Assert.Empty(answer.GetParameters());
        }

        [Fact]
        public void FiveParameterOperationAnswersRequestBytes()
        {
            // Takes the same path as the Join test through the five-parameter base, with the Leave
            // code as registry key.
            var operation = new LeaveOperation { OnRequestHandler = Handle };
            AssertAnswered(Send(new Operations(operation), BaseOperationCode.Leave, "ann"), BaseOperationCode.Leave);
        }

        [Fact]
        public void CountersAreListedPerServer()
        {
            var join = new JoinOperation { OnRequestHandler = Handle };
            var operations = new Operations(join, new LeaveOperation());
            // One Join request goes first, so the counts-per-second read below sees a count and a
            // rate above 0.
            Send(operations, BaseOperationCode.Join, "ann");
            var counters = operations.GetCounters((int) Servers.Game).ToList();
            // GetCounters(2) is expected to give Join's two counters, both keyed by the code name,
            // time-average first; LeaveOperation, on Master, adds none.
            Assert.Equal(new[] { "Join", "Join" }, counters.Select(counter => counter.Key));
            Assert.Equal(new object[] { join.TimeAvgCounter, join.CountPerSecCounter }, counters.Select(counter => counter.Value));
            Assert.True(join.CountPerSecCounter.ReadValue() > 0);
            // Master (1) lists only Leave's counters; Distinct folds their keys to one.
            Assert.Equal("Leave", Assert.Single(operations.GetCounters((int) Servers.Master).Select(c => c.Key).Distinct()));
        }

        [Fact]
        public void EventReachesOneOrManyPeers()
        {
            var joinEvent = new JoinEvent();
            var others = new[] { new Peer(), new Peer() };
            joinEvent.Send(new JoinResponse { Greeting = "hi" }, new Changed { Players = 3 }, _peer);
            // default(Changed) is null, so these events should carry no changed-properties entry;
            // the array overload reaches both peers.
            joinEvent.Send(new JoinResponse { Greeting = "all" }, default(Changed), others);

            var received = new CustomPhotonEventData(_peer.SentEvents.Single().Code, _peer.SentEvents.Single().Parameters);
            Assert.Equal((byte) BaseEventCode.Join, received.Code);
            Assert.Equal("hi", received.GetResponseFromParameters<JoinResponse>().Greeting);
            Assert.Equal(3, received.GetChangedFromParameters<Changed>().Players);
            foreach (var peer in others)
            {
                var data = peer.SentEvents.Single();
                Assert.False(data.Parameters.ContainsKey(Constants.ChangedPropertiesDTOParamKey));
                Assert.Equal("all", new CustomPhotonEventData(data.Code, data.Parameters).GetResponseFromParameters<JoinResponse>().Greeting);
            }
        }

        [Fact]
        public void WrappersRoundTripThroughParameters()
        {
            var request = new CustomPhotonOperationRequest(9, new JoinRequest { Name = "bob" });
            // Rebuilding from the dictionary mimics the receiving side; a request holds one
            // parameter, the DTO, so no changed DTO is found and ToString counts 1.
            var requestBack = new CustomPhotonOperationRequest(9, request.GetParameters());
            Assert.Equal("bob", requestBack.GetResponseFromParameters<JoinRequest>().Name);
            Assert.Null(requestBack.GetChangedFromParameters<Changed>());
            Assert.Equal("[OperationCode=9, Parameters=1]", requestBack.ToString());

            var response = new CustomPhotonOperationResponse(9, new JoinResponse { Greeting = "hi" });
            response.AddToParameters(new Changed { Players = 4 });
            // After AddToParameters the dictionary holds the response and the changed DTO; return
            // code 3 is given only to the rebuilt wrapper and shows in ToString.
            var responseBack = new CustomPhotonOperationResponse(9, 3, response.GetParameters());
            Assert.Equal("hi", responseBack.GetResponseFromParameters<JoinResponse>().Greeting);
            Assert.Equal(4, responseBack.GetChangedFromParameters<Changed>().Players);
            Assert.Equal("[OperationCode=9, ReturnCode=3, Parameters=2]", responseBack.ToString());

            var eventData = new CustomPhotonEventData(9, new JoinResponse { Greeting = "ev" });
            var eventBack = new CustomPhotonEventData(9, eventData.GetParameters());
            Assert.Equal("ev", eventBack.GetResponseFromParameters<JoinResponse>().Greeting);
            // An event built without a changed DTO reads it back as null.
            Assert.Null(eventBack.GetChangedFromParameters<Changed>());
        }
    }
}
