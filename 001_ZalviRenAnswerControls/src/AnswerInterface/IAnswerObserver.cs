/*
 * Callback contract a device uses to push each AnswerMsg to listeners.
 */
namespace ZalviRen.AnswerControls.AnswerInterface
{
    public interface IAnswerObserver
    {
        int UpdateAnswerMsg(Entities.AnswerMsg msg);
    }
}
