/*
 * Contracts between operations and the rest of the protocol: a request that judges its own
 * validity, a response DTO, and an answer that carries the code, return code, debug text and a
 * byte-keyed parameter dictionary.
 */
using System.Collections.Generic;
using Obravel.ByteParser.Types;

namespace Obravel.Protocol.RequestAndResponse
{
    public interface IBaseRequest : IBaseDTO
    {
        bool IsValid { get; }
        string GetErrorMessage();
    }

    public interface IBaseResponse : IBaseDTO
    {
    }

    // The answer an operation gives; the application's peer sends it
    public interface IOperationResponse
    {
        byte OperationCode { get; set; }
        /// <summary>
        /// Stays 0 unless BaseOperation rejects the request; Main treats 0 as success.
        /// </summary>
        short ReturnCode { get; set; }
        string DebugMessage { get; set; }

        void SetParameters<T>(T dataContract) where T : IBaseResponse;
        void AddToParameters<T>(T dataContract) where T : IBaseDTO;
        Dictionary<byte, object> GetParameters();
    }

    public interface IOperationRequest
    {
    }

    public interface IEventData
    {
    }

    // The application's peer, handed to the operation with the request
    public interface IPeer
    {
    }
}
