/*
 * Response message built on CustomPhotonOperation that adds a short ReturnCode and a DebugMessage
 * string. The overloads without a return code chain to the ones that take one and pass 0. The
 * response DTO lives under key 1 and changed properties under key 0; BasePhotonOperation creates
 * empty instances of this type through ResponseInstance.
 */
using System.Collections.Generic;
using Obravel.ByteParser.Types;
using Obravel.Protocol.Photon.Helpers;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.RequestAndResponse
{
    public class CustomPhotonOperationResponse : CustomPhotonOperation, IOperationResponse
    {
        // parameterless constructor needed for deserialization
        public CustomPhotonOperationResponse()
        {
        }

        public CustomPhotonOperationResponse(byte operationCode) : base(operationCode)
        {
        }

        public CustomPhotonOperationResponse(byte operationCode, IBaseResponse dataContract) : base(operationCode)
        {
            SetParameters(dataContract);
        }

        /// <summary>
        /// The byte-array dictionary is kept by reference; the object-dictionary overload instead
        /// copies it and casts each value to byte[].
        /// </summary>
        public CustomPhotonOperationResponse(byte operationCode, short returnCode, Dictionary<byte, byte[]> parameters)
            : base(operationCode, parameters)
        {
            ReturnCode = returnCode;
        }

        public CustomPhotonOperationResponse(byte operationCode, Dictionary<byte, byte[]> parameters)
            : this(operationCode, 0, parameters)
        {
        }

        public CustomPhotonOperationResponse(byte operationCode, short returnCode, Dictionary<byte, object> parameters) :
            base(operationCode, parameters)
        {
            ReturnCode = returnCode;
        }

        public CustomPhotonOperationResponse(byte operationCode, Dictionary<byte, object> parameters) :
            this(operationCode, 0, parameters)
        {
        }

        /// <summary>
        /// ReturnCode is 0 unless given; nothing here sets DebugMessage.
        /// </summary>
        public short ReturnCode { get; set; }
        public string DebugMessage { get; set; }

        /// <summary>
        /// A null dataContract is skipped; a second call throws because key 1 is already present.
        /// </summary>
        public void SetParameters<T>(T dataContract) where T : IBaseResponse
        {
            AddToParameters(dataContract, Constants.ResponseParamKey);
        }

        //Changed properties
        public void AddToParameters<T>(T dataContract) where T : IBaseDTO
        {
            AddToParameters(dataContract, Constants.ChangedPropertiesDTOParamKey);
        }

        public T GetResponseFromParameters<T>() where T : IBaseResponse
        {
            return GetFromParameters<T>(Constants.ResponseParamKey);
        }

        //Changed properties
        public T GetChangedFromParameters<T>() where T : IBaseDTO
        {
            return GetFromParameters<T>(Constants.ChangedPropertiesDTOParamKey);
        }

        /// <summary>
        /// With code 5, return code 0 and one parameter this gives [OperationCode=5, ReturnCode=0,
        /// Parameters=1]; DebugMessage is not shown.
        /// </summary>
        public override string ToString()
        {
            var parametersCount = Parameters != null ? Parameters.Count : 0;

            return $"[OperationCode={OperationCode}, ReturnCode={ReturnCode}, Parameters={parametersCount}]";
        }
    }
}
