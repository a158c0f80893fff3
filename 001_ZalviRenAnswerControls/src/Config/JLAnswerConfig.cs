/*
 * Settings StartAnswer reads: the work mode and an optional text parameter, sent UTF-8 encoded.
 */
using ZalviRen.AnswerControls.AnswerInterface;
using ZalviRen.AnswerControls.AnswerUtil;

namespace ZalviRen.AnswerControls.Config
{
   public class JLAnswerConfig:AbstractAnswerConfig,IConfig
    {
        public JLModeDef AnswerMode;
        public string AnswerParam;
    }
}
