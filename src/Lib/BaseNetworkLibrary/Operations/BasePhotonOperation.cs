/*
 * Base for server operations that turn raw request bytes into a typed request, pass it to a
 * registered handler and record timing counters. The non-generic class holds the counters, the
 * running request count and total time, and the server filter; the generic class fixes the
 * request, response, code, error-code, server and changed-properties types. Its constructor reads
 * the three enum properties once, converts them through the abstract converters and then creates
 * counters named after CodeName. OnOperationRequest deserializes, delegates to the base operation
 * and updates the counters after that call returns.
 */
using Obravel.ByteParser.DataTypes;
using Obravel.ByteParser.Types;
using ExitGames.Diagnostics.Monitoring;
using Obravel.Protocol.CustomOperations;
using Obravel.Protocol.Photon.Operations.CustomCounters;
using Obravel.Protocol.Photon.RequestAndResponse;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.Operations
{
    public delegate TR OperationRequestHandler<in T, out TR, TR1>(T request, IPeer peer, out TR1 changePropertiesDTO);

    public abstract class BasePhotonOperation : CustomOperations.BaseOperation
    {
        [PublishCounter]
        public CustomNumericCounter TimeAvgCounter { get; protected set; }
        [PublishCounter]
        public CustomCountsPerSecCounter CountPerSecCounter { get; protected set; }

        public abstract int Server { get; }
        public abstract string ServerName { get; }

        public abstract bool IsAllow(int server);

        private long _requestCount;
        private long _requestTimeTotal;

        protected void InitCounters(string operationName)
        {
            TimeAvgCounter = new CustomNumericCounter(operationName);
            CountPerSecCounter = new CustomCountsPerSecCounter(operationName);
        }
        
        /// <summary>
        /// Keeps a running average: with 300 ms over 2 earlier requests and this one taking 60 ms,
        /// the total becomes 360, the count 3 and RawValue 120. The sum and the count are each
        /// changed atomically through Interlocked, and the long cast drops fractional milliseconds.
        /// </summary>
        protected void UpdateCounters(System.DateTime startOperationTime)
        {
            TimeAvgCounter.RawValue = System.Threading.Interlocked.Add(ref _requestTimeTotal,
                (long) (System.DateTime.UtcNow - startOperationTime).TotalMilliseconds) / System.Threading.Interlocked.Increment(ref _requestCount);
            CountPerSecCounter.Increment();
        }

        #region Request

        public abstract IOperationResponse OnOperationRequest(byte[] bytes, IPeer peer);

        #endregion
    }

    public abstract class
        BasePhotonOperation<T, TR, T1, T2, T3, TR1> : BasePhotonOperation //Request - Response - Enum Code - Enum Error code
        where T : BasePhotonRequest
        where TR : BasePhotonResponse, new()
        where T1 : struct
        where T2 : struct
        where T3 : struct
        where TR1: IBaseDTO, new()
    {
        private byte _code;
        private string _codeName;
        private short _errorCode;
        private string _errorCodeName;
        private int _server;
        private string _serverName;

        /// <summary>
        /// Init must run before OnCreate, because the counter names use CodeName; both call
        /// abstract members before any derived constructor body has run.
        /// </summary>
        protected BasePhotonOperation()
        {
            Init();
            
            OnCreate();
        }

        protected abstract T1 CodeType { get; }
        protected abstract T2 ErrorCodeType { get; }
        protected abstract T3 ServerType { get; }

        protected abstract byte CodeTypeToByte(T1 codeType);
        protected abstract short ErrorCodeTypeToShort(T2 errorCodeType);
        protected abstract int ServerTypeToInt(T3 serverType);

        public override byte Code => _code;

        public override string CodeName => _codeName ?? (_codeName = CodeType.ToString());

        public override short ErrorCode => _errorCode;

        public override string ErrorCodeName => _errorCodeName ?? (_errorCodeName = ErrorCodeType.ToString());

        public override int Server => _server;

        public override string ServerName => _serverName ?? (_serverName = ServerType.ToString());

        private void Init()
        {
            _code = CodeTypeToByte(CodeType);
            _errorCode = ErrorCodeTypeToShort(ErrorCodeType);
            _server = ServerTypeToInt(ServerType);
        }

        /// <summary>
        /// True when every bit of the argument is also set in Server: with Server 6 (binary 110), 2
        /// passes and 1 fails, and 0 always passes.
        /// </summary>
        public override bool IsAllow(int server)
        {
            return (Server & server) == server;
        }

        private void OnCreate()
        {
            InitCounters(CodeName);
        }

        public override System.Type RequestType()
        {
            return typeof(T);
        }

        protected override IOperationResponse ResponseInstance()
        {
            return new CustomPhotonOperationResponse();
        }

        protected override IBaseDTO DefaultChangedProperties() => default(TR1);

        /// <summary>
        /// Adapts the untyped handler call to the typed OnRequestHandler delegate; the cast throws
        /// InvalidCastException if the request is not a T.
        /// </summary>
        protected override IBaseResponse RequestHandler(IBaseRequest request, IPeer peer, out IBaseDTO changePropertiesDTO)
        {
            TR1 changePropertiesDTODerived;
            var response = OnRequestHandler((T)request, peer, out changePropertiesDTODerived);
            changePropertiesDTO = changePropertiesDTODerived;
            
            return response;
        }

        public OperationRequestHandler<T, TR, TR1> OnRequestHandler;

        public override IOperationResponse OnOperationRequest(byte[] bytes, IPeer peer)
        {
            var startRequestTime = System.DateTime.UtcNow;
            
            var request = bytes.ToDataType<T>();
            
            var response = base.OnOperationRequest(request, peer);

            // Counters change only when the call returns normally; an exception from
            // deserialization or from the handler leaves them as they were.
            UpdateCounters(startRequestTime);

            return response;
        }
    }
}
