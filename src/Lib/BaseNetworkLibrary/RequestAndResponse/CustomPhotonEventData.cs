/*
 * Event message built on the shared parameter dictionary of CustomPhotonOperation, with Code as
 * another name for OperationCode. The response DTO is stored under key 1 and changed properties
 * under key 0, the same layout BasePhotonEvent writes, and the getters read them back by
 * deserializing those byte arrays.
 */
using System.Collections.Generic;
using Obravel.ByteParser.Types;
using Obravel.Protocol.Photon.Helpers;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.RequestAndResponse
{
    public class CustomPhotonEventData : CustomPhotonOperation, IEventData
    {
        // parameterless constructor needed for deserialization
        public CustomPhotonEventData()
        {
        }

        public CustomPhotonEventData(byte operationCode) : base(operationCode)
        {
        }

        /// <summary>
        /// A null dataContract leaves Parameters null.
        /// </summary>
        public CustomPhotonEventData(byte operationCode, IBaseResponse dataContract) : base(operationCode)
        {
            SetParameters(dataContract);
        }

        public CustomPhotonEventData(byte operationCode, Dictionary<byte, byte[]> parameters)
            : base(operationCode, parameters)
        {
        }

        public CustomPhotonEventData(byte operationCode, Dictionary<byte, object> parameters) :
            base(operationCode, parameters)
        {
        }

        public byte Code
        {
            get { return OperationCode; }
            set { OperationCode = value; }
        }

        /// <summary>
        /// Calling this twice throws, because the second Add finds key 1 already present.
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

        /// <summary>
        /// A missing entry yields whatever ToDataType makes of an empty byte array.
        /// </summary>
        public T GetResponseFromParameters<T>() where T : IBaseResponse
        {
            return GetFromParameters<T>(Constants.ResponseParamKey);
        }

        //Changed properties
        public T GetChangedFromParameters<T>() where T : IBaseDTO
        {
            return GetFromParameters<T>(Constants.ChangedPropertiesDTOParamKey);
        }
    }
}
