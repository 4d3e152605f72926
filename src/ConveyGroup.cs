/*
 * Runs one loop of conveyor cells as a unit: IntiConveyGrid sorts the cells and links them into a
 * ring, CheckCanTransfer collects them only if none is blocked, PrepareTransfer gathers one piece
 * per cell, and DoTransfer writes the pieces into the board and tweens them. The three transfer
 * calls must run in that order, since each fills the list the next one reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZalvoRo;
using UnityEngine;

public class ConveyGroup : MonoBehaviour, ConveyComposite
{
    private const float TRANSFER_DURATION = 0.4f;

    [HideInInspector]
    public int groupIndex;

    [HideInInspector]
    public List<ConveyGrid> conveyorList;
    /// <summary>
    /// Parallel to transferList: entry i is the piece taken from cell i.
    /// </summary>
    List<Chess> tranferChesses = new List<Chess>(); 
    [HideInInspector]
    public  List<ConveyGrid> transferList = new List<ConveyGrid>();

    public bool DoTransfer()
    {
        for (int i = 0; i < tranferChesses.Count; i++)
        {
            Chess chess = tranferChesses[i];
            // Pieces are written to the board at their new positions before tweening, so the board
            // state changes at once while the visuals catch up.
            ChessManager.Instance.gridChess[(int)chess.chessPosition.x, (int)chess.chessPosition.y] = chess;

            // 最后一次必然是空白缺口，而且需要消除空白缺口
            if (!chess.chessType.Equals(ChessType.Invalid))
            {
                ConveyGrid grid = transferList[i];
                // A piece leaving through a gate shrinks while moving half a cell toward the gate,
                // jumps to the previous cell's position offset by half its gate, then grows and
                // slides in, 0.4 s in all like the straight move.
                if (grid.HasGate() && grid.enterGate)
                {
                    Vector3 gate = grid.GetGate();
                    chess.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.Linear);
                    chess.transform.DOLocalMove(new Vector3(chess.transform.localPosition.x, chess.transform.localPosition.y, CommonDefine.ZPosition_Chess) + gate / 2, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        var prev = ((GameObject)grid.GetPrev()).GetComponentInChildren<ConveyGrid>();
                        Vector2 prevGate = prev.GetGate();
                        chess.transform.localPosition = (Vector3)(prev.gridPosition + prevGate / 2);
                        chess.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear);
                        chess.transform.DOLocalMove(new Vector3(chess.chessPosition.x, chess.chessPosition.y,
                                CommonDefine.ZPosition_Chess), 0.2f).SetEase(Ease.Linear)
                            .OnComplete(() => { ChessManager.Instance.CheckMatch(chess); });
                    });
                }
                else
                {
                    chess.transform.DOLocalMove(new Vector3(chess.chessPosition.x, chess.chessPosition.y, CommonDefine.ZPosition_Chess), TRANSFER_DURATION).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        ChessManager.Instance.CheckMatch(chess);
                    });
                }
            }
            else
            {
                GameObject.Destroy(chess.gameObject);
            }
        }
        return true;
    }

    public void AddConveyGrid(ConveyGrid conveyGrid)
    {
        conveyorList.Add(conveyGrid);
    }

    /// <summary>
    /// Orders cells by index; equal indices, or any pair from different groups, count as equal, and
    /// a pair in the same group with one null index returns 1.
    /// </summary>
    Comparison<ConveyGrid> comparison = (x, y) =>
    {
        if (x.index < y.index)
        {
            return -1;
        }
        else if (x.index == y.index && x.index.HasValue == y.index.HasValue
                || x.groupIndex != y.groupIndex)
        {
            return 0;
        }

        return 1;
    };

    public bool PrepareTransfer()
    {
        tranferChesses.Clear();
        if (transferList != null && transferList.Count > 0)
        {
            foreach (ConveyGrid value in transferList)
            {
                tranferChesses.Add(value.PrepareTransfer());
            }
        }
        return true;
    }

    public bool CheckCanTransfer()
    {
        transferList.Clear();
        foreach (ConveyGrid conveyGrid in conveyorList)
        {
            // Stops at the first null or blocked cell, leaving transferList partly filled, so the
            // result must be checked before PrepareTransfer.
            if (conveyGrid == null || !conveyGrid.CheckCanTransfer())
            {
                return false;
            }
            
            transferList.Add(conveyGrid);
        }
        return true;
    }

    public IEnumerator IntiConveyGrid()
    {
        conveyorList.Sort(comparison);

        for (int index = 0; index < conveyorList.Count; index++)
        {
            // Wraps at both ends so the list forms a ring: with 4 cells, cell 0 links back to 3
            // and cell 3 links forward to 0.
            int preIndex = (index - 1) < 0 ? conveyorList.Count - 1 : (index - 1);
            int nextIndex = (index + 1) >= conveyorList.Count ? 0 : (index + 1);

            conveyorList[index].SetPrev(conveyorList[preIndex].gameObject);
            conveyorList[index].SetNext(conveyorList[nextIndex].gameObject);
        }

        // A second pass, because each Init reads both neighbours through GetDirection, so every
        // link must exist first.
        for (int index = 0; index < conveyorList.Count; index++)
        {
            conveyorList[index].Init();
        }
        yield return null;
    }
}
