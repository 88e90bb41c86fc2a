/*
 * Declares an event's byte code and name, both left to subclasses.
 */
namespace Obravel.Protocol.CustomEvents
{
    public abstract class BaseEvent
    {
        public abstract byte Code { get; }
        public abstract string CodeName { get; }
    }
}
