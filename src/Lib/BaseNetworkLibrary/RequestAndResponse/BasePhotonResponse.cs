/*
 * Base for response DTOs; operations require their response type to derive from it.
 */
using Obravel.ByteParser.Types;
using Obravel.Protocol.Photon.Enums;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.RequestAndResponse
{
    public abstract class BasePhotonResponse : BaseDTO, IBaseResponse
    {
    }
}
