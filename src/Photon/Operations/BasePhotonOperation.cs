/*
 * Generic base that binds a Photon operation to its concrete request type T, response type TR,
 * code enum T1, error enum T2 and changed-properties DTO TR1. Incoming bytes are parsed into T and
 * passed to the non-generic base's OnOperationRequest, while RequestHandler forwards typed
 * requests to the OnRequestHandler delegate and widens its DTO to IBaseDTO. Counters are set up
 * once under CodeName and updated after each request.
 */
using System;
using Photon.SocketServer;
using Obravel.ByteParser;
using Obravel.ByteParser.DataTypes;
using Obravel.ByteParser.Types;
using Obravel.Protocol.BaseNetwork;
using Obravel.Protocol.CustomOperations;
using Obravel.Protocol.Photon.RequestAndResponse;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.Operations
{
    public abstract class BasePhotonOperation<T, TR, T1, T2, TR1> : BasePhotonOperation where T : BasePhotonRequest
                                          where TR : BasePhotonResponse, new()
                                          where T1 : struct
                                          where T2 : struct
                                          where TR1:IBaseDTO,new()
    {
        protected BasePhotonOperation()
        {
            // CodeName reads the derived CodeType before the derived constructor body runs, so
            // CodeType must not depend on state set there.
            InitCounters(CodeName);
        }

        /// <summary>
        /// Must be assigned before any request arrives, since RequestHandler invokes it without a
        /// null check.
        /// </summary>
        public OperationRequestHandler<T, TR, TR1> OnRequestHandler;

        #region OperationCode

        protected abstract T1 CodeType { get; }

        public override byte Code
        {
            // Converts the enum's underlying value, so a value outside 0–255 throws
            // OverflowException.
            get { return Convert.ToByte(CodeType); }
        }

        public override string CodeName
        {
            get { return CodeType.ToString(); }
        }

        #endregion

        #region ErrorCode

        protected abstract T2 ErrorCodeType { get; }

        public override short ErrorCode
        {
            // Values outside the Int16 range throw OverflowException.
            get { return Convert.ToInt16(ErrorCodeType); }
        }

        public override string ErrorCodeName
        {
            get { return ErrorCodeType.ToString(); }
        }

        #endregion

        public override Type RequestType()
        {
            return typeof(T);
        }

        protected override IOperationResponse ResponseInstance()
        {
            return new CustomPhotonOperationResponse();
        }

        protected override IBaseDTO DefaultChangedProperties()
        {
            // Null when TR1 is a class; a zero-initialised instance when it is a struct.
            return default(TR1);
        }

        protected override IBaseResponse RequestHandler(IBaseRequest request, IPeer peer, out IBaseDTO changePropertiesDTO)
        {
            TR1 changePropertiesDTODerived;
            // Throws InvalidCastException if the request is not a T.
            TR response = OnRequestHandler((T)request, peer, out changePropertiesDTODerived);
            changePropertiesDTO = changePropertiesDTODerived;
            return response;
        }

        
        public override IOperationResponse OnOperationRequest(byte[] bytes, IPeer peer)
        {
            // Taken before parsing, so the counters include deserialization time.
            DateTime requestTime = DateTime.UtcNow;
            T request = bytes.ToDataType<T>();
            var result = base.OnOperationRequest(request, peer);
            UpdateCounters(requestTime);
            return result;
        }
        
    }
}
