/*
 * Declares a request described by a type string and a topic string.
 */
namespace IXVEVO.Omen.IMqtt
{
    public interface IRequest
    {
        string Type { get; set; }

        string Topic { get; set; }
    }
}
