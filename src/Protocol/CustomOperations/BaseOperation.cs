/*
 * Turns a decoded request into an answer. OnOperationRequest creates the subclass's response
 * object and stamps this operation's code on it. It then either runs the subclass's RequestHandler
 * or fills in the error code and the request's own error message. Subclasses supply the codes,
 * names, response instance and default DTO.
 */
using Obravel.ByteParser.Types;
using Obravel.Protocol.RequestAndResponse;

namespace Obravel.Protocol.CustomOperations
{
    public abstract class BaseOperation
    {
        public abstract byte Code { get; }
        public abstract string CodeName { get; }
        public abstract short ErrorCode { get; }
        public abstract string ErrorCodeName { get; }

        public abstract System.Type RequestType();

        protected abstract IOperationResponse ResponseInstance();
        protected abstract IBaseDTO DefaultChangedProperties();
        protected abstract IBaseResponse RequestHandler(IBaseRequest request, IPeer peer, out IBaseDTO changePropertiesDTO);

        protected IOperationResponse OnOperationRequest(IBaseRequest request, IPeer peer)
        {
            var response = ResponseInstance();
            response.OperationCode = Code;

            if (request.IsValid)
            {
                IBaseDTO changePropertiesDTO;
                // The handler's out DTO is added beside its response, so a client reads both from
                // one answer.
                response.SetParameters(RequestHandler(request, peer, out changePropertiesDTO));
                response.AddToParameters(changePropertiesDTO);
            }
            else
            {
                response.ReturnCode = ErrorCode;
                response.DebugMessage = request.GetErrorMessage();
                response.AddToParameters(DefaultChangedProperties());
            }

            return response;
        }
    }
}
