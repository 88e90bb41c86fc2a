/*
 * Parameter keys shared by events, requests and responses for the two serialized DTO slots.
 */
using ExitGames.Diagnostics.Counter;

namespace Obravel.Protocol.Photon.Helpers
{
    public static class Constants
    {
        public const byte ChangedPropertiesDTOParamKey = 0;
        public const byte ResponseParamKey = 1;
    }
}
