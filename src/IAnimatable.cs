/// <summary>
/// An entry of TimerManager.timerList, advanced by every singleton's Update.
/// </summary>
public interface IAnimatable
{
    void AdvanceTime();
}
