/*
 * Holds an operation code and a dictionary from byte keys to serialized DTO bytes, and writes and
 * reads DTOs in that dictionary by key. Derived request, response and event classes fix which key
 * each DTO uses. Parameters stays null until a dictionary is passed in or the first DTO is added.
 */
using System.Collections.Generic;
using System.Linq;
using Obravel.ByteParser.DataTypes;
using Obravel.ByteParser.Types;
using Obravel.Protocol.Photon.Helpers;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.RequestAndResponse
{
    public class CustomPhotonOperation
    {
        protected CustomPhotonOperation()
        {
        }

        protected CustomPhotonOperation(byte operationCode)
        {
            OperationCode = operationCode;
        }

        /// <summary>
        /// The passed dictionary is stored as is, not copied, so later changes by the caller show
        /// up here.
        /// </summary>
        protected CustomPhotonOperation(byte operationCode, Dictionary<byte, byte[]> parameters) : this(operationCode)
        {
            Parameters = parameters;
        }

        protected CustomPhotonOperation(byte operationCode, Dictionary<byte, object> parameters) : this(operationCode,
            new Dictionary<byte, byte[]>(parameters.Count))
        {
            SetParameters(parameters);
        }

        public byte OperationCode { get; set; }
        public Dictionary<byte, byte[]> Parameters { get; set; }

        /// <summary>
        /// Each value must be a byte array or null, or the cast throws InvalidCastException; a key
        /// already in Parameters makes Add throw.
        /// </summary>
        protected void SetParameters(Dictionary<byte, object> parameters)
        {
            foreach (var param in parameters)
            {
                Parameters.Add(param.Key, (byte[]) param.Value);
            }
        }

        protected void AddToParameters<T> (T dataContract, byte key) where T : IBaseDTO
        {
            if (dataContract == null)
                return;
            
            if (Parameters == null)
                Parameters = new Dictionary<byte, byte[]>();

            Parameters.Add(key, dataContract.ToBytes(dataContract.GetType()));
        }

        //Response, Changed properties
        protected T GetFromParameters<T>(byte key) where T : IBaseDTO
        {
            byte[] bytes = null;
            // A null dictionary, a missing key or a null value all fall back to an empty array.
            var responseBytes = Parameters?.TryGetValue(key, out bytes) == true && bytes != null ? bytes : new byte[] {};

            return responseBytes.ToDataType<T>();
        }

        public Dictionary<byte, object> GetParameters()
        {
            // Returns a new dictionary holding the same array references, or an empty one when
            // Parameters is null.
            var dictionary = new Dictionary<byte, object>();
            
            if (Parameters != null)
            {
                foreach (var keyValue in Parameters)
                {
                    dictionary.Add(keyValue.Key, keyValue.Value);
                }
            }
            
            return dictionary;
        }
    }
}
