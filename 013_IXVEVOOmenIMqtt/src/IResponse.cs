/*
 * Declares a response carrying a status string and a string for the error reason.
 */
namespace IXVEVO.Omen.IMqtt
{
    public interface IResponse
    {
        string Status { get; set; }
        string ErrorReason { get; set; }
    }
}
