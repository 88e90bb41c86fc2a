/*
 * Base for request DTOs; every request reports itself valid and gives a null error message.
 */
using Obravel.Protocol.Photon.Enums;
using Obravel.ByteParser.Types;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.RequestAndResponse
{
    public abstract class BasePhotonRequest : BaseDTO, IBaseRequest
    {
        public bool IsValid { get { return true; } }
        public string GetErrorMessage() { return null; }
    }
}
