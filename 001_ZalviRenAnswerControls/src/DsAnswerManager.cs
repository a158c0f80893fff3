/*
 * Concrete manager with no members of its own; all behaviour comes from AbstractAnswerManager.
 */
using ZalviRen.AnswerControls.AnswerInterface;

namespace ZalviRen.AnswerControls
{
    public class DsAnswerManager : AbstractAnswerManager, IAnswerManage
    {

        public DsAnswerManager():base()
        {
           

        }
    }
}
