/*
 * Contracts for level activities and for listeners told when activities update.
 */
using UnityEngine;
using UnityEngine.UI;

public interface ILevelActivities<T>
{
    bool IsInAct();

    T LevelActData();

    void UpdataActProgress();
}

public interface IActivitiesUpdateListener
{
    void Notify();

    void Notify(bool isLevelSuccess);
}
