/*
 * Contract for showing the user a text message for a long or short time.
 */
namespace LichTiViVN
{
    public interface IMessage
    {
        void ShowMessLongTime(string mess);
        void ShowMessShortTime(string mess);
    }
}
