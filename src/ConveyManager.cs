/*
 * Builds conveyor groups from grids keyed by group index, instantiating one group prefab per key
 * and one conveyor prefab per grid, then queues each group's initialization as a task. Transfers
 * run in two steps: CheckCanTransfer rebuilds transferList with the groups that report they can
 * move, and DoTransfer then calls PrepareTransfer and DoTransfer on each listed group.
 * CheckCanTransfer must run first, because DoTransfer acts only on the list it leaves behind.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ZalvoRo;
using UnityEngine;

public class ConveyManager : MonoBehaviour, ConveyComposite
{
    [HideInInspector]
    public static ConveyManager instance = null;

    private const float TRANSFER_DURATION = 0.4f;

    [SerializeField]
    private ConveyGrid m_ConveyTransferFab;
    [SerializeField]
    private ConveyGroup m_ConveyGroupFab;

    private Transform mTransform;

    [HideInInspector]
    public List<ConveyGroup> conveyGroupList;
    private List<ConveyGroup> transferList = new List<ConveyGroup>();

    /// <summary>
    /// Orders grids by conveyor index: -1 only when both indices are non-null and x's is smaller, 0
    /// when they are equal (both null included), otherwise 1; for example, indices 2 and 5 give -1.
    /// </summary>
    private Comparison<Grid> comparison = (x, y) =>
    {
        if (x.gridFunctionDic[GridFunctionType.Conveyor].index != null &&
            y.gridFunctionDic[GridFunctionType.Conveyor].index != null &&
            x.gridFunctionDic[GridFunctionType.Conveyor].index < y.gridFunctionDic[GridFunctionType.Conveyor].index)
        {
            return -1;
        }

        if (x.gridFunctionDic[GridFunctionType.Conveyor].index == y.gridFunctionDic[GridFunctionType.Conveyor].index)
        {
            return 0;
        }

        return 1;
    };

    [HideInInspector]
    public static int transferCouple;

    private void Awake()
    {
        mTransform = transform;
        // The static instance ends up holding whichever ConveyManager ran Awake last.
        instance = this;
    }

    public void AddConveyGroup(ConveyGroup conveyGroupObj)
    {
        // The list is created on the first add, so it stays null until a group is added.
        if (conveyGroupList == null)
        {
            conveyGroupList = new List<ConveyGroup>();
        }

        conveyGroupList.Add(conveyGroupObj);
    }

    public void CreateConvey(Dictionary<int?, List<Grid>> conveyorGridDic)
    {
        // Resets the static transferCouple counter before building.
        transferCouple = 0;
        foreach (var conveyorGrid in conveyorGridDic)
        {
            ConveyGroup conveyGroupObj = Instantiate(m_ConveyGroupFab, mTransform);

            conveyGroupObj.name = string.Format("ConveyGroup_{0}", conveyorGrid.Key);
            AddConveyGroup(conveyGroupObj);

            // Each grid becomes a conveyor child placed at its grid position, tagged with the
            // group key, its own conveyor index and its gate.
            for (int i = 0; i < conveyorGrid.Value.Count; i++)
            {
                ConveyGrid go = Instantiate(m_ConveyTransferFab, conveyGroupObj.transform);
                go.name = string.Format("Conveyor_{0}_{1}", conveyorGrid.Value[i].gridPosition.x, conveyorGrid.Value[i].gridPosition.y);
                go.transform.SetParent(conveyGroupObj.transform);
                go.transform.localPosition = conveyorGrid.Value[i].gridPosition;
                go.groupIndex = conveyorGrid.Key;
                go.index = conveyorGrid.Value[i].gridFunctionDic[GridFunctionType.Conveyor].index;
                go.SetGridPosition(conveyorGrid.Value[i].gridPosition);
                go.SetGatePosition(conveyorGrid.Value[i].gridFunctionDic[GridFunctionType.Conveyor].gate);

                conveyGroupObj.AddConveyGrid(go);
            }
            // Queued only after all of the group's grids have been added.
            TaskManager.Instance.AddTask(conveyGroupObj.IntiConveyGrid(), true);
        }
    }

    public bool DoTransfer()
    {
        bool isTransfer = false;
        // Returns false without touching any group when the last check found none.
        if (transferList != null && transferList.Count > 0)
        {
            isTransfer = true;
            foreach (var conveyGroupObj in transferList)
            {
                conveyGroupObj.PrepareTransfer();
                conveyGroupObj.DoTransfer();
            }
        }
        return isTransfer;
    }

    public bool CheckCanTransfer()
    {
        // Clearing first drops groups from an earlier check, so the list holds only groups that
        // pass now.
        transferList.Clear();

        foreach (var conveyGroupObj in conveyGroupList)
        {
            if (conveyGroupObj.CheckCanTransfer())
            {
                transferList.Add(conveyGroupObj);
            }
        }
        return transferList.Count > 0;
    }

    /// <summary>
    /// Does no work and always returns true.
    /// </summary>
    public bool PrepareTransfer()
    {
        return true;
    }
}
