/*
 * Empty base class that JLAnswerConfig derives from alongside IConfig.
 */
namespace ZalviRen.AnswerControls
{
    public abstract class AbstractAnswerConfig
    {

    }
}
