/*
 * Contract with one method, ClearAnswer, implemented by DsAnswerManager through its base.
 */
namespace ZalviRen.AnswerControls.AnswerInterface
{
    public interface IAnswerManage
    {
        int ClearAnswer();
        

    }
}
