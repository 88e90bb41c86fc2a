/*
 * Request message built on CustomPhotonOperation: the request DTO is stored and read back under
 * key 1, the key that responses and events use for their main DTO, and changed properties go under
 * key 0. The Dictionary<byte, object> constructor copies values that must already be byte arrays.
 * ToString reports only the code and the number of parameters, not their contents.
 */
using System.Collections.Generic;
using Obravel.ByteParser.Types;
using Obravel.Protocol.Photon.Helpers;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.RequestAndResponse
{
    public class CustomPhotonOperationRequest : CustomPhotonOperation, IOperationRequest
    {
        // parameterless constructor needed for deserialization
        public CustomPhotonOperationRequest()
        {
        }

        public CustomPhotonOperationRequest(byte operationCode) : base(operationCode)
        {
        }

        /// <summary>
        /// A null dataContract leaves Parameters null, so ToString then shows zero parameters.
        /// </summary>
        public CustomPhotonOperationRequest(byte operationCode, IBaseRequest dataContract) : base(operationCode)
        {
            SetParameters(dataContract);
        }

        public CustomPhotonOperationRequest(byte operationCode, Dictionary<byte, byte[]> parameters)
            : base(operationCode, parameters)
        {
        }

        public CustomPhotonOperationRequest(byte operationCode, Dictionary<byte, object> parameters) : base(operationCode
            , parameters)
        {
        }

        /// <summary>
        /// Adding a second DTO under key 1 throws, since the dictionary already holds that key.
        /// </summary>
        public void SetParameters<T>(T dataContract) where T: IBaseRequest
        {
            AddToParameters(dataContract, Constants.ResponseParamKey);
        }

        //Changed properties
        public void AddToParameters<T>(T dataContract) where T : IBaseDTO
        {
            AddToParameters(dataContract, Constants.ChangedPropertiesDTOParamKey);
        }

        /// <summary>
        /// Reads the request DTO from key 1; a missing entry deserializes an empty array.
        /// </summary>
        public T GetResponseFromParameters<T>() where T : IBaseRequest
        {
            return GetFromParameters<T>(Constants.ResponseParamKey);
        }

        //Changed properties
        public T GetChangedFromParameters<T>() where T : IBaseDTO
        {
            return GetFromParameters<T>(Constants.ChangedPropertiesDTOParamKey);
        }

        public override string ToString()
        {
            var parametersCount = Parameters != null ? Parameters.Count : 0;

            return $"[OperationCode={OperationCode}, Parameters={parametersCount}]";
        }
    }
}
