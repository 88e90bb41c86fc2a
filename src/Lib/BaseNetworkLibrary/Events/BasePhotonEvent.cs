/*
 * Base classes for server events that serialize a response DTO and an optional changed-properties
 * DTO into a Photon EventData and send it to one peer or to a set of peers. A derived event
 * supplies CodeType, an enum value that the constructor turns into the byte event code and that
 * CodeName prints lazily and caches. Both Send overloads build the same payload through
 * ProcessResponse, so the parameter keys always come from Constants.
 */
using System;
using Obravel.ByteParser.DataTypes;
using Obravel.ByteParser.Types;
using Photon.SocketServer;
using Obravel.Protocol.CustomEvents;
using Obravel.Protocol.BaseNetwork;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.Photon.Events
{
    public delegate void CustomEventHandler<in T>(T request);
    
    public abstract class BasePhotonEvents : NetworkActions<BasePhotonEvent>
    {
    }

    public abstract class BasePhotonEvent : BaseEvent
    {
    }

    public abstract class BasePhotonEvent<T, T1, TR1> : BasePhotonEvent
        where T : IBaseResponse, new()
        where T1 : struct
        where TR1 : IBaseDTO, new()
    {
        public CustomEventHandler<T> OnEventHandler;

        private readonly byte _code;
        private string _codeName;

        protected abstract T1 CodeType { get; }

        public void Send(T dataContract, TR1 changePropertiesDTO, PeerBase peer)
        {
            var data = ProcessResponse(dataContract, changePropertiesDTO);
            peer.SendEvent(data, new SendParameters());
        }

        public void Send(T dataContract, TR1 changePropertiesDTO, System.Collections.Generic.IEnumerable<PeerBase> peers)
        {
            var data = ProcessResponse(dataContract, changePropertiesDTO);
            data.SendTo(peers, new SendParameters());
        }

        private EventData ProcessResponse(T dataContract, TR1 changePropertiesDTO)
        {
            // Each null DTO is left out, so a receiver may find either key, both or neither; the
            // response goes under key 1 and changed properties under key 0.
            var data = new EventData(Code);

            if (data.Parameters == null)
            {
                data.Parameters = new System.Collections.Generic.Dictionary<byte, object>();
            }

            if (dataContract != null)
            {
                data.Parameters.Add(Helpers.Constants.ResponseParamKey, dataContract.ToBytes(dataContract.GetType()));
            }

            if (changePropertiesDTO != null)
            {
                data.Parameters.Add(Helpers.Constants.ChangedPropertiesDTOParamKey, changePropertiesDTO.ToBytes(changePropertiesDTO.GetType()));
            }

            return data;
        }


        #region base implementation

        public override byte Code => _code;

        public override string CodeName => _codeName ?? (_codeName = CodeType.ToString());

        /// <summary>
        /// CodeType is read here, before any derived constructor body runs, so it must not depend
        /// on derived state; Convert.ToByte throws OverflowException outside 0 to 255.
        /// </summary>
        protected BasePhotonEvent()
        {
            _code = Convert.ToByte(CodeType);
        }

        #endregion
    }
}
