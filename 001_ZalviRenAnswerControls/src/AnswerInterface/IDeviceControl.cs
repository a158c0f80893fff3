/*
 * Device contract covering whitelist control, opening and closing, answer start and stop, library
 * init and release, and observer registration and notification. JLAnswerDevice implements it and
 * AbstractAnswerManager calls it.
 */
using System;
using ZalviRen.AnswerControls.Entities;

namespace ZalviRen.AnswerControls.AnswerInterface
{
  public interface IDeviceControl
    {
      int AddWhiteList(String names);
      int EnableWhiteList(int nEnable);
      int RemoveWhiteList(String names);
      int ClearWhiteList();
      int StartDevice();
      int StopDevice();
      int StartAnswer(IConfig config);
      int StopAnswer();
      int UpreportAnswer(IConfig config);
      int AnswerInit();
      int AnswerRelease();
      void Register(IAnswerObserver oberser);
      void Notify(AnswerMsg msg);
    }
}
